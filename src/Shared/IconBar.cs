using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace OnTogetherMods.Shared
{
    /// A row of icon buttons along the top left of the screen, one per mod, placed by order on a
    /// 1080-pixel-tall layout. Each button is its picture; hovering shows the title and the hint,
    /// and a click says which mouse button made it.
    public static class IconBar
    {
        public enum State { Off, On }

        public enum Click { None, Left, Right }

        private const float Size = 40f;
        private const float Gap = 6f;
        private const float Margin = 10f;
        private const float HintWidth = 320f;
        private const float HintHeight = 44f;

        private static readonly Dictionary<string, int> Orders = new Dictionary<string, int>();
        private static readonly Dictionary<string, Texture2D> Pictures = new Dictionary<string, Texture2D>();

        // Pixel letters of the pictures; any other letter is left clear.
        private static readonly Dictionary<char, Color> Palette = new Dictionary<char, Color>
        {
            { 'K', new Color(0.1f, 0.1f, 0.12f) },
            { 'H', new Color(0.45f, 0.3f, 0.2f) },
            { 'P', new Color(1f, 0.8f, 0.7f) },
            { 'V', new Color(0.55f, 0.4f, 0.85f) },
            { 'u', new Color(0.3f, 0.5f, 0.9f) },
            { 'W', new Color(0.6f, 0.85f, 1f) },
            { 'G', new Color(0.35f, 0.7f, 0.35f) },
        };

        private static GUIStyle _buttonStyle;
        private static GUIStyle _hintStyle;

        /// Called from OnGUI each event. The button carries the title as its text, drawn clear
        /// over the picture.
        public static Click Draw(string id, int order, string[] pixels, State state, string title, KeyCode key, string hint)
        {
            if (_buttonStyle == null)
            {
                _buttonStyle = new GUIStyle { normal = { textColor = Color.clear } };
                _hintStyle = new GUIStyle(GUI.skin.box) { alignment = TextAnchor.UpperLeft, wordWrap = true };
            }
            Orders[id] = order;
            // Lower orders come first; a tie goes by id, so the places never swap.
            int place = Orders.Count(pair => pair.Value < order || (pair.Value == order && string.CompareOrdinal(pair.Key, id) < 0));
            float scale = Screen.height / 1080f;
            Rect rect = new Rect((Margin + place * (Size + Gap)) * scale, Margin * scale, Size * scale, Size * scale);

            GUI.DrawTexture(rect, Picture(id, pixels, state));
            if (GUI.Button(rect, title, _buttonStyle))
                return Event.current.button == 0 ? Click.Left : Event.current.button == 1 ? Click.Right : Click.None;
            if (Event.current != null && rect.Contains(Event.current.mousePosition))
                GUI.Label(new Rect(rect.x, rect.yMax + 4f * scale, HintWidth * scale, HintHeight * scale),
                    title + (key != KeyCode.None ? " (" + key + ")" : "") + "\n" + hint, _hintStyle);
            return Click.None;
        }

        /// Made once per picture and state; an off button is drawn faded.
        private static Texture2D Picture(string id, string[] pixels, State state)
        {
            string name = id + "/" + state;
            Texture2D picture;
            if (Pictures.TryGetValue(name, out picture)) return picture;
            picture = new Texture2D(pixels[0].Length, pixels.Length);
            for (int y = 0; y < pixels.Length; y++)
                for (int x = 0; x < pixels[y].Length; x++)
                {
                    Color color;
                    if (!Palette.TryGetValue(pixels[y][x], out color)) color = Color.clear;
                    else if (state == State.Off) color.a = 0.4f;
                    // Textures count rows from the bottom.
                    picture.SetPixel(x, pixels.Length - 1 - y, color);
                }
            picture.Apply();
            Pictures[name] = picture;
            return picture;
        }
    }
}
