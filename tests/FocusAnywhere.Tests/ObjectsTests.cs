/*
 * Checks how a running activity's objects are captured by part and shown or hidden from the
 * settings, and that those changes apply one frame later. It also checks that hiding the desk
 * takes the pet off it, and that turning the mod off restores the captured objects and removes
 * added ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace FocusAnywhere.Tests
{
    public class ObjectsTests : HostTest
    {
        [Fact]
        public void AnActivityIsCapturedByPartAndFollowsItsGroupsUntilItEnds()
        {
            Start();
            S.ShowPlaced.Value = false;
            // Entry 2 in Library is expected to capture Desk, Placed and Headphones, in that
            // order.
            Run("walk Library", "key F", "press 2");
            Assert.False(Prop("MD_Laptop").activeSelf);
            Assert.Equal(new[] { Part.Desk, Part.Placed, Part.Headphones }, NoObjects.Current.Select(item => item.Part));

            S.ShowPlaced.Value = true;
            Run("frames 1");
            Assert.True(Prop("MD_Laptop").activeSelf);

            Run("walk Lake", "key F", "press 8");
            Assert.Equal(new[] { Part.Floaties, Part.Floaties, Part.Effects }, NoObjects.Current.Select(item => item.Part));
            // A jump is expected to end the Lake activity and empty the capture within one frame.
            Run("jump", "frames 1");
            Assert.Empty(NoObjects.Current);
        }

        [Fact]
        public void HidingTheDeskClearsIsDeskAndMovesThePetUntilItShowsAgain()
        {
            Start();
            Run("walk Library", "key F", "press 1");
            Assert.True(NetworkSingleton<PetManager>.I.OnDesk);
            S.ShowDesk.Value = false;
            Run("frames 1");
            Assert.False(World.Focus.IsDesk);
            Assert.False(Prop("Desk").activeSelf);
            Assert.False(NetworkSingleton<PetManager>.I.OnDesk);

            S.ShowDesk.Value = true;
            Run("frames 1");
            Assert.True(World.Focus.IsDesk);
            Assert.True(NetworkSingleton<PetManager>.I.OnDesk);

            // Entry 1 in Park is expected to run without a desk, so showing the desk again must
            // leave IsDesk false.
            Run("walk Park", "key F", "press 1");
            S.ShowDesk.Value = false;
            Run("frames 1");
            S.ShowDesk.Value = true;
            Run("frames 1");
            Assert.False(World.Focus.IsDesk);
        }

        [Fact]
        public void OffEveryCapturedObjectShowsAndAddedOnesGo()
        {
            // The text handed to Start is config content: ShowHands off, and MD_Manga added under
            // the Reading/Sit key.
            Start("[Objects]\nShowHands = false\nAdded = Reading/Sit: MD_Manga\n");
            Run("key F", "press 1", "frames 1");
            Assert.False(Prop("MD_Book").activeSelf);
            Assert.True(Prop("MD_Manga").activeSelf);

            S.Enabled.Value = false;
            Run("frames 1");
            Assert.True(Prop("MD_Book").activeSelf);
            Assert.False(Prop("MD_Manga").activeSelf);
        }

        [Fact]
        public void AnAddedObjectShowsOnlyInActivitiesWithItsKey()
        {
            Start();
            Run("key F", "press 1", "frames 1");
            // A key other than the running one must not show the object; only NoObjects.Activity
            // does, and clearing it hides the object again.
            Choices.SetAdded("Reading/Desk", "MD_Manga", true);
            Run("frames 1");
            Assert.False(Prop("MD_Manga").activeSelf);

            Choices.SetAdded(NoObjects.Activity, "MD_Manga", true);
            Run("frames 1");
            Assert.True(Prop("MD_Manga").activeSelf);
            Choices.SetAdded(NoObjects.Activity, "MD_Manga", false);
            Run("frames 1");
            Assert.False(Prop("MD_Manga").activeSelf);
        }

        [Fact]
        public void SettingsWrittenByHandAreReadAtTheStartAndChangesToTheEntryAreReRead()
        {
            // Exception values are expected to match without regard to case: MD_Pencil:SHOW shows
            // the pencil despite ShowHands being off, and MD_Book:hide keeps the book hidden until
            // the entry is rewritten.
            Start("[Objects]\nExceptions = MD_Book:hide, MD_Pencil:SHOW\nAdded = Writing/Sit: MD_Manga\n");
            S.ShowHands.Value = false;
            Run("key F", "press 3", "frames 1");
            Assert.True(Prop("MD_Pencil").activeSelf);
            Assert.False(Prop("MD_Notebook").activeSelf);
            Assert.True(Prop("MD_Manga").activeSelf);

            S.ShowHands.Value = true;
            Run("key F", "press 1", "frames 1");
            Assert.False(Prop("MD_Book").activeSelf);
            S.Exceptions.Value = "MD_Book:show";
            Run("frames 1");
            Assert.True(Prop("MD_Book").activeSelf);
        }
    }
}
