// The start: does the host's part, as BepInEx loading the plug-in into the running game would,
// in the stand-in world, and runs one frame per command read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using FocusAnywhere;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// BepInEx creates its manager object and the plug-in when the game starts; the World scene
    /// loads after. The config goes to folder/BepInEx/config, the game's settings into folder.
    public static void Load(string folder)
    {
        Engine.Reset();
        // Set before the plug-in is created, because BaseUnityPlugin's constructor builds its
        // config path from Paths.ConfigPath; set any later, the file would land under a relative
        // BepInEx/config.
        Paths.ConfigPath = Path.Combine(folder, "BepInEx", "config");
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        World.Load(folder);
    }

    /// Runs one command; false for quit.
    public static bool Run(string line, TextWriter output)
    {
        // Splits at the first space: "click 100 200" gives the command "click" and the rest "100
        // 200", and a blank line gives the empty command.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (command)
        {
            case "quit": return false;
            // Key names ignore case ("key f" is F); a name that isn't a KeyCode makes Enum.Parse
            // throw out of Run.
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); break;
            case "jump": Engine.PressKey(KeyCode.Space); break;
            case "umbrella": Engine.PressKey(KeyCode.Q); break;
            case "walk":
                // Names match ignoring case; "out" matches no area, so Walk gets null and the
                // player leaves every area.
                FocusAreaController area = World.Areas.FirstOrDefault(candidate => string.Equals(candidate.name, rest, StringComparison.OrdinalIgnoreCase));
                // Returning here skips the shared step below, so a refused command runs no frame.
                if (area == null && rest != "out") { output.WriteLine("no area " + rest + "; areas: " + string.Join(", ", World.Areas.Select(a => a.name))); return true; }
                World.Movement.Walk(area);
                break;
            case "click":
            case "rightclick":
                if (!Point(rest, output)) return true;
                Engine.PressMouse(command == "click" ? 0 : 1);
                break;
            case "press":
                if (!Press(rest, output)) return true;
                break;
            case "frames":
                // Steps one frame less than asked, because the step after the switch makes the
                // last one: "frames 5" steps 4 times here and then once more. Both 0 and 1 give
                // one frame, and a non-number makes int.Parse throw.
                for (int i = 1; i < int.Parse(rest); i++) Engine.Step();
                break;
            case "screen":
            case "state":
            case "":
                break;
            default:
                output.WriteLine("unknown command: " + line);
                return true;
        }
        // Every command reaching here runs one frame after its input was set above, so the output
        // below shows that frame.
        Engine.Step();
        if (command == "screen") foreach (DrawnControl control in Engine.Drawn) output.WriteLine(control);
        if (command == "state") State(output);
        // InputManager's Update copies Input.GetMouseButtonDown(0) into IsMouseButton0Down, so
        // this line means the click still reached the game in that frame.
        if (command == "click" && MonoSingleton<InputManager>.I.IsMouseButton0Down) output.WriteLine("the game took the click");
        return true;
    }

    /// "X Y" in screen pixels, or the text of a control drawn last frame: its centre.
    private static bool Point(string where, TextWriter output)
    {
        // Parsed with the invariant culture, so "12.5 40" reads the same under any locale;
        // anything else is looked up as a control's text.
        string[] numbers = where.Split(' ');
        float x, y;
        if (numbers.Length == 2 && float.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            Engine.MoveMouse(x, y);
            return true;
        }
        // Drawn holds the last frame's controls; a null text counts as empty, and among controls
        // sharing the text the last one drawn wins.
        DrawnControl control = Engine.Drawn.LastOrDefault(drawn => string.Equals((drawn.Text ?? "").Trim(), where, StringComparison.OrdinalIgnoreCase));
        if (control == null)
        {
            output.WriteLine("nothing drawn with the text " + where);
            return false;
        }
        Engine.MoveMouse(control.Rect.center.x, control.Rect.center.y);
        return true;
    }

    /// The focus menu's button N, as a pointer would: it enters, then clicks.
    private static bool Press(string number, TextWriter output)
    {
        RectTransform parent = MonoSingleton<UIManager>.I.FocusSubItemParent;
        int index;
        // Numbers are 1-based. A button is refused when the number is past the children or the
        // button is not active in the hierarchy. UIManager's Update makes that so for buttons past
        // the menu's list, and for all of them while the menu is closed: with the Library's six
        // activities, "press 7" fails.
        if (!int.TryParse(number, out index) || index < 1 || index > parent.childCount || !parent.GetChild(index - 1).gameObject.activeInHierarchy)
        {
            output.WriteLine("no button " + number + " shows in the focus menu");
            return false;
        }
        GameObject button = parent.GetChild(index - 1).gameObject;
        // PointerEnter callbacks run before onClick, as with a real pointer, so the hover's
        // ButtonHighlight(index) has already run when the click's listeners do.
        foreach (EventTrigger.Entry entry in button.GetComponent<EventTrigger>().triggers.Where(entry => entry.eventID == EventTriggerType.PointerEnter))
            entry.callback.Invoke(new BaseEventData());
        button.GetComponent<Button>().onClick.Invoke();
        return true;
    }

    private static void State(TextWriter output)
    {
        PlayerFocusController focus = World.Focus;
        PlayerMovementController movement = World.Movement;
        FocusAreaController area = focus.CurrentFocusAreaController;
        output.WriteLine("area: " + (area != null ? area.name : "none"));
        output.WriteLine("menu: " + (focus.IsSelectorOpened
            ? "open, " + string.Join(", ", focus.MenuList.Select((type, i) => i == focus.MenuIndex ? "[" + type + "]" : type.ToString()))
            : "closed"));
        output.WriteLine("activity: " + (focus.IsFocus ? focus.FocusType + "/" + World.Player.GetComponent<PlayerAnimationController>().GetState() : "none"));
        output.WriteLine("IsDesk: " + focus.IsDesk + ", WaterProp: " + focus.WaterProp);
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "height: {0:0.00}, vertical speed: {1:0.00} ({2}, {3})",
            movement.transform.position.y, movement.SpeedY, movement.GroundState, movement.MovementState));
        List<string> props = World.AllProps.Where(prop => prop.activeSelf).Select(prop => prop.name).ToList();
        output.WriteLine("props: " + (props.Count > 0 ? string.Join(", ", props) : "none"));
        output.WriteLine("pet: " + (NetworkSingleton<PetManager>.I.OnDesk ? "on the desk" : "beside you"));
        output.WriteLine("painted: " + World.Painter.Strokes);
    }

    public static void Main()
    {
        Load(Directory.GetCurrentDirectory());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // The echo puts each command in the transcript above its output; end of input or quit
            // ends the loop.
            Console.WriteLine("> " + line);
            if (!Run(line, Console.Out)) break;
        }
    }
}
