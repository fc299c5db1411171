/*
 * Drives the focus menu through the host's text commands and checks PlayerFocusController and the
 * scene afterwards. The tests cover the full activity list outside any area, the highlighted
 * running entry inside one, and the game's own list once the mod is off. They also cover the
 * player held or falling in the air while the menu is open, extra menu slots added only once, and
 * a repeated SetFocus keeping the capture.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace FocusAnywhere.Tests
{
    public class MenuTests : HostTest
    {
        /// <summary>
        /// The number of FocusType values is the full menu length; the tests take the game's own
        /// buttons to be the first 11, so only indices from 11 up are extra slots.
        /// </summary>
        private static readonly int Activities = Enum.GetValues(typeof(FocusType)).Length;

        private static PlayerFocusController Focus => World.Focus;

        private static RectTransform Buttons => MonoSingleton<UIManager>.I.FocusSubItemParent;

        private static float Height => World.Player.transform.position.y;

        [Fact]
        public void OutsideEveryAreaTheKeyListsEveryActivityAndAnExtraButtonStartsOnlyItsOwnWhereThePlayerStands()
        {
            Start();
            Run("walk Library", "walk out", "key F");
            Assert.True(Focus.IsSelectorOpened);
            Assert.Equal(Activities, Focus.MenuList.Count);
            Assert.True(Activities > 11);

            // Press 12 is expected to start MenuList[11], the first entry past the game's eleven.
            Run("press 12", "frames 2");

            Assert.Equal(Focus.MenuList[11], Focus.FocusType);
            Assert.Equal(new[] { "MD_Manga" }, World.AllProps.Where(prop => prop.activeSelf).Select(prop => prop.name));
            Assert.Equal(0f, World.Player.transform.position.x);
            Assert.Equal(WaterPropType.None, Focus.WaterProp);
        }

        [Fact]
        public void InAnAreaTheGamesMenuListsEveryActivityWithTheRunningOneHighlighted()
        {
            Start();
            Run("walk Library", "key F");
            Assert.Equal(Activities, Focus.MenuList.Count);

            Run("press 3", "key F", "frames 2");

            Assert.Equal(FocusType.Writing, Focus.FocusType);
            Assert.Equal(Focus.MenuList.ToList().IndexOf(FocusType.Writing), Focus.MenuIndex);
            Assert.True(Buttons.GetChild(Focus.MenuIndex).GetChild(1).gameObject.activeSelf);
        }

        [Fact]
        public void OffTheKeyDoesNothingOutsideAndTheAreaShowsTheGamesOwnList()
        {
            Start();
            Run("frames 2", "key F", "key F", "click Focus Anywhere", "frames 2");
            Assert.Contains("Focus Anywhere off.", Log.ToString());

            Run("key F");
            Assert.False(Focus.IsSelectorOpened);

            Run("walk Park", "key F", "frames 2");
            // With the mod off, Park's menu is its own FocusTypes and every extra slot stays
            // hidden, although all Activities slots still exist.
            Assert.Equal(World.Areas[2].FocusTypes, Focus.MenuList);
            Assert.Equal(Activities, Buttons.childCount);
            for (int i = 11; i < Buttons.childCount; i++) Assert.False(Buttons.GetChild(i).gameObject.activeSelf);
        }

        [Fact]
        public void InTheAirTheMenuHoldsThePlayerUntilItClosesAndAnActivityStartsThereOnAFloater()
        {
            Start();
            Run("jump", "frames 3", "umbrella", "key F");
            float held = Height;
            // Ten frames with the menu open must leave the height exactly where it was; a second
            // key F closes the menu and must let the fall resume.
            Run("frames 10");
            Assert.True(held > 0f);
            Assert.Equal(held, Height);
            Assert.Equal(0f, World.Movement.SpeedY);
            Assert.NotEqual(MovementState.Floating, World.Movement.MovementState);

            Run("key F", "frames 3");
            Assert.True(Height < held);

            Run("frames 40", "jump", "frames 3", "key F", "press 1", "frames 5");
            Assert.True(Focus.IsFocus);
            Assert.True(Height > 0f);
            Assert.Equal(WaterPropType.Floater, Focus.WaterProp);
        }

        [Fact]
        public void WithMidAirOffThePlayerFallsWhileTheMenuIsOpen()
        {
            Start();
            Plugin.Settings.MidAir.Value = false;
            // With MidAir false the open menu must not hold the player, so three frames later the
            // height is lower.
            Run("jump", "frames 12", "key F");
            float opened = Height;
            Run("frames 3");
            Assert.True(Focus.IsSelectorOpened);
            Assert.True(Height < opened);
        }

        [Fact]
        public void EnsureSlotsWaitsForTheGamesButtonsAndAddsEachSlotOnce()
        {
            Start();
            UnityEngine.Object.Destroy(Buttons.GetChild(10).gameObject);
            // With one game button destroyed, EnsureSlots must add nothing, leaving 10 children.
            MenuSlots.EnsureSlots(Activities);
            Assert.Equal(10, Buttons.childCount);

            Start();
            // Two calls after a fresh Start must add each extra slot once: with, say, 14
            // activities that is 3 slots and 3 log lines.
            MenuSlots.EnsureSlots(Activities);
            MenuSlots.EnsureSlots(Activities);
            Assert.Equal(Activities, Buttons.childCount);
            Assert.Equal(Activities - 11, Log.ToString().Split('\n').Count(line => line.Contains("Added focus menu button")));
        }

        [Fact]
        public void ARepeatedSetFocusForTheRunningActivityKeepsTheCapture()
        {
            Start();
            Run("walk Library", "key F", "press 3");
            Plugin.Settings.ShowHands.Value = false;
            Run("frames 2");
            int captured = NoObjects.Current.Count;

            // SetFocus for the already running Writing activity must keep the same capture and
            // leave the hands hidden.
            Focus.SetFocus(FocusType.Writing);
            Run("frames 2");

            Assert.Equal(captured, NoObjects.Current.Count);
            Assert.All(NoObjects.Current.Where(item => item.Part == Part.Hands), item => Assert.False(item.Obj.activeSelf));
        }
    }
}
