using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PeldaDex.Shared
{
    /// Panels down the right edge of a 1080-pixel-tall layout that is scaled to the screen. A
    /// panel is placed below the panels of lower order drawn in the last frame.
    public static class PanelStack
    {
        private const float LayoutHeight = 1080f;
        private const float Margin = 10f;
        private const float Gap = 8f;

        private sealed class Panel
        {
            public int Order;
            public float Height;
            public int Frame;
        }

        private static readonly Dictionary<string, Panel> Panels = new Dictionary<string, Panel>();

        /// While set, no panel is drawn.
        public static bool Hidden { get; set; }

        /// Scales the GUI to the layout; returns the matrix to hand back to End.
        public static Matrix4x4 Begin(out float scale)
        {
            Matrix4x4 saved = GUI.matrix;
            scale = Screen.height / LayoutHeight;
            GUI.matrix = Matrix4x4.Scale(new Vector3(scale, scale, 1f));
            return saved;
        }

        public static void End(Matrix4x4 saved) => GUI.matrix = saved;

        /// The panel's rect in layout coordinates.
        public static Rect Place(string id, int order, Vector2 size)
        {
            Panel panel;
            if (!Panels.TryGetValue(id, out panel)) Panels[id] = panel = new Panel();
            panel.Order = order;
            panel.Height = size.y;
            panel.Frame = Time.frameCount;
            float y = Margin + Panels.Values.Where(other => other != panel && Time.frameCount - other.Frame <= 1 && other.Order < order)
                .Sum(other => other.Height + Gap);
            float layoutWidth = Screen.width * LayoutHeight / Screen.height;
            return new Rect(layoutWidth - Margin - size.x, y, size.x, size.y);
        }

        public static GUIStyle MakeStyle(TextAnchor alignment) => new GUIStyle(GUI.skin.box) { alignment = alignment };
    }
}
