// Stand-in for the game's player: focusing (the focus menu, SetFocus, standing up), movement
// with gravity, animation state and outfits. Only what the plug-in and the host's commands use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum FocusType { Reading, Laptop, Writing, Drawing, Tablet, Gaming, Eating, Sleeping, Knitting, Crochet, Painting, Manga, Exercise, Cleaning }

public enum WaterPropType { None, Floater }

public enum MovementState { Idle, Jumping, Falling, Floating, Dead }

public enum GroundState { Grounded, Airborne }

public enum OutfitType { FloatingArms, FloatingBody }

public enum AnimationState { Idle, Sit, Desk, Float }

[Serializable]
public class FocusProps
{
    public FocusType _FocusType;
    public List<GameObject> _GameObjects = new List<GameObject>();
}

public class PlayerFocusController : MonoBehaviour
{
    public bool isOwner = true;
    public PlayerCustomizationController _PlayerCustomizationController;

    private bool _isFocusChange;
    private List<FocusType> _simpledFocusTypes = new List<FocusType>();
    private int _currentFocusMainIndex;
    private PlayerMovementController _playerMovementController;
    private PlayerAnimationController _playerAnimationController;
    private GameObject _desk;
    private List<FocusProps> _props = new List<FocusProps>();
    private DateTime _focusStart;
    private bool _inFocusArea;

    public bool IsFocus { get; private set; }
    public FocusType FocusType { get; private set; }
    public bool IsDesk { get; private set; }
    public bool IsSelectorOpened { get; private set; }
    public WaterPropType WaterProp { get; private set; }

    /// The last focus area entered; leaving it doesn't clear it.
    public FocusAreaController CurrentFocusAreaController { get; private set; }

    public IReadOnlyList<FocusType> MenuList => _simpledFocusTypes;
    public int MenuIndex => _currentFocusMainIndex;

    public void Setup(PlayerMovementController movement, PlayerAnimationController animation, GameObject desk, List<FocusProps> props)
    {
        _playerMovementController = movement;
        _playerAnimationController = animation;
        _desk = desk;
        _props = props;
    }

    public void EnterArea(FocusAreaController area)
    {
        _inFocusArea = area != null;
        if (area != null) CurrentFocusAreaController = area;
    }

    /// The focus key opens the menu only in a focus area and on the ground.
    private void Update()
    {
        if (!isOwner || !Input.GetKeyDown(KeyCode.F)) return;
        if (IsSelectorOpened) IsSelectorOpened = false;
        else if (_inFocusArea && _playerMovementController.GroundState == GroundState.Grounded)
        {
            _isFocusChange = IsFocus;
            OpenSelector();
        }
    }

    private void OpenSelector()
    {
        FocusAreaController area = CurrentFocusAreaController;
        _simpledFocusTypes = area != null ? new List<FocusType>(area.FocusTypes) : new List<FocusType>();
        _currentFocusMainIndex = _isFocusChange ? Math.Max(0, _simpledFocusTypes.IndexOf(FocusType)) : 0;
        IsSelectorOpened = true;
    }

    public void ChooseFocus(int index)
    {
        if (IsSelectorOpened && index >= 0 && index < _simpledFocusTypes.Count) SetFocus(_simpledFocusTypes[index]);
    }

    /// Sits at the area's seat with its desk and water prop; with no area, where the player is.
    public void SetFocus(FocusType type)
    {
        IsSelectorOpened = false;
        if (IsFocus && FocusType == type) return;
        FocusAreaController area = CurrentFocusAreaController;
        if (area != null)
        {
            transform.position = area.transform.position;
            WaterProp = area.WaterProp;
        }
        IsDesk = area != null && area.HasDesk;
        FocusType = type;
        IsFocus = true;
        _isFocusChange = false;
        _focusStart = DateTime.Now;
        ShowProps(type);
        _playerAnimationController.State = WaterProp != WaterPropType.None ? AnimationState.Float
            : IsDesk ? AnimationState.Desk : AnimationState.Sit;
        NetworkSingleton<PetManager>.I.UpdatePetState(false);
    }

    /// The game's stand-up: props, desk and floaties go.
    public void StopFocus()
    {
        IsFocus = false;
        IsDesk = false;
        WaterProp = WaterPropType.None;
        ShowProps(null);
        _playerAnimationController.State = AnimationState.Idle;
        NetworkSingleton<PetManager>.I.UpdatePetState(false);
    }

    private void ShowProps(FocusType? type)
    {
        foreach (FocusProps group in _props)
            foreach (GameObject obj in group._GameObjects) obj.SetActive(group._FocusType == type);
        _desk.SetActive(type.HasValue && IsDesk);
        foreach (SkinnedMeshRenderer renderer in _PlayerCustomizationController.OutfitMeshRenderers.Values)
            renderer.gameObject.SetActive(type.HasValue && WaterProp != WaterPropType.None);
    }
}

public class PlayerMovementController : MonoBehaviour
{
    private const float Gravity = 12f;
    private const float JumpSpeed = 6f;
    private const float UmbrellaSpeed = 1f;

    private PlayerFocusController _focus;

    public MovementState MovementState { get; private set; }
    public GroundState GroundState { get; private set; }
    public float SpeedY { get; set; }

    public void Setup(PlayerFocusController focus) => _focus = focus;

    /// Space jumps and Q opens or closes the umbrella; in a focus nothing moves.
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space)) Jump();
        if (Input.GetKeyDown(KeyCode.Q)) SetUmbrella(MovementState != MovementState.Floating);
        if (_focus.IsFocus || GroundState == GroundState.Grounded) return;
        Fall();
        Vector3 position = transform.position;
        position.y += SpeedY * Time.deltaTime;
        if (position.y <= 0f)
        {
            position.y = 0f;
            SpeedY = 0f;
            GroundState = GroundState.Grounded;
            MovementState = MovementState.Idle;
        }
        else if (SpeedY < 0f && MovementState == MovementState.Jumping) MovementState = MovementState.Falling;
        transform.position = position;
    }

    /// Gravity for one airborne frame; the umbrella caps the fall speed.
    private void Fall()
    {
        SpeedY -= Gravity * Time.deltaTime;
        if (MovementState == MovementState.Floating && SpeedY < -UmbrellaSpeed) SpeedY = -UmbrellaSpeed;
    }

    private void Jump()
    {
        if (_focus.IsFocus) _focus.StopFocus();
        if (GroundState != GroundState.Grounded) return;
        SpeedY = JumpSpeed;
        GroundState = GroundState.Airborne;
        MovementState = MovementState.Jumping;
    }

    public void SetUmbrella(bool open)
    {
        if (GroundState == GroundState.Grounded || _focus.IsFocus) return;
        MovementState = open ? MovementState.Floating : MovementState.Falling;
    }

    /// Walks into the area (null: out of every area), standing up first.
    public void Walk(FocusAreaController area)
    {
        if (_focus.IsFocus) _focus.StopFocus();
        Vector3 position = area != null ? area.transform.position : new Vector3(0f, transform.position.y, 0f);
        transform.position = new Vector3(position.x, transform.position.y, position.z);
        _focus.EnterArea(area);
    }
}

public class PlayerAnimationController : MonoBehaviour
{
    public AnimationState State;

    public AnimationState GetState() => State;
}

public class PlayerCustomizationController : MonoBehaviour
{
    public Dictionary<OutfitType, SkinnedMeshRenderer> OutfitMeshRenderers = new Dictionary<OutfitType, SkinnedMeshRenderer>();
}

public class FocusAreaController : MonoBehaviour
{
    public List<FocusType> FocusTypes = new List<FocusType>();
    public bool HasDesk;
    public WaterPropType WaterProp;
}
