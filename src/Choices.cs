/*
 * Keeps the prop-visibility choices: one on/off config entry per part, plus two maps parsed from
 * string settings, object exceptions and objects added to activities. Init must run first: it
 * fills both maps and subscribes to the settings, and until then every query sees empty maps.
 * Writes go through Save or SaveAdded, which turn a map back into its setting string and raise
 * _saving so the change handler does not re-parse the text it just wrote. Shown consults an
 * exception only for parts that take them and otherwise falls back to the group entry. Every
 * change, from code or from the config, raises Version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx.Configuration;

namespace FocusAnywhere
{
    /// Reads the prop-visibility settings with one rule: effects always follow a group,
    /// whose exceptions decide each object on their own. A preset is just a list of values.
    internal static class Choices
    {
        public enum Preset { All, HandsOnly, None }

        /// Object exceptions: object name -> shown. Overrides the group it belongs to.
        private static readonly Dictionary<string, bool> ExceptionList = new Dictionary<string, bool>();

        /// Added objects: activity name -> object names. An added object joins that activity.
        private static readonly Dictionary<string, List<string>> AddedLists =
            new Dictionary<string, List<string>>();

        /// <summary>
        /// One shared empty list, so Added never returns null for an unknown or null activity.
        /// </summary>
        private static readonly IReadOnlyList<string> NoneAdded = new List<string>();
        /// <summary>
        /// True only while Save or SaveAdded assigns a setting, which raises SettingChanged at
        /// once; the handlers then skip reloading but still bump Version.
        /// </summary>
        private static bool _saving;

        private static Settings S => Plugin.Settings;

        /// Goes up on every change, so windows can tell when a preview needs repainting.
        public static int Version { get; private set; }

        public static void Init()
        {
            Load();
            LoadAdded();
            // A group change needs no reparse, only a Version bump.
            foreach (Part part in Parts.All) Entry(part).SettingChanged += Changed;

            // The editor writes these; re-read so it can never disagree with the game.
            S.Exceptions.SettingChanged += delegate
            {
                if (!_saving) Load();
                Version++;
            };
            S.Added.SettingChanged += delegate
            {
                if (!_saving) LoadAdded();
                Version++;
            };
            S.Enabled.SettingChanged += Changed;
        }

        public static IReadOnlyList<string> Added(string activity)
        {
            List<string> names;
            // Returns the stored list itself, so callers see later SetAdded calls reflected in it.
            return activity != null && AddedLists.TryGetValue(activity, out names) ? names : NoneAdded;
        }

        public static bool IsAdded(string activity, string objectName)
        {
            List<string> names;
            return activity != null && AddedLists.TryGetValue(activity, out names) &&
                   names.Contains(objectName);
        }

        public static void SetAdded(string activity, string objectName, bool added)
        {
            // Matching state is a no-op, with no save and no Version bump. It also guarantees that
            // the remove branch only runs when the activity key exists, so the indexer below
            // cannot miss.
            if (activity == null || IsAdded(activity, objectName) == added) return;
            if (added)
            {
                List<string> names;
                if (!AddedLists.TryGetValue(activity, out names)) AddedLists[activity] = names = new List<string>();
                names.Add(objectName);
            }
            else
            {
                List<string> names = AddedLists[activity];
                names.Remove(objectName);
                // Empty activities are dropped so neither the saved string nor Summary counts
                // them.
                if (names.Count == 0) AddedLists.Remove(activity);
            }
            SaveAdded();
        }

        private static void LoadAdded()
        {
            AddedLists.Clear();
            // Format is "activity: name, name; activity: name". Example: "Cook: Pan, Pan ,; Read"
            // gives Cook -> [Pan]; "Read" has no colon and is skipped.
            foreach (string group in (S.Added.Value ?? "").Split(';'))
            {
                int colon = group.IndexOf(':');
                // Splits on the first colon, so an activity name cannot hold ':' but object names
                // can; a group with no colon or a leading colon is skipped.
                if (colon <= 0) continue;
                string activity = group.Substring(0, colon).Trim();
                List<string> names = group.Substring(colon + 1).Split(',').Select(name => name.Trim())
                    .Where(name => name.Length > 0).Distinct().ToList();
                // A repeated activity replaces the earlier one instead of merging.
                if (activity.Length > 0 && names.Count > 0) AddedLists[activity] = names;
            }
        }

        private static void SaveAdded()
        {
            _saving = true;
            try
            {
                // Ordinal key order makes the same contents always produce the same string.
                S.Added.Value = string.Join("; ", AddedLists.OrderBy(pair => pair.Key, StringComparer.Ordinal)
                    .Select(pair => pair.Key + ": " + string.Join(", ", pair.Value)));
            }
            finally { _saving = false; }
            Version++;
        }

        private static void Changed(object sender, EventArgs args) => Version++;

        public static bool GroupShown(Part part) => Entry(part).Value;

        public static void SetGroup(Part part, bool shown) => Entry(part).Value = shown;

        public static bool Shown(Part part, string objectName)
        {
            bool exception;
            // The map is keyed by object name alone, so one exception applies to that name in
            // every part that takes exceptions. For Desk, Floaties or Effects, a stored entry for
            // the same name is ignored and the group decides.
            if (HasExceptions(part) && ExceptionList.TryGetValue(objectName, out exception)) return exception;
            return GroupShown(part);
        }

        /// The exception on an object, if it has one.
        public static bool? Exception(Part part, string objectName)
        {
            bool exception;
            return HasExceptions(part) && ExceptionList.TryGetValue(objectName, out exception)
                ? (bool?)exception : null;
        }

        /// Shows or hides one object, whatever its group does. Choosing the group's own
        /// setting again removes the exception.
        public static void SetObject(Part part, string objectName, bool shown)
        {
            // Example: with Hands shown, SetObject(Hands, "Cup", false) stores Cup:hide; a later
            // SetObject(Hands, "Cup", true) matches the group, so the entry is removed instead of
            // storing a redundant Cup:show.
            if (shown == GroupShown(part)) ExceptionList.Remove(objectName);
            else ExceptionList[objectName] = shown;
            Save();
        }

        public static void ClearException(string objectName)
        {
            // Saves only when an entry was actually removed.
            if (ExceptionList.Remove(objectName)) Save();
        }

        /// Replaces every group setting with the preset and drops all exceptions.
        public static void Apply(Preset preset)
        {
            // Each group write raises its own SettingChanged; the exceptions are cleared and saved
            // once.
            foreach (Part part in Parts.All) SetGroup(part, PresetShows(preset, part));
            if (ExceptionList.Count > 0)
            {
                ExceptionList.Clear();
                Save();
            }
        }

        /// The preset the settings read as, or null when there are exceptions or the
        /// groups have been changed piece by piece (or by hand in the config file).
        public static Preset? Current()
        {
            // Presets are tried in this order and the first full match is returned.
            if (ExceptionList.Count > 0) return null;
            foreach (Preset preset in new[] { Preset.All, Preset.HandsOnly, Preset.None })
                if (Parts.All.All(part => GroupShown(part) == PresetShows(preset, part)))
                    return preset;
            return null;
        }

        private static bool PresetShows(Preset preset, Part part)
        {
            switch (preset)
            {
                case Preset.All: return true;
                // HandsOnly shows Hands, Headphones and Effects and hides every other part.
                case Preset.HandsOnly: return part == Part.Hands || part == Part.Headphones || part == Part.Effects;
                default: return false;
            }
        }

        private static bool HasExceptions(Part part) =>
            part == Part.Placed || part == Part.Hands || part == Part.Headphones;

        public static string Summary()
        {
            // Lists each part's name with "shown" or "hidden", then appends counts only when they
            // are non-zero.
            string text = string.Join(", ", Parts.All.Select(part =>
                part + " " + (GroupShown(part) ? "shown" : "hidden")));
            if (ExceptionList.Count > 0) text += string.Format(", {0} exception(s)", ExceptionList.Count);
            if (AddedLists.Count > 0)
                text += string.Format(", objects added to {0} activit{1}",
                    AddedLists.Count, AddedLists.Count == 1 ? "y" : "ies");
            return text;
        }

        private static ConfigEntry<bool> Entry(Part part)
        {
            switch (part)
            {
                case Part.Desk: return S.ShowDesk;
                case Part.Placed: return S.ShowPlaced;
                case Part.Hands: return S.ShowHands;
                case Part.Headphones: return S.ShowHeadphones;
                case Part.Floaties: return S.ShowFloaties;
                // Effects and any part not listed above map to ShowEffects.
                default: return S.ShowEffects;
            }
        }

        // "ObjectName:show, OtherObject:hide" - the one format the settings window also writes.

        private static void Load()
        {
            ExceptionList.Clear();
            foreach (string pair in (S.Exceptions.Value ?? "").Split(','))
            {
                // Splits on the last colon, so a name may contain ':'. Example: "Lamp:Show,
                // Cup:off" gives Lamp -> true; Cup is skipped because only show or hide, in any
                // case, is accepted. A later duplicate name overwrites an earlier one.
                int colon = pair.LastIndexOf(':');
                if (colon <= 0) continue;
                string name = pair.Substring(0, colon).Trim();
                string value = pair.Substring(colon + 1).Trim().ToLowerInvariant();
                if (name.Length == 0) continue;
                if (value == "show" || value == "hide") ExceptionList[name] = value == "show";
            }
        }

        private static void Save()
        {
            _saving = true;
            try
            {
                // Ordinal key order keeps the written string stable for the same exceptions.
                S.Exceptions.Value = string.Join(", ", ExceptionList
                    .OrderBy(pair => pair.Key, StringComparer.Ordinal)
                    .Select(pair => pair.Key + ":" + (pair.Value ? "show" : "hide")));
            }
            finally { _saving = false; }
            Version++;
        }
    }
}
