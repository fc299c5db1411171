/*
 * Holds the player in place while the focus menu is open in mid-air. OnMenuOpened runs on each
 * opening: it clears any earlier hold, then, when Enabled and MidAir are on, no focus is running
 * and the player is airborne and alive, zeroes vertical speed, folds the umbrella and sets
 * _holding. While _holding is set, the prefix on Fall skips the game's Fall and keeps SpeedY at
 * zero. The hold ends once the selector is no longer open, the controller is missing, or an
 * exception is thrown.
 */
using System;
using HarmonyLib;
using UnityEngine;

namespace FocusAnywhere
{
    internal static class MidAir
    {
        /// The menu opening in mid-air holds the player there until it closes.
        public static void OnMenuOpened(PlayerFocusController focus)
        {
            // Reset first so a hold left from an earlier opening never carries over.
            _holding = false;
            if (!Plugin.Settings.Enabled.Value || !Plugin.Settings.MidAir.Value || focus.IsFocus) return;
            PlayerMovementController movement = Game.Movement(focus);
            if (movement == null || movement.MovementState == MovementState.Dead || !IsAirborne(movement)) return;
            _holding = true;
            movement.SpeedY = 0f;
            if (movement.MovementState == MovementState.Floating) movement.SetUmbrella(false);
            if (Plugin.Settings.DebugLog.Value)
                Plugin.Log.LogInfo(string.Format("Focus menu opened in the air ({0}, {1}): holding you here.",
                    movement.GroundState, movement.MovementState));
        }

        /// Not grounded, or falling or floating.
        public static bool IsAirborne(PlayerMovementController movement)
        {
            MovementState state = movement.MovementState;
            // Example: Grounded but in the Falling state still counts as airborne.
            return movement.GroundState != GroundState.Grounded ||
                state == MovementState.Falling ||
                state == MovementState.Floating;
        }

        private static bool _holding;

        [HarmonyPatch(typeof(PlayerMovementController), "Fall")]
        internal static class FallPatch
        {
            private static bool Prefix(PlayerMovementController __instance)
            {
                if (!_holding) return true;
                try
                {
                    // Reads the main focus controller here rather than keeping the one passed to
                    // OnMenuOpened.
                    PlayerFocusController focus = NetworkSingleton<TextChannelManager>.I.MainFocusController;
                    if (focus == null || !focus.IsSelectorOpened)
                    {
                        _holding = false;
                        return true;
                    }
                    __instance.SpeedY = 0f;
                    // Returning false skips the game's Fall for this call.
                    return false;   // no gravity while the menu is open
                }
                catch (Exception exception)
                {
                    // On any error the hold is dropped and Fall runs normally, so this path leaves
                    // the player falling again.
                    _holding = false;
                    Plugin.Log.LogError(exception);
                    return true;
                }
            }
        }
    }
}
