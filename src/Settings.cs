/*
 * Binds the plug-in's twelve config entries under the sections General and Objects and keeps each
 * ConfigEntry. Other code reads each entry's Value, and the entry raises SettingChanged when it is
 * set to a different value. Each Bind takes a value already stored under its section and key and
 * then writes the file back. Constructing Settings therefore needs the plug-in's ConfigFile and
 * leaves the file listing every entry.
 */
using BepInEx.Configuration;

namespace FocusAnywhere
{
    /// The config entries. Choices and the window change them; the file can be edited by hand.
    internal sealed class Settings
    {
        /// <summary>
        /// Readonly fields, so the entry objects stay the same for as long as this Settings lives;
        /// only their Value changes.
        /// </summary>
        public readonly ConfigEntry<bool> Enabled;
        public readonly ConfigEntry<bool> MidAir;
        public readonly ConfigEntry<bool> ShowIcon;
        public readonly ConfigEntry<bool> DebugLog;

        public readonly ConfigEntry<bool> ShowDesk;
        public readonly ConfigEntry<bool> ShowPlaced;
        public readonly ConfigEntry<bool> ShowHands;
        public readonly ConfigEntry<bool> ShowHeadphones;
        public readonly ConfigEntry<bool> ShowFloaties;
        public readonly ConfigEntry<bool> ShowEffects;
        public readonly ConfigEntry<string> Exceptions;
        public readonly ConfigEntry<string> Added;

        public Settings(ConfigFile config)
        {
            // The section and key are what a stored value is looked up by, so renaming either
            // leaves the old value in the file unread and the entry starts from its default.
            Enabled = config.Bind("General", "Enabled", true,
                "The focus menu opens anywhere and lists every activity. Off: the game's own menu.");
            MidAir = config.Bind("General", "MidAir", true, "Opening the focus menu in the air holds you there until it closes.");
            ShowIcon = config.Bind("General", "ShowIcon", true, "Show the icon-bar button.");
            DebugLog = config.Bind("General", "DebugLog", false, "Log more about what happens.");

            ShowDesk = config.Bind("Objects", "ShowDesk", true, "Show the desk.");
            ShowPlaced = config.Bind("Objects", "ShowPlaced", true, "Show placed objects (laptop, easel, treadmill).");
            ShowHands = config.Bind("Objects", "ShowHands", true, "Show objects in your hands (book, phone, pen).");
            ShowHeadphones = config.Bind("Objects", "ShowHeadphones", true, "Show headphones and what else sits on your head.");
            ShowFloaties = config.Bind("Objects", "ShowFloaties", true, "Show the floater and water bed.");
            ShowEffects = config.Bind("Objects", "ShowEffects", true, "Show effects (Sleep Zzz).");
            Exceptions = config.Bind("Objects", "Exceptions", "",
                "Objects shown or hidden whatever their group does: \"ObjectName:show, OtherObject:hide\".");
            Added = config.Bind("Objects", "Added", "",
                "Objects of other activities added to an activity: \"Activity: a, b; Other: c\".");
        }
    }
}
