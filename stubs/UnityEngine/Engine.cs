// Stand-in for Unity's player loop, time, screen, input and scenes. Engine is the host's side:
// it feeds the input and runs one frame (Update, then OnGUI once per GUI event) per Step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static int MouseDown = -1;

        /// Mouse position in screen pixels, top left 0 0.
        internal static Vector2 Mouse;

        /// Every control drawn in the last frame's repaint.
        public static readonly List<DrawnControl> Drawn = new List<DrawnControl>();

        /// Destroys every object and starts again at frame 0 in scene 0.
        public static void Reset()
        {
            foreach (GameObject obj in Objects.ToList()) if (obj != null) obj.DestroyTree();
            Objects.Clear();
            Behaviours.Clear();
            Drawn.Clear();
            KeysDown.Clear();
            MouseDown = -1;
            Mouse = new Vector2(0f, 0f);
            Time.frameCount = 0;
            SceneManagement.SceneManager.LoadScene(0);
            GUI.matrix = Matrix4x4.identity;
        }

        public static void PressKey(KeyCode key) => KeysDown.Add(key);

        public static void MoveMouse(float x, float y) => Mouse = new Vector2(x, y);

        public static void PressMouse(int button) => MouseDown = button;

        public static void Step()
        {
            Time.frameCount++;
            Objects.RemoveAll(obj => obj.Destroyed);
            foreach (MonoBehaviour behaviour in Live())
            {
                if (!behaviour.Awoken) Wake(behaviour);
                Call(behaviour, "Update");
            }
            if (MouseDown >= 0) Gui(new Event(EventType.MouseDown, MouseDown));
            Drawn.Clear();
            Gui(new Event(EventType.Repaint, 0));
            KeysDown.Clear();
            MouseDown = -1;
        }

        private static void Gui(Event guiEvent)
        {
            Event.current = guiEvent;
            foreach (MonoBehaviour behaviour in Live()) Call(behaviour, "OnGUI");
            Event.current = null;
        }

        private static List<MonoBehaviour> Live()
        {
            Behaviours.RemoveAll(behaviour => behaviour.Destroyed);
            return Behaviours.Where(behaviour => behaviour.enabled && behaviour.gameObject.activeInHierarchy).ToList();
        }

        internal static void Wake(MonoBehaviour behaviour)
        {
            behaviour.Awoken = true;
            Call(behaviour, "Awake");
        }

        /// Runs a message method of any visibility; an exception is printed as Unity logs it, and
        /// the frame goes on.
        internal static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = null;
            for (Type type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                    BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method == null || behaviour.Destroyed) return;
            try { method.Invoke(behaviour, null); }
            catch (TargetInvocationException exception) { Console.Error.WriteLine(exception.InnerException); }
        }
    }

    /// One control as the frame drew it: kind, text, on/off for toggles, rect in screen pixels.
    public sealed class DrawnControl
    {
        public string Kind;
        public string Text;
        public bool? On;
        public Rect Rect;

        public override string ToString() =>
            string.Format("{0} {1}\"{2}\" at {3:0} {4:0} {5:0}x{6:0}", Kind, On.HasValue ? (On.Value ? "[x] " : "[ ] ") : "",
                (Text ?? "").Replace("\n", "\\n"), Rect.x, Rect.y, Rect.width, Rect.height);
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }

        /// Every frame lasts a twentieth of a second.
        public static float deltaTime => 0.05f;
    }

    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }

    public enum KeyCode { None, Space, F, Q }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeysDown.Contains(key);

        public static bool GetMouseButtonDown(int button) => Engine.MouseDown == button;

        /// Held only in the frame it was pressed: the host clicks, it doesn't drag.
        public static bool GetMouseButton(int button) => Engine.MouseDown == button;

        /// As in Unity, bottom left is 0 0.
        public static Vector3 mousePosition => new Vector3(Engine.Mouse.x, Screen.height - Engine.Mouse.y, 0f);
    }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Min(float a, float b) => Math.Min(a, b);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static Scene _active;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(int sceneBuildIndex) => _active = new Scene { buildIndex = sceneBuildIndex };
    }
}
