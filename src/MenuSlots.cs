using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FocusAnywhere
{
    /// The buttons in the focus menu. We add one per activity past the game's own
    /// and drive them the same way.
    internal static class MenuSlots
    {
        /// <summary>
        /// The game's own buttons are the first eleven children; ours come after them.
        /// </summary>
        private const int GameSlots = 11;

        /// Creates the missing slots. Idempotent.
        public static void EnsureSlots(int needed)
        {
            UIManager manager = MonoSingleton<UIManager>.I;
            RectTransform parent = manager != null ? manager.FocusSubItemParent : null;
            // Waits for the game's buttons, since the template is the eleventh.
            if (parent == null || parent.childCount < GameSlots) return;
            while (parent.childCount < needed) AddSlot(parent);
        }

        /// Turns off buttons left over from a larger set.
        public static void HideExtraSlots()
        {
            UIManager manager = MonoSingleton<UIManager>.I;
            RectTransform parent = manager != null ? manager.FocusSubItemParent : null;
            if (parent == null) return;
            // Starts past the game's buttons, so they are never hidden here.
            for (int i = GameSlots; i < parent.childCount; i++)
                parent.GetChild(i).gameObject.SetActive(false);
        }

        private static void AddSlot(RectTransform parent)
        {
            Transform template = parent.GetChild(GameSlots - 1);  // ours are copies of the last game button
            GameObject slot = UnityEngine.Object.Instantiate(template.gameObject, parent, false);
            // The child index is captured for Pick and the highlight, so slots must keep their
            // order.
            int index = parent.childCount - 1;
            slot.name = string.Format("{0} (Focus Anywhere {1})", template.name, index);
            // Created hidden; shown elsewhere when an activity needs it.
            slot.SetActive(false);

            int switched = 0;
            string wiring = "";
            Button button = slot.GetComponent<Button>();
            if (button != null)
            {
                switched += SwitchOffSetFocus(button.onClick, ref wiring);
                button.onClick.AddListener(() => Pick(index));
            }
            // The copied EventTrigger is reused, so its persistent calls get switched off as well.
            EventTrigger trigger = slot.GetComponent<EventTrigger>() ?? slot.AddComponent<EventTrigger>();
            foreach (EventTrigger.Entry entry in trigger.triggers)
                switched += SwitchOffSetFocus(entry.callback, ref wiring);

            // Added after the switch-off pass, so that pass sees only copied entries.
            AddTrigger(trigger, EventTriggerType.PointerEnter, () => Highlight(parent, index));
            // Leaving clears only this button's highlight.
            AddTrigger(trigger, EventTriggerType.PointerExit,
                () => SetHighlight(parent.GetChild(index), false));

            // Without this the button would still start the copied activity when chosen.
            if (switched == 0)
                Plugin.Log.LogWarning(string.Format("Added focus menu button {0}, but couldn't find its copied click call ", index + 1) +
                    "(saved calls:" + wiring + "). It may start the wrong activity.");
            else
                Plugin.Log.LogInfo(string.Format("Added focus menu button {0}.", index + 1) +
                    (Plugin.Settings.DebugLog.Value ? " Saved calls:" + wiring : ""));
        }

        /// The copied buttons keep the game's persistent calls. They aren't removed, only
        /// switched off, so they don't call SetFocus for us.
        /// Matched by method name: which of them call SetFocus depends on what was copied.
        private static int SwitchOffSetFocus(UnityEventBase unityEvent, ref string wiring)
        {
            int off = 0;
            for (int i = 0; i < unityEvent.GetPersistentEventCount(); i++)
            {
                string method = unityEvent.GetPersistentMethodName(i) ?? "";
                UnityEngine.Object target = unityEvent.GetPersistentTarget(i);
                wiring += " " + (target != null ? target.GetType().Name : "null") + "." + method;
                // Any persistent call whose method name contains "SetFocus" is switched off.
                if (method.Contains("SetFocus"))
                {
                    unityEvent.SetPersistentListenerState(i, UnityEventCallState.Off);
                    off++;
                }
            }
            return off;
        }

        private static void Pick(int index)
        {
            // Errors are logged so a failing click doesn't escape the UI event.
            try { MonoSingleton<UIManager>.I.ButtonSetFocus(index); }
            catch (Exception exception) { Plugin.Log.LogError(exception); }
        }

        private static void Highlight(RectTransform parent, int index)
        {
            for (int i = 0; i < parent.childCount; i++) SetHighlight(parent.GetChild(i), i == index);
        }

        /// The highlight is the button's second child; our triggers switch it on and off.
        private static void SetHighlight(Transform slot, bool on)
        {
            // Buttons with fewer than two children have no highlight and are skipped.
            if (slot.childCount > 1) slot.GetChild(1).gameObject.SetActive(on);
        }

        private static void AddTrigger(EventTrigger trigger, EventTriggerType type, Action action)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(_ =>
            {
                try { action(); }
                catch (Exception exception) { Plugin.Log.LogError(exception); }
            });
            trigger.triggers.Add(entry);
        }
    }
}
