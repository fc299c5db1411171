// Stand-in for the game's managers: singletons, the focus menu's UI, settings data and its
// file, the pet, the task lock, mouse input and the painter.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T I { get; private set; }

    protected virtual void Awake() => I = (T)this;
}

public class NetworkSingleton<T> : MonoBehaviour where T : NetworkSingleton<T>
{
    public static T I { get; private set; }

    protected virtual void Awake() => I = (T)this;
}

public class TextChannelManager : NetworkSingleton<TextChannelManager>
{
    public PlayerFocusController MainFocusController;
    public PlayerAnimationController MainAnimationController;
}

public class PetManager : NetworkSingleton<PetManager>
{
    public bool OnDesk { get; private set; }

    public void UpdatePetState(bool instant)
    {
        PlayerFocusController focus = NetworkSingleton<TextChannelManager>.I.MainFocusController;
        OnDesk = focus.IsFocus && focus.IsDesk;
    }
}

/// The focus menu: one button per activity of the list, laid out once each time it opens.
public class UIManager : MonoSingleton<UIManager>
{
    public RectTransform FocusSubItemParent;
    private bool _shown;

    private void Update()
    {
        PlayerFocusController focus = NetworkSingleton<TextChannelManager>.I.MainFocusController;
        GameObject menu = FocusSubItemParent.gameObject;
        if (focus.IsSelectorOpened && !_shown)
        {
            for (int i = 0; i < FocusSubItemParent.childCount; i++)
            {
                Transform button = FocusSubItemParent.GetChild(i);
                button.gameObject.SetActive(i < focus.MenuList.Count);
                button.GetChild(1).gameObject.SetActive(i == focus.MenuIndex);
            }
        }
        _shown = focus.IsSelectorOpened;
        menu.SetActive(_shown);
    }

    public void ButtonSetFocus(int index) => NetworkSingleton<TextChannelManager>.I.MainFocusController.ChooseFocus(index);

    /// The game's own hover: only this button is highlighted.
    public void ButtonHighlight(int index)
    {
        for (int i = 0; i < FocusSubItemParent.childCount; i++)
            FocusSubItemParent.GetChild(i).GetChild(1).gameObject.SetActive(i == index);
    }
}

public class SettingsData
{
    public bool IsFloaterRotate = true;
    public bool IsAutoRotateOff;
}

public class DataManager : MonoSingleton<DataManager>
{
    public SettingsData SettingsData = new SettingsData();
    public string SettingsPath;

    public void SaveSettings() => File.WriteAllText(SettingsPath,
        "IsFloaterRotate=" + SettingsData.IsFloaterRotate + "\nIsAutoRotateOff=" + SettingsData.IsAutoRotateOff + "\n");
}

public class SettingsController : MonoSingleton<SettingsController>
{
    public SettingsData SettingsData = new SettingsData();
}

public enum LockState { Locked, Unlocked, Submit }

public class TaskManager : MonoSingleton<TaskManager>
{
    public LockState LockState = LockState.Unlocked;
}

public class InputManager : MonoSingleton<InputManager>
{
    public bool IsMouseButton0Down { get; private set; }

    private void Update() => IsMouseButton0Down = Input.GetMouseButtonDown(0);
}

/// Paints on the easel's canvas where it is clicked, while the player paints.
public class QuadPainterGPU : MonoBehaviour
{
    public PlayerFocusController Focus;
    private Vector2 previousUV = new Vector2(-1f, 0f);

    public bool IsActive => Focus.IsFocus && Focus.FocusType == FocusType.Painting;

    public int Strokes { get; private set; }

    private void Update()
    {
        if (!IsActive || !Input.GetMouseButton(0)) return;
        Vector3 mouse = Input.mousePosition;
        previousUV = new Vector2(mouse.x / Screen.width, mouse.y / Screen.height);
        Strokes++;
    }
}
