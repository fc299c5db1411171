/*
 * Checks the rules behind the window without drawing it: how Choices parses and rewrites the
 * exception and added-object strings, how it recognises a preset, how Parts builds labels from
 * object names, and how it sorts a prop into a part and a spot by where it hangs under the player.
 * Tests that read S or World call Start first, while the label test uses only static methods.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace FocusAnywhere.Tests
{
    public class RulesTests : HostTest
    {
        [Fact]
        public void ExceptionsParseCaseInsensitivelyKeepTheLastRepeatAllowColonsAndSkipBadEntries()
        {
            Start();
            // Each entry splits at its last colon, so "A:B:show" keeps the name "A:B". Blank
            // entries and ":hide" are skipped, "Bad:maybe" and "NoValue" give no rule, and the
            // later "MD_Book:SHOW" overrides the earlier hide regardless of case.
            S.Exceptions.Value = "A:B:show, , :hide, Bad:maybe, NoValue, MD_Book:hide, MD_Book:SHOW";
            Assert.True(Choices.Exception(Part.Hands, "A:B"));
            Assert.True(Choices.Exception(Part.Hands, "MD_Book"));
            Assert.Null(Choices.Exception(Part.Hands, "Bad"));
            Assert.Null(Choices.Exception(Part.Hands, "NoValue"));
            // The rule for MD_Book is found under Hands only, so under Desk the group setting
            // alone decides, as the next lines show.
            Assert.Null(Choices.Exception(Part.Desk, "MD_Book"));
            S.ShowDesk.Value = false;
            Assert.False(Choices.Shown(Part.Desk, "MD_Book"));

            Choices.SetObject(Part.Hands, "MD_Pencil", false);
            // Rewriting drops the skipped entries, collapses the MD_Book repeat to its last value
            // in lower case and appends the new hide at the end.
            Assert.Equal("A:B:show, MD_Book:show, MD_Pencil:hide", S.Exceptions.Value);
            // Ticking MD_Pencil back to shown removes its entry instead of storing ":show".
            Choices.SetObject(Part.Hands, "MD_Pencil", true);
            Choices.ClearException("A:B");
            Assert.Equal("MD_Book:show", S.Exceptions.Value);
        }

        [Fact]
        public void AddedListsParseTrimmedAndDistinctAndSaveSortedWithoutEmptyActivities()
        {
            Start();
            // Activities are split by ';' and items by ','. Items are trimmed and repeats dropped,
            // while the blank activity and ":Pen", which has an empty name, are ignored.
            S.Added.Value = "Sit: Cup, Cup , ; :Pen; Lie: Pillow";
            Assert.Equal(new[] { "Cup" }, Choices.Added("Sit"));
            // An empty or null activity gives an empty list rather than an error.
            Assert.Empty(Choices.Added(""));
            Assert.Empty(Choices.Added(null));

            Choices.SetAdded("Sit", "Book", true);
            // Saving sorts activities by name (Lie before Sit) but keeps items in the order they
            // were added (Cup, Book).
            Assert.Equal("Lie: Pillow; Sit: Cup, Book", S.Added.Value);
            Choices.SetAdded("Lie", "Pillow", false);
            // An activity left with no items disappears from the string.
            Assert.Equal("Sit: Cup, Book", S.Added.Value);
        }

        [Fact]
        public void ThePresetIsFoundOnlyWithoutExceptionsAndWhenEveryGroupMatches()
        {
            Start();
            // A fresh start matches All.
            Assert.Equal(Choices.Preset.All, Choices.Current());
            Choices.Apply(Choices.Preset.HandsOnly);
            Assert.Equal(Choices.Preset.HandsOnly, Choices.Current());
            Choices.SetGroup(Part.Effects, false);
            // One group off the preset's values means no preset matches.
            Assert.Null(Choices.Current());
            Choices.Apply(Choices.Preset.None);
            Choices.SetObject(Part.Hands, "MD_Book", true);
            // Groups alone would match None, but a single exception stops the match.
            Assert.Null(Choices.Current());
        }

        [Fact]
        public void LabelsComeFromTheTableOrAreBuiltFromTheName()
        {
            // The MD_ and fx_ prefixes are dropped, and a trailing _L or _R becomes "(left)" or
            // "(right)". A name with nothing after the prefix comes back unchanged.
            Assert.Equal("Book", Parts.Label("MD_Book"));
            Assert.Equal("Water cup (left)", Parts.Label("MD_WaterCup_L"));
            Assert.Equal("TV Stand (right)", Parts.Label("MD_TV_Stand_R"));
            Assert.Equal("Glow", Parts.Label("fx_Glow"));
            Assert.Equal("MD_", Parts.Label("MD_"));

            // A leading Left or Right word or a trailing "(left)" is removed and the rest
            // capitalised; "Left " with nothing after it is kept as is.
            Assert.Equal("Dumbbell", Parts.ShortLabel("Left dumbbell"));
            Assert.Equal("Knitting needle", Parts.ShortLabel("Right knitting needle"));
            Assert.Equal("Left ", Parts.ShortLabel("Left "));
            Assert.Equal("Handle", Parts.ShortLabel("Handle (left)"));
            Assert.Equal("Book", Parts.ShortLabel("Book"));
        }

        [Fact]
        public void PartsAndSpotsFollowTheBonesAPropHangsUnder()
        {
            Start();
            Transform player = World.Player.transform;
            // fx_ props are Effects, headphones have their own part, and props held or set down
            // split into Hands and Placed.
            Assert.Equal(Part.Effects, Parts.Classify(Prop("fx_Sleep"), player));
            Assert.Equal(Part.Headphones, Parts.Classify(Prop("MD_Headphone"), player));
            Assert.Equal(Part.Hands, Parts.Classify(Prop("MD_Book"), player));
            Assert.Equal(Part.Hands, Parts.Classify(Prop("MD_Console"), player));
            Assert.Equal(Part.Placed, Parts.Classify(Prop("MD_Laptop"), player));

            Assert.Equal(Spot.Other, Parts.SpotOf(Prop("fx_Sleep"), player));
            Assert.Equal(Spot.LeftHand, Parts.SpotOf(Prop("MD_Book"), player));
            Assert.Equal(Spot.RightHand, Parts.SpotOf(Prop("MD_Pencil"), player));
            Assert.Equal(Spot.Head, Parts.SpotOf(Prop("MD_Headphone"), player));
            // MD_Console is in Hands yet its spot is Other, so part and spot are decided
            // separately.
            Assert.Equal(Spot.Other, Parts.SpotOf(Prop("MD_Console"), player));
            Assert.Equal(Spot.SetDown, Parts.SpotOf(Prop("MD_Laptop"), player));
        }
    }
}
