/*
 * Draws an IMGUI panel with group rows, presets, the current activity's own and added objects, a
 * picker of items from other activities and up to two game-side toggles. It only appears while the
 * World scene's TaskManager is Unlocked or in Submit. Drawing and changing state are kept apart:
 * OnGUI queues each click as an action, and the next Update runs the queue, so the Choices,
 * NoObjects and Game state read during a GUI pass stay fixed for that pass. Each draw records the
 * panel's screen rectangle and frame number. Update uses them to set IsMouseOver and drive the
 * ClickBlocker, and two Harmony patches read IsMouseOver to stop left clicks and surface painting
 * passing through the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HarmonyLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using PeldaDex.Shared;

namespace FocusAnywhere
{
    // The per-object switchboard: one tick box per prop, plus the activity's own extra items.
    internal sealed class ObjectsWindow : MonoBehaviour
    {
        /// <summary>
        /// Key under which PanelStack.Place positions this panel.
        /// </summary>
        private const string PanelId = "FocusAnywhere";

        /// <summary>
        /// Panel width in the units PanelStack.Place takes; the content inside is this minus Pad on
        /// each side, 320.
        /// </summary>
        private const float Width = 340f;
        private const float Pad = 10f;
        private const float HeaderHeight = 24f;
        /// <summary>
        /// Rows are stepped by HeaderHeight (24), which equals RowHeight plus Gap, so Rows()
        /// matches how far DrawWindow moves down per row.
        /// </summary>
        private const float RowHeight = 22f;
        private const float ButtonHeight = 26f;
        private const float SectionHeight = 20f;
        private const float Gap = 2f;
        private const float SectionGap = 8f;
        private const float ButtonGap = 6f;
        /// <summary>
        /// Toggles are centred in their row: (22 - 18) / 2 puts each one 2 below the row's top.
        /// </summary>
        private const float ToggleHeight = 18f;
        private const float ResetWidth = 46f;
        private const float AddButtonWidth = 104f;
        private const float AddedTagWidth = 60f;
        private const float PickRowHeight = 20f;
        /// <summary>
        /// Past this height the picker stops growing and scrolls instead.
        /// </summary>
        private const float MaxPickerHeight = 250f;
        private const float ScrollbarWidth = 16f;
        private const float ColumnGap = 6f;

        // Unity's buildIndex of the World scene.
        private const int WorldScene = 2;

        /// <summary>
        /// The live window; Toggle reaches it statically, and OnDestroy clears it only while it
        /// still points at this object.
        /// </summary>
        private static ObjectsWindow _instance;

        // Clicks made earlier this frame, handled in Update rather than while the frame is being drawn.
        private readonly List<Action> _clicks = new List<Action>();

        // Whether the pointer is over the window, so the game's input can ignore it.
        internal static bool IsMouseOver { get; private set; }


        /// <summary>
        /// The user's open/closed choice; _canShow adds whether scene and task allow it, and both
        /// must hold for OnGUI to draw.
        /// </summary>
        private bool _open;
        private bool _canShow;
        /// <summary>
        /// Masked by canAdd when drawn, and reset by Update whenever nothing is being focused.
        /// </summary>
        private bool _picking;
        private Vector2 _pickScroll;
        /// <summary>
        /// Starts far in the past so the window doesn't count as shown until its first real draw.
        /// </summary>
        private int _drawnFrame = -100;
        /// <summary>
        /// The last drawn panel in screen pixels, kept for hit tests made outside the GUI pass.
        /// </summary>
        private Rect _screenRect;

        /// <summary>
        /// Created in Awake, destroyed in OnDestroy and told each Update whether the window is
        /// shown and where.
        /// </summary>
        private ClickBlocker _blocker;

        // Raw pixel sizes (see MakeStyles).
        private GUIStyle _boxStyle;
        private GUIStyle _titleStyle;
        private GUIStyle _keyStyle;
        private GUIStyle _noteStyle;
        private GUIStyle _offStyle;
        private GUIStyle _sectionStyle;
        private GUIStyle _dimStyle;
        private GUIStyle _dimRightStyle;
        private GUIStyle _tagStyle;
        private GUIStyle _toggleStyle;
        private GUIStyle _pickStyle;
        private GUIStyle _buttonStyle;
        private GUIStyle _pickedStyle;
        private GUIStyle _resetStyle;

        /// <summary>
        /// Shorthand for the plugin's settings; only Enabled is read here.
        /// </summary>
        private static Settings S => Plugin.Settings;


        /// <summary>Show the window if it's hidden, hide it if it's showing.</summary>
        public static void Toggle()
        {
            // Does nothing before Awake has run or after the window is destroyed.
            if (_instance != null) _instance._open = !_instance._open;
        }


        private void Awake()
        {
            _instance = this;
            _blocker = new ClickBlocker("PeldaDex FocusAnywhere ClickBlocker");
        }


        private void OnDestroy()
        {
            // Another window may have taken _instance since; only clear the shared state if this
            // one still owns it.
            if (_instance == this)
            {
                _instance = null;
                IsMouseOver = false;
            }
            _blocker?.Destroy();
        }


        private void Update()
        {
            // Runs the clicks queued by the last GUI pass. An exception ends that batch early, and
            // finally empties the list either way, so no action runs twice.
            try { foreach (Action click in _clicks) click(); }
            catch (Exception e) { Plugin.Log.LogError(e); }
            finally { _clicks.Clear(); }

            // Leaving focus closes the picker, so it starts closed on the next activity.
            if (!NoObjects.Focusing) _picking = false;

            // Only inside a task, and none of its list screens.
            _canShow = false;
            // The scene is checked before TaskManager is touched; outside the World scene the
            // window never shows.
            if (_open && SceneManager.GetActiveScene().buildIndex == WorldScene)
            {
                TaskManager manager = MonoSingleton<TaskManager>.I;
                // A missing TaskManager counts as not showable.
                _canShow = manager != null
                    && (manager.LockState == LockState.Unlocked || manager.LockState == LockState.Submit);
            }

            // Counted as visible only if OnGUI placed it within the last two frames, so when
            // PanelStack hides it or drawing stops, IsMouseOver and the blocker turn off too.
            bool shown = _canShow && Time.frameCount - _drawnFrame <= 2;
            IsMouseOver = shown && ClickBlocker.MouseIn(_screenRect);
            _blocker?.Update(shown, _screenRect);
        }


        private void OnGUI()
        {
            // PanelStack.Hidden hides the panel without changing _open.
            if (!_canShow || PanelStack.Hidden) return;
            // Built lazily here because Unity only allows GUI.skin to be read inside OnGUI.
            if (_boxStyle == null) MakeStyles();

            // Begin hands back the previous GUI matrix; the finally returns it to End even if
            // drawing throws.
            Matrix4x4 saved = PanelStack.Begin(out float scale);
            // ExitGUIException is let through since Unity uses it to abort a GUI pass; other
            // errors are logged so one bad frame doesn't stop later ones.
            try { DrawWindow(); }
            catch (Exception e) when (!(e is ExitGUIException)) { Plugin.Log.LogError(e); }
            finally { PanelStack.End(saved); }
        }


        private void DrawWindow()
        {
            // Only placed, in-hand and headphone props get per-object rows; the other groups are
            // controlled by their group row alone.
            List<NoObjects.Item> captured = NoObjects.Current.Where(item => !item.Added
                && (item.Part == Part.Placed || item.Part == Part.Hands || item.Part == Part.Headphones)).ToList();
            List<NoObjects.Item> added = NoObjects.Current.Where(item => item.Added).ToList();
            // At least one row is reserved so the "nothing" message fits when both lists are
            // empty.
            int objects = Mathf.Max(1, captured.Count + added.Count);
            string activity = NoObjects.Activity;

            // Adding needs an active focus, a known activity and at least one addable item.
            bool canAdd = NoObjects.Focusing && activity != null && NoObjects.Addable.Count > 0;

            // The picker is only "open" while we're focusing something to add to.
            bool picking = _picking && canAdd;
            // Built once per draw and used for both height and drawing, so the two agree.
            List<KeyValuePair<Spot, List<NoObjects.Item>>> pickGroups = picking ? PickGroups() : null;
            float pickHeight = picking ? PickContentHeight(pickGroups) : 0f;
            float pickViewHeight = Mathf.Min(pickHeight, MaxPickerHeight);

            bool? floatieSpin = Game.FloatieSpin;
            bool? cameraTurning = Game.CameraTurning;
            // A null from Game means that setting isn't available, so it gets no row; with both
            // null the whole section is left out.
            int gameToggles = (floatieSpin.HasValue ? 1 : 0) + (cameraTurning.HasValue ? 1 : 0);

            // PanelStack.Place needs the size before anything is drawn, so each term mirrors an
            // advance of y below. The six Parts rows move y by 6 * 24 = 144, which is Rows(6) =
            // 142 plus the last row's 2-pixel gap, and the 6 after the loop makes up the 8.
            float height = Pad + ButtonHeight + HeaderHeight + ButtonHeight + SectionGap
                + Rows(Parts.All.Length) + 8f + SectionHeight + Rows(objects)
                + (canAdd ? ButtonHeight + 6f : 0f)
                + (picking ? 2f + pickViewHeight : 0f)
                + (gameToggles > 0 ? SectionGap + SectionHeight + Rows(gameToggles) : 0f)
                + Pad;

            Rect drawn = PanelStack.Place(PanelId, 90, new Vector2(Width, height));
            // Scaled by Screen.height / 1080 for Update's hit test: on a 1440-high screen the
            // factor is about 1.33, so a 340-wide panel covers about 453 pixels.
            float fitted = Screen.height / 1080f;
            _screenRect = new Rect(drawn.x * fitted, drawn.y * fitted, drawn.width * fitted, drawn.height * fitted);
            // Stamped so Update knows the window really was drawn this frame.
            _drawnFrame = Time.frameCount;
            GUI.Box(drawn, GUIContent.none, _boxStyle);

            float left = drawn.x + Pad;
            float width = drawn.width - Pad * 2;
            float y = drawn.y + Pad;

            // Title and hint share one rect: the title is left-aligned and _keyStyle
            // right-aligned, so both fit on one line.
            GUI.Label(new Rect(left, y, width, HeaderHeight), "<b>FOCUS OBJECTS</b>", _titleStyle);
            GUI.Label(new Rect(left, y, width, HeaderHeight), "Right-click the icon to close", _keyStyle);
            y += ButtonHeight;

            // The note changes when Enabled is off.
            if (S.Enabled.Value)
                GUI.Label(new Rect(left, y, width, RowHeight), "Ticked = shown. Everyone sees your changes.", _noteStyle);
            else
                GUI.Label(new Rect(left, y, width, RowHeight), "Focus Anywhere is off, so the game's own objects show.", _offStyle);
            y += HeaderHeight;

            DrawPresets(new Rect(left, y, width, ButtonHeight));
            y += ButtonHeight + SectionGap;

            foreach (Part part in Parts.All)
            {
                // part is the foreach variable, so each queued lambda keeps its own group.
                ToggleRow(new Rect(left, y, width, RowHeight), Choices.GroupShown(part), Parts.Name(part), Parts.Help(part),
                    (now) => Choices.SetGroup(part, now));
                y += HeaderHeight;
            }
            y += 6f;

            GUI.Label(new Rect(left, y, width, SectionHeight), "RIGHT NOW", _sectionStyle);
            y += SectionHeight;

            // With nothing listed, the message depends on whether an activity is being focused.
            if (captured.Count + added.Count == 0)
            {
                string nothing = NoObjects.Focusing ? "This activity has no objects of its own." : "Start an activity to list its objects here.";
                GUI.Label(new Rect(left, y, width, RowHeight), nothing, _dimStyle);
                y += HeaderHeight;
            }

            foreach (NoObjects.Item item in captured)
            {
                ObjectRow(new Rect(left, y, width, RowHeight), item);
                y += HeaderHeight;
            }

            foreach (NoObjects.Item item in added)
            {
                AddedRow(new Rect(left, y, width, RowHeight), item, activity);
                y += HeaderHeight;
            }

            if (canAdd)
            {
                y += 4f;
                if (GUI.Button(new Rect(left, y, AddButtonWidth, ButtonHeight), picking ? "Done" : "Add item...", _buttonStyle))
                {
                    // Flips from the value used for this draw, and resets the scroll so the picker
                    // reopens at its top.
                    _clicks.Add(() => { _picking = !picking; _pickScroll = Vector2.zero; });
                }
                string note = picking ? "Ticked = added to this activity" : "from other activities";
                GUI.Label(new Rect(left + AddButtonWidth + 8f, y, width - AddButtonWidth - 8f, ButtonHeight), note, _dimStyle);
                y += ButtonHeight + Gap;
            }

            if (picking)
            {
                DrawPicker(new Rect(left, y, width, pickViewHeight), pickGroups, pickHeight, activity);
                y += pickViewHeight + 2f;
            }

            if (gameToggles > 0)
            {
                y += 6f;
                GUI.Label(new Rect(left, y, width, SectionHeight), "ONLY ON YOUR SCREEN (GAME SETTINGS)", _sectionStyle);
                y += SectionHeight;
                if (floatieSpin.HasValue)
                {
                    ToggleRow(new Rect(left, y, width, RowHeight), floatieSpin.Value, "Floatie spin", "everyone's floaties", Game.SetFloatieSpin);
                    y += HeaderHeight;
                }
                // Last row drawn, so y isn't moved on.
                if (cameraTurning.HasValue)
                    ToggleRow(new Rect(left, y, width, RowHeight), cameraTurning.Value, "Camera turning", "while you focus", Game.SetCameraTurning);
            }
        }


        /// <summary>
        /// Height of count rows with a Gap between neighbours: Rows(3) = 3 * 22 + 2 * 2 = 70, and
        /// Rows(0) = 0.
        /// </summary>
        private static float Rows(int count) => count * RowHeight + Mathf.Max(0, count - 1) * Gap;


        // Three preset buttons side by side.
        private void DrawPresets(Rect r)
        {
            // When Current returns null, no button gets the selected look.
            Choices.Preset? current = Choices.Current();
            // Three equal widths around two gaps: (320 - 12) / 3, about 102.7 each.
            float each = (r.width - ButtonGap * 2f) / 3f;
            PresetButton(new Rect(r.x, r.y, each, r.height), "Show all", Choices.Preset.All, current);
            PresetButton(new Rect(r.x + each + ButtonGap, r.y, each, r.height), "Hands only", Choices.Preset.HandsOnly, current);
            PresetButton(new Rect(r.x + each * 2f + ButtonGap * 2f, r.y, each, r.height), "Hide all", Choices.Preset.None, current);
        }


        private void PresetButton(Rect r, string text, Choices.Preset preset, Choices.Preset? current)
        {
            GUIStyle style = current == preset ? _pickedStyle : _buttonStyle;
            if (GUI.Button(r, text, style)) _clicks.Add(() => Choices.Apply(preset));
        }


        // Returns the control's width, so a label can follow it.
        private float ToggleRow(Rect r, bool on, string text, string help, Action<bool> set)
        {
            // The leading space keeps the label off the tick box. The control is only as wide as
            // its text, capped at the row, so a help label can start 8 pixels after it.
            string row = " " + text;
            float width = Mathf.Min(_toggleStyle.CalcSize(new GUIContent(row)).x, r.width);
            bool now = GUI.Toggle(new Rect(r.x, r.y + (r.height - ToggleHeight) / 2f, width, ToggleHeight), on, row, _toggleStyle);
            // Only a real change is queued, and the new state is passed to set on the next Update.
            if (now != on) _clicks.Add(() => set(now));
            // ObjectRow and AddedRow pass null, so their rows have no help label.
            if (!string.IsNullOrEmpty(help))
                GUI.Label(new Rect(r.x + width + 8f, r.y, Mathf.Max(0f, r.width - width - 8f), r.height), help, _dimStyle);
            return width;
        }


        private void ObjectRow(Rect r, NoObjects.Item item)
        {
            Part part = item.Part;
            string name = item.Name;
            // A value here means the object is forced shown or hidden whatever its group says.
            bool? exception = Choices.Exception(part, name);

            // The toggle stops ResetWidth + 100 short of the row's end, leaving room for the
            // right-aligned tag or part word and the reset button.
            ToggleRow(new Rect(r.x, r.y, r.width - ResetWidth - 100f, r.height), Choices.Shown(part, name), item.Label, null,
                (now) => Choices.SetObject(part, name, now));

            if (exception.HasValue)
            {
                // Clears the object's exception by name alone.
                if (GUI.Button(new Rect(r.xMax - ResetWidth, r.y + 2f, ResetWidth, r.height - 4f), "reset", _resetStyle))
                    _clicks.Add(() => Choices.ClearException(name));
                // The tag ends 6 pixels left of the reset button.
                GUI.Label(new Rect(r.x, r.y, r.width - ResetWidth - 6f, r.height), exception.Value ? "always shown" : "always hidden", _tagStyle);
            }
            else
            {
                // Without an exception the row ends with the group's short word, such as "in
                // hand".
                GUI.Label(new Rect(r.x, r.y, r.width, r.height), Parts.Short(part), _dimRightStyle);
            }
        }


        private void AddedRow(Rect r, NoObjects.Item item, string activity)
        {
            string name = item.Name;
            // Added rows are always ticked; unticking queues SetAdded with false for this
            // activity.
            ToggleRow(new Rect(r.x, r.y, r.width - AddedTagWidth, r.height), true, item.Label, null,
                (now) => Choices.SetAdded(activity, name, now));
            GUI.Label(new Rect(r.x, r.y, r.width, r.height), "added", _tagStyle);
        }


        // ---- Picker (rows grouped by where you hold or set them down) ----

        private static List<KeyValuePair<Spot, List<NoObjects.Item>>> PickGroups()
        {
            // One group per Parts.Spots entry, in that order, each holding the addable items at
            // that spot; empty spots are skipped, so they get no heading.
            List<KeyValuePair<Spot, List<NoObjects.Item>>> groups = new List<KeyValuePair<Spot, List<NoObjects.Item>>>();
            foreach (Spot spot in Parts.Spots)
            {
                List<NoObjects.Item> items = NoObjects.Addable.Where(item => item.Spot == spot).ToList();
                if (items.Count > 0) groups.Add(new KeyValuePair<Spot, List<NoObjects.Item>>(spot, items));
            }
            return groups;
        }


        private static float PickRows(int count) => count * PickRowHeight + Mathf.Max(0, count - 1) * Gap;


        /// <summary>
        /// Example: groups of 3 and 1 items need 20 + 42 + 8 and 20 + 20 + 8, 118 in all, less the
        /// trailing 8, giving 110.
        /// </summary>
        private static float PickContentHeight(List<KeyValuePair<Spot, List<NoObjects.Item>>> groups)
        {
            float height = 0f;
            // (count + 1) / 2 rounds up, so 3 items take 2 rows.
            foreach (KeyValuePair<Spot, List<NoObjects.Item>> group in groups)
                height += SectionHeight + PickRows((group.Value.Count + PickColumns - 1) / PickColumns) + SectionGap;
            // The last group needs no gap after it; Max keeps the result 0 when there are no
            // groups.
            return Mathf.Max(0f, height - SectionGap);
        }


        // The picker lays its rows out in two columns.
        private const int PickColumns = 2;


        private void DrawPicker(Rect r, List<KeyValuePair<Spot, List<NoObjects.Item>>> groups, float contentHeight, string activity)
        {
            // A scrollbar is only needed when the content is taller than the capped view, and only
            // then is its width taken from the content.
            bool scroll = contentHeight > r.height;
            Rect view = new Rect(0f, 0f, r.width - (scroll ? ScrollbarWidth : 0f), contentHeight);
            _pickScroll = GUI.BeginScrollView(r, _pickScroll, view);
            try
            {
                // Without a scrollbar each column is (320 - 6) / 2 = 157 wide.
                float column = (view.width - ColumnGap) / PickColumns;
                float y = 0f;
                foreach (KeyValuePair<Spot, List<NoObjects.Item>> group in groups)
                {
                    GUI.Label(new Rect(0f, y, view.width, SectionHeight), Parts.SpotName(group.Key), _sectionStyle);
                    y += SectionHeight;

                    // "LEFT HAND"/"RIGHT HAND" already say which hand, so their rows don't repeat it.
                    bool abbreviate = group.Key == Spot.LeftHand || group.Key == Spot.RightHand;
                    for (int i = 0; i < group.Value.Count; i++)
                    {
                        NoObjects.Item item = group.Value[i];
                        // Items fill left then right: item 3 lands in column 1, row 1, 22 below
                        // the group's first row.
                        int columnNumber = i % PickColumns, rowNumber = i / PickColumns;
                        Rect row = new Rect(columnNumber * (column + ColumnGap), y + rowNumber * Gap + rowNumber * PickRowHeight, column, PickRowHeight);
                        string label = " " + (abbreviate ? Parts.ShortLabel(item.Label) : item.Label);
                        // The tick state is read from Choices on every draw, so a queued change
                        // shows on the next pass.
                        bool on = Choices.IsAdded(activity, item.Name);
                        bool now = GUI.Toggle(row, on, label, _pickStyle);
                        // item and now are fresh for each iteration, so each queued lambda keeps
                        // its own values.
                        if (now != on) _clicks.Add(() => Choices.SetAdded(activity, item.Name, now));
                    }
                    // Same step as in PickContentHeight, so drawing and the reserved height match.
                    y += PickRows((group.Value.Count + PickColumns - 1) / PickColumns) + SectionGap;
                }
            }
            finally
            {
                // In finally so the scroll view is always closed, even if a row throws.
                GUI.EndScrollView();
            }
        }


        // ---- Styles ----
        // All sizes are raw pixels.

        private void MakeStyles()
        {
            _boxStyle = PanelStack.MakeStyle(TextAnchor.UpperLeft);
            // Rich text is on only for the title, so its bold tag renders.
            _titleStyle = Label(15, Color.white, TextAnchor.MiddleLeft); _titleStyle.richText = true;
            _keyStyle = Label(13, new Color(1f, 1f, 1f, 0.65f), TextAnchor.MiddleRight);
            _noteStyle = Label(14, new Color(1f, 1f, 1f, 0.65f), TextAnchor.MiddleLeft);
            _offStyle = Label(14, new Color32(255, 217, 102, 255), TextAnchor.MiddleLeft);
            _sectionStyle = Label(12, new Color(1f, 1f, 1f, 0.5f), TextAnchor.LowerLeft);
            _dimStyle = Label(13, new Color(1f, 1f, 1f, 0.5f), TextAnchor.MiddleLeft);
            _dimRightStyle = Label(13, new Color(1f, 1f, 1f, 0.5f), TextAnchor.MiddleRight);
            _tagStyle = Label(13, new Color32(255, 217, 102, 255), TextAnchor.MiddleRight);

            // Toggle text doesn't wrap and is clipped to the width ToggleRow computes.
            _toggleStyle = new GUIStyle(GUI.skin.toggle) { fontSize = 14, wordWrap = false, clipping = TextClipping.Clip };
            _pickStyle = new GUIStyle(_toggleStyle) { fontSize = 13 };
            _buttonStyle = new GUIStyle(GUI.skin.button) { fontSize = 14 };
            // The skin's "on" look marks the selected preset.
            _pickedStyle = new GUIStyle(_buttonStyle) { normal = GUI.skin.button.onNormal, hover = GUI.skin.button.onHover, active = GUI.skin.button.onActive };
            // Smaller text and padding so "reset" fits its 46-pixel button.
            _resetStyle = new GUIStyle(GUI.skin.button) { fontSize = 12, padding = new RectOffset(2, 2, 1, 1) };
        }


        /// <summary>
        /// Label styles differ only in size, colour and alignment. Rich text is off so names print
        /// as written, and zero padding and margin make the rect the text area itself.
        /// </summary>
        private static GUIStyle Label(int size, Color color, TextAnchor alignment) => new GUIStyle(GUI.skin.label)
        {
            fontSize = size,
            alignment = alignment,
            richText = false,
            wordWrap = false,
            clipping = TextClipping.Clip,
            padding = new RectOffset(0, 0, 0, 0),
            margin = new RectOffset(0, 0, 0, 0),
            normal = { textColor = color },
        };
    }


    // A click landing anywhere on the window would otherwise reach the game world behind it.

    [HarmonyPatch(typeof(InputManager), "Update")]
    internal static class WindowInputPatch
    {
        /// <summary>
        /// Built once: an open-instance delegate to the IsMouseButton0Down setter, reached through
        /// AccessTools, so the postfix can call it on any InputManager.
        /// </summary>
        private static readonly Action<InputManager, bool> SetMouse0Down =
            (Action<InputManager, bool>)Delegate.CreateDelegate(typeof(Action<InputManager, bool>),
                AccessTools.PropertySetter(typeof(InputManager), "IsMouseButton0Down"));

        private static void Postfix(InputManager __instance)
        {
            // Runs after InputManager.Update; while the pointer is over the window, code reading
            // IsMouseButton0Down afterwards sees the button as up.
            if (ObjectsWindow.IsMouseOver) SetMouse0Down(__instance, false);
        }
    }


    // A place on the window isn't an editable spot on a surface in the world.
    [HarmonyPatch(typeof(QuadPainterGPU), "Update")]
    internal static class WindowPaintPatch
    {
        /// <summary>
        /// Reference to the painter's previousUV field.
        /// </summary>
        private static readonly AccessTools.FieldRef<QuadPainterGPU, Vector2> PreviousUV =
            AccessTools.FieldRefAccess<QuadPainterGPU, Vector2>("previousUV");

        private static bool Prefix(QuadPainterGPU __instance)
        {
            // Inactive painters, and any frame with the pointer off the window, run the original
            // Update unchanged.
            if (!__instance.IsActive || !ObjectsWindow.IsMouseOver) return true;
            // Otherwise previousUV.x is set to -1 and the original Update is skipped for this
            // frame.
            PreviousUV(__instance).x = -1f;
            return false;
        }
    }
}
