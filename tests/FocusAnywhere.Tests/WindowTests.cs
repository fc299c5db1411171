/*
 * Drives the plug-in through the host's scripted input, where Run takes click, rightclick, key,
 * press, frames and screen commands, then checks what the window drew through Engine.Drawn or the
 * screen dump, and what changed in settings, files and game objects. Most tests open the window by
 * right-clicking the icon and may first start an activity from the game's menu. Each input is
 * followed by one or two frames so the assertions see the redrawn state. Window checks use the
 * bold FOCUS OBJECTS heading as the sign that the window is open.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace FocusAnywhere.Tests
{
    public class WindowTests : HostTest
    {
        /// <summary>
        /// Text is trimmed and null counts as empty, but the match is exact, not a substring
        /// search.
        /// </summary>
        private static bool Shows(string text) => Engine.Drawn.Any(control => (control.Text ?? "").Trim() == text);

        /// Opens the window by the icon and starts an activity from the menu.
        private void StartWithWindow(string activityButton)
        {
            Start();
            // Waits two frames before the right-click and two after, so the icon and then the
            // window are drawn.
            Run("frames 2", "rightclick Focus Anywhere", "frames 2");
            // A null button opens the window with no activity started.
            if (activityButton != null) Run("key F", "press " + activityButton, "frames 2");
        }

        [Fact]
        public void TheIconTurnsThePlugInOffAndOnAndOpensAndClosesTheWindow()
        {
            Start();
            // A left click flips Enabled, and the next lines show the change reaches the config
            // file and the log.
            Run("frames 2", "click Focus Anywhere", "frames 1");
            Assert.False(S.Enabled.Value);
            Assert.Contains("Enabled = false", File.ReadAllText(ConfigPath));
            Run("click Focus Anywhere", "frames 1");
            Assert.True(S.Enabled.Value);
            Assert.Contains("Focus Anywhere off.", Log.ToString());
            Assert.Contains("Focus Anywhere on.", Log.ToString());
            // The icon's label ends with the right-click hint.
            Assert.Contains(Engine.Drawn, control => control.Kind == "Label" && control.Text.EndsWith("Right-click: choose which objects show"));

            // A right-click opens the window and a second one closes it.
            Run("rightclick Focus Anywhere", "frames 2");
            Assert.True(Shows("<b>FOCUS OBJECTS</b>"));
            Run("rightclick Focus Anywhere", "frames 2");
            Assert.False(Shows("<b>FOCUS OBJECTS</b>"));

            S.ShowIcon.Value = false;
            // With the icon hidden it is not drawn, and a click at 30 30 leaves Enabled unchanged.
            Run("frames 1", "click 30 30", "frames 1");
            Assert.False(Shows("Focus Anywhere"));
            Assert.True(S.Enabled.Value);
        }

        [Fact]
        public void TheWindowShowsOnlyInTheWorldWithTheTaskUnlockedOrInSubmitAndItsStatusFollowsEnabled()
        {
            StartWithWindow(null);
            Assert.True(Shows("Ticked = shown. Everyone sees your changes."));
            // The status line follows Enabled on the next frame.
            S.Enabled.Value = false;
            Run("frames 1");
            Assert.True(Shows("Focus Anywhere is off, so the game's own objects show."));

            TaskManager tasks = MonoSingleton<TaskManager>.I;
            // Locked hides the window and Submit shows it again. Loading scene 1 hides it too.
            tasks.LockState = LockState.Locked;
            Run("frames 2");
            Assert.False(Shows("<b>FOCUS OBJECTS</b>"));
            tasks.LockState = LockState.Submit;
            Run("frames 2");
            Assert.True(Shows("<b>FOCUS OBJECTS</b>"));
            SceneManager.LoadScene(1);
            Run("frames 2");
            Assert.False(Shows("<b>FOCUS OBJECTS</b>"));
        }

        [Fact]
        public void PresetsSetEveryGroupAndClearExceptionsAndAGroupsTickFlipsIt()
        {
            StartWithWindow("3");
            // Unticking Notebook while its group is shown stores a hide exception.
            Run("click Notebook", "frames 1");
            Assert.Equal("MD_Notebook:hide", S.Exceptions.Value);

            // A preset clears every exception and sets all six groups, listed here as desk,
            // placed, hands, headphones, floaties, effects.
            Run("click Hands only", "frames 1");
            Assert.Equal("", S.Exceptions.Value);
            Assert.Equal(new[] { false, false, true, true, false, true },
                new[] { S.ShowDesk, S.ShowPlaced, S.ShowHands, S.ShowHeadphones, S.ShowFloaties, S.ShowEffects }.Select(entry => entry.Value));
            // The button of the preset that currently matches is drawn ticked.
            Assert.Contains("Button [x] \"Hands only\"", Run("screen"));
            Run("click Hide all", "frames 1");
            Assert.False(S.ShowHands.Value);
            Assert.Contains("Button [x] \"Hide all\"", Run("screen"));
            Run("click Show all", "frames 1");
            Assert.True(S.ShowDesk.Value && S.ShowHands.Value && S.ShowEffects.Value);

            // Flipping one group leaves no preset matching, so no preset button is ticked.
            Run("click Placed objects", "frames 1");
            Assert.False(S.ShowPlaced.Value);
            Assert.DoesNotContain("Button [x]", Run("screen"));
        }

        [Fact]
        public void AnObjectTickedAgainstItsGroupIsAnExceptionThatResetRemoves()
        {
            StartWithWindow("3");
            Run("click Pencil", "frames 1");
            Assert.Equal("MD_Pencil:hide", S.Exceptions.Value);
            // An object with an exception is marked with its fixed state.
            Assert.True(Shows("always hidden"));

            Run("click reset", "frames 1");
            Assert.Equal("", S.Exceptions.Value);
            S.ShowHands.Value = false;
            // With the Hands group hidden, ticking Pencil stores a show exception instead.
            Run("frames 1", "click Pencil", "frames 1");
            Assert.Equal("MD_Pencil:show", S.Exceptions.Value);
            Assert.True(Shows("always shown"));
        }

        [Fact]
        public void ThePickerAddsAnObjectOfAnotherActivityToThisOneAndRemovesIt()
        {
            StartWithWindow("1");
            Run("click Add item...", "frames 1");
            foreach (string section in new[] { "LEFT HAND", "RIGHT HAND" }) Assert.True(Shows(section));
            DrawnControl view = Engine.Drawn.Single(control => control.Kind == "ScrollView");
            // The list is a scroll view of fixed height 250.
            Assert.Equal(250f, view.Rect.height);
            // Addable still holds items of every spot, Other included, yet no OTHER heading is
            // among the drawn controls.
            Assert.False(Shows("OTHER"));
            Assert.DoesNotContain(NoObjects.Addable, item => item.Name == "MD_Easle");
            Assert.Equal(new[] { Spot.LeftHand, Spot.RightHand, Spot.Head, Spot.SetDown, Spot.Other },
                NoObjects.Addable.Select(item => item.Spot).Distinct());
            // Toggles below the top of the list sit at exactly two x positions, so items are laid
            // out in two columns.
            float[] columns = Engine.Drawn.Where(control => control.Kind == "Toggle" && control.Rect.y > view.Rect.y)
                .Select(control => control.Rect.x).Distinct().ToArray();
            Assert.Equal(2, columns.Length);

            // Ticking an item stores it under the current activity and makes its prop active.
            Run("click Manga", "frames 2");
            Assert.Equal(NoObjects.Activity + ": MD_Manga", S.Added.Value);
            Assert.True(Prop("MD_Manga").activeSelf);
            Assert.True(Shows("added"));

            // A second click removes it, empties the string and makes the prop inactive again.
            Run("click Manga", "frames 2");
            Assert.Equal("", S.Added.Value);
            Assert.False(Prop("MD_Manga").activeSelf);
            // Done closes the picker and brings back the Add item button.
            Run("click Done", "frames 1");
            Assert.False(Shows("LEFT HAND"));
            Assert.True(Shows("Add item..."));
        }

        [Fact]
        public void TheGameSettingsChangeBothCopiesAndSaveTheGamesFile()
        {
            StartWithWindow(null);
            Run("click Floatie spin", "click Camera turning", "frames 1");
            // Both SettingsData copies must change, and the game's Settings.txt must be rewritten
            // with the new values.
            foreach (SettingsData data in new[] { MonoSingleton<DataManager>.I.SettingsData, MonoSingleton<SettingsController>.I.SettingsData })
            {
                Assert.False(data.IsFloaterRotate);
                Assert.True(data.IsAutoRotateOff);
            }
            Assert.Equal("IsFloaterRotate=False\nIsAutoRotateOff=True\n", File.ReadAllText(Path.Combine(Folder, "Settings.txt")));
        }

        [Fact]
        public void ClicksOnTheShownWindowReachNeitherTheGameNorThePainter()
        {
            // Activity 11 makes the painter active. A click at 1600 262 inside the window produces
            // no output and no stroke.
            StartWithWindow("11");
            Assert.True(World.Painter.IsActive);
            Assert.Equal("", Run("click 1600 262"));
            Assert.Equal(0, World.Painter.Strokes);

            // A click outside the window reaches the game and adds one stroke.
            Assert.Contains("the game took the click", Run("click 800 500"));
            Assert.Equal(1, World.Painter.Strokes);
        }
    }
}
