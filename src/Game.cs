/*
 * Exposes private state and members of PlayerFocusController through Harmony AccessTools
 * delegates, built once by member name when the class is first used, so these names must match the
 * game's members. It also reads and changes two game settings on the shared DataManager and
 * SettingsController instances. The getters return null while the game's settings data is missing,
 * and the setters then do nothing.
 */
using System;
using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace FocusAnywhere
{
    /// What the game itself keeps and does.
    internal static class Game
    {
        /// <summary>
        /// FieldRef delegates return the field by reference, so assigning through them writes the
        /// controller's private field directly.
        /// </summary>
        public static readonly AccessTools.FieldRef<PlayerFocusController, bool> IsFocusChange =
            AccessTools.FieldRefAccess<PlayerFocusController, bool>("_isFocusChange");

        public static readonly AccessTools.FieldRef<PlayerFocusController, List<FocusType>> MenuCategories =
            AccessTools.FieldRefAccess<PlayerFocusController, List<FocusType>>("_simpledFocusTypes");

        public static readonly AccessTools.FieldRef<PlayerFocusController, int> MenuCategoryIndex =
            AccessTools.FieldRefAccess<PlayerFocusController, int>("_currentFocusMainIndex");

        public static readonly AccessTools.FieldRef<PlayerFocusController, PlayerMovementController> Movement =
            AccessTools.FieldRefAccess<PlayerFocusController, PlayerMovementController>("_playerMovementController");

        public static readonly AccessTools.FieldRef<PlayerFocusController, GameObject> Desk =
            AccessTools.FieldRefAccess<PlayerFocusController, GameObject>("_desk");

        /// During a focus these are the props on the body.
        public static readonly AccessTools.FieldRef<PlayerFocusController, List<FocusProps>> Props =
            AccessTools.FieldRefAccess<PlayerFocusController, List<FocusProps>>("_props");

        /// When the current focus started.
        public static readonly AccessTools.FieldRef<PlayerFocusController, DateTime> FocusStart =
            AccessTools.FieldRefAccess<PlayerFocusController, DateTime>("_focusStart");

        /// <summary>
        /// Property setters, including non-public ones, are bound as delegates that take the
        /// controller first and the new value second.
        /// </summary>
        private static readonly Action<PlayerFocusController, bool> SetIsDeskMethod =
            AccessTools.MethodDelegate<Action<PlayerFocusController, bool>>(
                AccessTools.PropertySetter(typeof(PlayerFocusController), nameof(PlayerFocusController.IsDesk)));

        /// <summary>
        /// A private method looked up by its string name.
        /// </summary>
        private static readonly Action<PlayerFocusController> OpenSelectorMethod =
            AccessTools.MethodDelegate<Action<PlayerFocusController>>(
                AccessTools.Method(typeof(PlayerFocusController), "OpenSelector"));

        private static readonly Action<PlayerFocusController, FocusAreaController> SetCurrentFocusAreaMethod =
            AccessTools.MethodDelegate<Action<PlayerFocusController, FocusAreaController>>(
                AccessTools.PropertySetter(typeof(PlayerFocusController), nameof(PlayerFocusController.CurrentFocusAreaController)));

        private static readonly Action<PlayerFocusController, WaterPropType> SetWaterPropMethod =
            AccessTools.MethodDelegate<Action<PlayerFocusController, WaterPropType>>(
                AccessTools.PropertySetter(typeof(PlayerFocusController), nameof(PlayerFocusController.WaterProp)));

        public static void OpenSelector(PlayerFocusController focus) => OpenSelectorMethod(focus);

        public static void SetCurrentFocusArea(PlayerFocusController focus, FocusAreaController area) =>
            SetCurrentFocusAreaMethod(focus, area);

        public static void SetWaterProp(PlayerFocusController focus, WaterPropType prop) => SetWaterPropMethod(focus, prop);

        public static void SetIsDesk(PlayerFocusController focus, bool value) => SetIsDeskMethod(focus, value);

        // The two settings behind the pose. null means the game's settings aren't up yet.

        /// Does the character stay on the level or bob around it.
        public static bool? FloatieSpin => SavedSettings()?.IsFloaterRotate;

        /// Does the camera turn on its own while in a focus.
        public static bool? CameraTurning => SavedSettings() is SettingsData data ? !data.IsAutoRotateOff : (bool?)null;

        public static void SetFloatieSpin(bool on) => ChangeSettings(data => data.IsFloaterRotate = on);

        /// <summary>
        /// Example: SetCameraTurning(true) stores IsAutoRotateOff = false.
        /// </summary>
        public static void SetCameraTurning(bool on) => ChangeSettings(data => data.IsAutoRotateOff = !on);

        private static SettingsData SavedSettings()
        {
            DataManager manager = MonoSingleton<DataManager>.I;
            return manager != null ? manager.SettingsData : null;
        }

        /// A settings change moves two copies: the one saved to the file, and the one the
        /// running game reads.
        private static void ChangeSettings(Action<SettingsData> change)
        {
            DataManager manager = MonoSingleton<DataManager>.I;
            // Without the manager's data nothing is changed or saved.
            if (manager == null || manager.SettingsData == null) return;
            change(manager.SettingsData);
            SettingsController controller = MonoSingleton<SettingsController>.I;
            // The same delegate runs on each copy that exists, so it should only assign values.
            if (controller != null && controller.SettingsData != null) change(controller.SettingsData);
            manager.SaveSettings();
        }
    }
}
