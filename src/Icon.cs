/*
 * Draws the toolbar button and turns its clicks into actions. OnGUI draws through IconBar only
 * when ShowIcon is on and just records which click happened; Update acts on the flags, flipping
 * Enabled on a left click and toggling the objects window on a right click.
 */
using OnTogetherMods.Shared;
using UnityEngine;

namespace FocusAnywhere
{
    /// The bar button. Clicking it does off <-> on: the setting is the only on/off there is,
    /// and the menu, the console command and the button all read it.
    internal static class Icon
    {
        /// <summary>
        /// Sixteen rows of sixteen characters, passed unchanged to IconBar.Draw as the button
        /// image.
        /// </summary>
        public static readonly string[] Pixels =
        {
            "......KKKK......",
            ".....KHHHHK.....",
            ".....KHPPPK.....",
            ".....KPPPPK.....",
            "......KKKK......",
            ".....KVVVVK.....",
            "....KVVVVVVK....",
            "...KVKVVVVKVK...",
            "..KPKKVVVVKKPK..",
            "..KuuuuPPuuuuK..",
            "...KKKKKKKKKK...",
            "................",
            "....WW...WWW....",
            "..WWWWWWWWWWWW..",
            ".WWWWWWWWWWWWWW.",
            "...GGGGGGGGGG...",
        };
    }

    internal sealed class IconButton : MonoBehaviour
    {
        private const string Hint =
            "Every activity, on any ground or in the air\n" +
            "Right-click: choose which objects show";

        /// <summary>
        /// OnGUI can run several times a frame; a flag only records the click, so Update performs
        /// the toggle once.
        /// </summary>
        private bool _clicked;
        private bool _rightClicked;

        private static Settings S => Plugin.Settings;

        private void Update()
        {
            if (_clicked)
            {
                _clicked = false;
                // Changing Enabled also raises Choices.Version through its Init subscription.
                S.Enabled.Value = !S.Enabled.Value;
                Plugin.Log.LogInfo(S.Enabled.Value ? "Focus Anywhere on." : "Focus Anywhere off.");
            }
            if (_rightClicked)
            {
                _rightClicked = false;
                ObjectsWindow.Toggle();
            }
        }

        private void OnGUI()
        {
            if (!S.ShowIcon.Value) return;
            IconBar.Click click = IconBar.Draw("FocusAnywhere", 50, Icon.Pixels,
                S.Enabled.Value ? IconBar.State.On : IconBar.State.Off, "Focus Anywhere",
                KeyCode.None, Hint);
            if (click == IconBar.Click.Left) _clicked = true;
            else if (click == IconBar.Click.Right) _rightClicked = true;
        }
    }
}
