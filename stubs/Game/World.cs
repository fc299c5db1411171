// Stand-in for the game's World scene (build index 2): the player with props hung under the
// named bones, the desk, floaties, focus areas, the focus menu's 11 buttons and the managers.
// The game itself can't be had here; World.Load builds what the scene file would.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class World
{
    public const int Scene = 2;

    // Each activity's props: name and the bone it hangs under ("" is set down under the player).
    private static readonly Dictionary<FocusType, string[]> Props = new Dictionary<FocusType, string[]>
    {
        { FocusType.Reading, new[] { "MD_Book", "mixamorig:LeftHand" } },
        { FocusType.Laptop, new[] { "MD_Laptop", "", "MD_Headphone", "mixamorig:Head" } },
        { FocusType.Writing, new[] { "MD_Notebook", "mixamorig:LeftHand", "MD_Pencil", "mixamorig:RightHand" } },
        { FocusType.Drawing, new[] { "MD_DrawingMiniCanvas", "mixamorig:LeftHand", "MD_Drawing0Pencil", "mixamorig:RightHand" } },
        { FocusType.Tablet, new[] { "MD_Tablet", "mixamorig:LeftHand", "MD_TabletPen", "mixamorig:RightHand" } },
        { FocusType.Gaming, new[] { "MD_Console", "AvatarArmature" } },
        { FocusType.Eating, new[] { "MD_RamenBowl", "mixamorig:LeftHand", "MD_Chopstick", "mixamorig:RightHand" } },
        { FocusType.Sleeping, new[] { "fx_Sleep", "mixamorig:Head" } },
        { FocusType.Knitting, new[] { "MD_Knit_L", "mixamorig:LeftHand", "MD_Knit_R", "mixamorig:RightHand" } },
        { FocusType.Crochet, new[] { "MD_Crochet_L", "mixamorig:LeftHand", "MD_CrochetNeedle_R", "mixamorig:RightHand" } },
        { FocusType.Painting, new[] { "MD_Easle", "", "MD_PaintBrush", "mixamorig:RightHand" } },
        { FocusType.Manga, new[] { "MD_Manga", "mixamorig:LeftHand" } },
        { FocusType.Exercise, new[] { "MD_Dumbbell_L", "mixamorig:LeftHand", "MD_Dumbbell_R", "mixamorig:RightHand" } },
        { FocusType.Cleaning, new[] { "MD_Sweep", "mixamorig:RightHand" } },
    };

    public static GameObject Player { get; private set; }
    public static PlayerFocusController Focus { get; private set; }
    public static PlayerMovementController Movement { get; private set; }
    public static List<FocusAreaController> Areas { get; private set; }
    public static List<GameObject> AllProps { get; private set; }
    public static QuadPainterGPU Painter { get; private set; }

    /// Loads the scene; the game's settings file goes into folder.
    public static void Load(string folder)
    {
        SceneManager.LoadScene(Scene);
        Player = new GameObject("Player");
        Transform armature = Child(Player.transform, "AvatarArmature");
        Dictionary<string, Transform> bones = new Dictionary<string, Transform> { { "", Player.transform }, { "AvatarArmature", armature } };
        foreach (string bone in new[] { "mixamorig:LeftHand", "mixamorig:RightHand", "mixamorig:Head" }) bones[bone] = Child(armature, bone);

        AllProps = new List<GameObject>();
        List<FocusProps> props = new List<FocusProps>();
        foreach (KeyValuePair<FocusType, string[]> activity in Props)
        {
            FocusProps group = new FocusProps { _FocusType = activity.Key };
            for (int i = 0; i < activity.Value.Length; i += 2)
                group._GameObjects.Add(Prop(bones[activity.Value[i + 1]], activity.Value[i]));
            if (activity.Key == FocusType.Sleeping) group._GameObjects[0].AddComponent<ParticleSystem>();
            props.Add(group);
        }
        GameObject desk = Prop(Player.transform, "Desk");

        PlayerCustomizationController customization = Player.AddComponent<PlayerCustomizationController>();
        foreach (OutfitType outfit in new[] { OutfitType.FloatingArms, OutfitType.FloatingBody })
            customization.OutfitMeshRenderers[outfit] = Prop(armature, outfit.ToString()).AddComponent<SkinnedMeshRenderer>();
        Focus = Player.AddComponent<PlayerFocusController>();
        Focus._PlayerCustomizationController = customization;
        Movement = Player.AddComponent<PlayerMovementController>();
        PlayerAnimationController animation = Player.AddComponent<PlayerAnimationController>();
        Movement.Setup(Focus);
        Focus.Setup(Movement, animation, desk, props);

        Areas = new List<FocusAreaController>
        {
            Area("Library", new Vector3(10f, 0f, 5f), true, WaterPropType.None,
                FocusType.Reading, FocusType.Writing, FocusType.Laptop, FocusType.Drawing, FocusType.Tablet, FocusType.Gaming),
            Area("Lake", new Vector3(-20f, 0f, 8f), false, WaterPropType.Floater,
                FocusType.Reading, FocusType.Manga, FocusType.Laptop, FocusType.Sleeping, FocusType.Eating),
            Area("Park", new Vector3(0f, 0f, -15f), false, WaterPropType.None,
                FocusType.Exercise, FocusType.Knitting, FocusType.Crochet, FocusType.Painting, FocusType.Cleaning, FocusType.Eating),
        };

        GameObject managers = new GameObject("Managers");
        TextChannelManager channels = managers.AddComponent<TextChannelManager>();
        channels.MainFocusController = Focus;
        channels.MainAnimationController = animation;
        managers.AddComponent<PetManager>();
        managers.AddComponent<TaskManager>();
        managers.AddComponent<InputManager>();
        managers.AddComponent<SettingsController>();
        managers.AddComponent<DataManager>().SettingsPath = Path.Combine(folder, "Settings.txt");
        UIManager ui = managers.AddComponent<UIManager>();
        ui.FocusSubItemParent = (RectTransform)new GameObject("FocusSubItemParent", typeof(RectTransform)).transform;
        for (int i = 0; i < 11; i++) MenuButton(ui, i);
        ui.FocusSubItemParent.gameObject.SetActive(false);
        Painter = managers.AddComponent<QuadPainterGPU>();
        Painter.Focus = Focus;
    }

    private static Transform Child(Transform parent, string name)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent);
        return child;
    }

    private static GameObject Prop(Transform parent, string name)
    {
        GameObject prop = Child(parent, name).gameObject;
        prop.SetActive(false);
        AllProps.Add(prop);
        return prop;
    }

    private static FocusAreaController Area(string name, Vector3 seat, bool desk, WaterPropType water, params FocusType[] types)
    {
        FocusAreaController area = new GameObject(name).AddComponent<FocusAreaController>();
        area.transform.position = seat;
        area.HasDesk = desk;
        area.WaterProp = water;
        area.FocusTypes.AddRange(types);
        return area;
    }

    /// A button with a label and a highlight, clicking through a saved call.
    private static void MenuButton(UIManager ui, int index)
    {
        GameObject button = new GameObject("FocusSubItem" + index, typeof(RectTransform), typeof(Button), typeof(EventTrigger));
        button.transform.SetParent(ui.FocusSubItemParent);
        Child(button.transform, "Label");
        Child(button.transform, "Highlight").gameObject.SetActive(false);
        button.GetComponent<Button>().onClick.AddPersistentCall(ui, nameof(UIManager.ButtonSetFocus), index);
        EventTrigger.Entry hover = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        hover.callback.AddPersistentCall(ui, nameof(UIManager.ButtonHighlight), index);
        button.GetComponent<EventTrigger>().triggers.Add(hover);
    }
}
