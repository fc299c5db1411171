using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;

namespace FocusAnywhere
{
    // The focus key opens the menu wherever the game wouldn't, and the menu lists every activity.

    [HarmonyPatch(typeof(PlayerFocusController), "Update")]
    internal static class FocusKeyPatch
    {
        /// <summary>
        /// The game's focus key.
        /// </summary>
        private const KeyCode FocusKey = KeyCode.F;

        /// <summary>
        /// Records whether the menu was open, so the postfix can tell whether the game answered
        /// the key.
        /// </summary>
        private static void Prefix(PlayerFocusController __instance, out bool __state)
        {
            __state = __instance.IsSelectorOpened;
        }

        private static void Postfix(PlayerFocusController __instance, bool __state)
        {
            try
            {
                if (!__instance.isOwner) return;
                NoObjects.Follow(__instance);
                // The game answered when it opened or closed its menu: no area here, or in the
                // air, it did neither.
                if (!Plugin.Settings.Enabled.Value || __state || __instance.IsSelectorOpened || !Input.GetKeyDown(FocusKey)) return;
                PlayerMovementController movement = Game.Movement(__instance);
                bool airborne = movement != null && MidAir.IsAirborne(movement);
                Game.IsFocusChange(__instance) = __instance.IsFocus;
                // No area, so the activity starts where the player is and not at the last area's
                // seat.
                Game.SetCurrentFocusArea(__instance, null);
                Game.SetWaterProp(__instance, airborne ? WaterPropType.Floater : WaterPropType.None);
                Game.OpenSelector(__instance);
            }
            catch (Exception exception) { Plugin.Log.LogError(exception); }
        }
    }

    [HarmonyPatch(typeof(PlayerFocusController), "OpenSelector")]
    internal static class OpenSelectorPatch
    {
        private static readonly FocusType[] Every = Enum.GetValues(typeof(FocusType)).Cast<FocusType>().ToArray();

        /// <summary>
        /// Runs after the game filled the menu with the area's activities, and replaces them.
        /// </summary>
        private static void Postfix(PlayerFocusController __instance)
        {
            try
            {
                if (!Plugin.Settings.Enabled.Value)
                {
                    MenuSlots.HideExtraSlots();
                    return;
                }
                List<FocusType> all = Every.ToList();
                Game.MenuCategories(__instance) = all;
                // Opened during a focus, the running activity is the one highlighted.
                Game.MenuCategoryIndex(__instance) = Game.IsFocusChange(__instance) ? Math.Max(0, all.IndexOf(__instance.FocusType)) : 0;
                MenuSlots.EnsureSlots(all.Count);
                MidAir.OnMenuOpened(__instance);
            }
            catch (Exception exception) { Plugin.Log.LogError(exception); }
        }
    }
}
