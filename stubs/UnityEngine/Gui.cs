// Stand-in for Unity's IMGUI (GUI, GUIStyle, Event): nothing is painted. A Button or Toggle whose
// rect, through GUI.matrix and the scroll view, holds this frame's mouse-down takes it, and every
// control of the repaint is recorded in Engine.Drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType { MouseDown, Repaint, Used }

    public sealed class Event
    {
        internal Event(EventType type, int button)
        {
            this.type = type;
            this.button = button;
        }

        public static Event current { get; internal set; }

        public EventType type { get; private set; }

        public int button { get; }

        /// The mouse in the coordinates the GUI draws in now.
        public Vector2 mousePosition => GUI.FromScreen(Engine.Mouse);

        public void Use() => type = EventType.Used;
    }

    public sealed class ExitGUIException : Exception
    {
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum TextClipping { Overflow, Clip }

    public class Texture
    {
    }

    public sealed class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            _pixels = new Color[width * height];
        }

        public int width { get; }

        public void SetPixel(int x, int y, Color color) => _pixels[y * width + x] = color;

        /// <summary>
        /// Apply does nothing here, while Unity uploads the pixels set so far to the graphics card.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class GUIContent
    {
        public GUIContent(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Each read gives a new GUIContent here, whereas Unity's none is one shared instance.
        /// </summary>
        public static GUIContent none => new GUIContent("");

        public string text { get; }
    }

    public sealed class RectOffset
    {
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; }
        public int right { get; }
        public int top { get; }
        public int bottom { get; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }

        /// The skin's "on" look; a button drawn with it is recorded as on.
        internal bool OnLook;

        internal GUIStyleState Copy() => new GUIStyleState { textColor = textColor, OnLook = OnLook };
    }

    public sealed class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            clipping = other.clipping;
            padding = other.padding;
            margin = other.margin;
            normal = other.normal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            onNormal = other.onNormal.Copy();
            onHover = other.onHover.Copy();
            onActive = other.onActive.Copy();
        }

        public int fontSize { get; set; } = 13;
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
        public TextClipping clipping { get; set; }
        public RectOffset padding { get; set; } = new RectOffset(0, 0, 0, 0);
        public RectOffset margin { get; set; } = new RectOffset(0, 0, 0, 0);
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();

        /// No fonts here: a character is taken as about half the font size wide.
        public Vector2 CalcSize(GUIContent content) =>
            new Vector2(padding.left + padding.right + content.text.Length * fontSize * 0.55f, fontSize + 4f + padding.top + padding.bottom);
    }

    public sealed class GUISkin
    {
        internal GUISkin()
        {
        }

        public GUIStyle box { get; } = new GUIStyle { padding = new RectOffset(4, 4, 4, 4) };
        public GUIStyle button { get; } = new GUIStyle
        {
            alignment = TextAnchor.MiddleCenter,
            padding = new RectOffset(6, 6, 3, 3),
            onNormal = new GUIStyleState { OnLook = true },
            onHover = new GUIStyleState { OnLook = true },
            onActive = new GUIStyleState { OnLook = true }
        };
        public GUIStyle label { get; } = new GUIStyle { padding = new RectOffset(2, 2, 3, 3) };
        public GUIStyle toggle { get; } = new GUIStyle { padding = new RectOffset(16, 0, 3, 0) };
    }

    public static class GUI
    {
        private struct ScrollArea
        {
            public Vector2 Offset;
            public Rect Clip;
        }

        private static readonly Stack<ScrollArea> Scrolls = new Stack<ScrollArea>();

        public static GUISkin skin { get; } = new GUISkin();

        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        /// <summary>
        /// Box, Label and DrawTexture ignore their style and image and only record the control,
        /// where Unity draws with them.
        /// </summary>
        public static void Box(Rect position, GUIContent content, GUIStyle style) => Draw("Box", content.text, null, position);

        public static void Label(Rect position, string text, GUIStyle style) => Draw("Label", text, null, position);

        public static void DrawTexture(Rect position, Texture image) => Draw("Texture", "", null, position);

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("Button", text, style.normal.OnLook ? true : (bool?)null, position);
            // True comes on the mouse-down inside the rect here, while Unity's GUI.Button returns
            // true only when the mouse is released over it.
            return Take(position);
        }

        /// Returns the value the click asks for; the control is recorded as drawn, with the value given.
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
        {
            Draw("Toggle", text, value, position);
            // The value flips on the mouse-down as well, where Unity's Toggle changes on release.
            return Take(position) ? !value : value;
        }

        /// Draws nothing outside position; the scroll position is kept within the content.
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            // No scroll bars are drawn here and none take space from the visible area, unlike
            // Unity's scroll view.
            Draw("ScrollView", "", null, position);
            scrollPosition.x = Math.Max(0f, Math.Min(scrollPosition.x, viewRect.width - position.width));
            scrollPosition.y = Math.Max(0f, Math.Min(scrollPosition.y, viewRect.height - position.height));
            Vector2 outer = Scrolls.Count > 0 ? Scrolls.Peek().Offset : Vector2.zero;
            Scrolls.Push(new ScrollArea
            {
                Offset = new Vector2(outer.x + position.x - scrollPosition.x, outer.y + position.y - scrollPosition.y),
                Clip = ToScreen(position)
            });
            return scrollPosition;
        }

        public static void EndScrollView() => Scrolls.Pop();

        internal static Rect ToScreen(Rect rect)
        {
            Vector2 offset = Scrolls.Count > 0 ? Scrolls.Peek().Offset : Vector2.zero;
            return new Rect((rect.x + offset.x) * matrix.m00, (rect.y + offset.y) * matrix.m11,
                rect.width * matrix.m00, rect.height * matrix.m11);
        }

        internal static Vector2 FromScreen(Vector2 point)
        {
            Vector2 offset = Scrolls.Count > 0 ? Scrolls.Peek().Offset : Vector2.zero;
            return new Vector2(point.x / matrix.m00 - offset.x, point.y / matrix.m11 - offset.y);
        }

        private static bool Visible(Rect screen)
        {
            if (Scrolls.Count == 0) return true;
            Rect clip = Scrolls.Peek().Clip;
            return screen.xMax > clip.x && screen.x < clip.xMax && screen.yMax > clip.y && screen.y < clip.yMax;
        }

        private static void Draw(string kind, string text, bool? on, Rect position)
        {
            Rect screen = ToScreen(position);
            if (Event.current != null && Event.current.type == EventType.Repaint && Visible(screen))
                Engine.Drawn.Add(new DrawnControl { Kind = kind, Text = text, On = on, Rect = screen });
        }

        private static bool Take(Rect position)
        {
            Event current = Event.current;
            if (current == null || current.type != EventType.MouseDown) return false;
            Rect screen = ToScreen(position);
            if (!screen.Contains(Engine.Mouse) || (Scrolls.Count > 0 && !Scrolls.Peek().Clip.Contains(Engine.Mouse))) return false;
            current.Use();
            return true;
        }
    }
}
