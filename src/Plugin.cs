using BepInEx;
using BepInEx.Logging;
using HarmonyLib;

namespace FocusAnywhere
{
    /// BepInEx creates this once the game starts. It binds the settings, patches the game and
    /// adds the icon and the window to its own object.
    [BepInPlugin(Guid, "Focus Anywhere", "1.0.0")]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Guid = "peldadex.focusanywhere";

        /// <summary>
        /// Kept across plug-in objects, so the game's methods are patched once.
        /// </summary>
        private static Harmony _harmony;

        internal static Settings Settings { get; private set; }

        internal static ManualLogSource Log { get; private set; }

        private void Awake()
        {
            Log = Logger;
            Settings = new Settings(Config);
            Choices.Init();
            if (_harmony == null)
            {
                _harmony = new Harmony(Guid);
                _harmony.PatchAll(typeof(Plugin).Assembly);
            }
            gameObject.AddComponent<IconButton>();
            gameObject.AddComponent<ObjectsWindow>();
            Log.LogInfo("Focus Anywhere loaded: " + Choices.Summary() + ".");
        }
    }
}
