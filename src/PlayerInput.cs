using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as Unity's Input System generates them from the input actions asset.
/// </summary>
public class PlayerInput
{
    public readonly MenuControllsActions MenuControlls = new MenuControllsActions();
    public readonly PlayerInputControllsActions PlayerInputControlls = new PlayerInputControllsActions();

    private InputAction[] Actions => new[]
    {
        MenuControlls.Pause, MenuControlls.MouseClick, MenuControlls.RightMouseClick,
        PlayerInputControlls.MovementDirection, PlayerInputControlls.LookAround, PlayerInputControlls.Jump,
        PlayerInputControlls.PickUp, PlayerInputControlls.Throw
    };

    public void Enable()
    {
        foreach (var action in Actions) action.Enable();
    }

    public void Disable()
    {
        foreach (var action in Actions) action.Disable();
    }

    /// <summary>
    /// Menu map: pause and the mouse buttons.
    /// </summary>
    public class MenuControllsActions
    {
        public readonly InputAction Pause = new InputAction("<Keyboard>/escape");
        public readonly InputAction MouseClick = new InputAction("<Mouse>/leftButton");
        public readonly InputAction RightMouseClick = new InputAction("<Mouse>/rightButton");
    }

    /// <summary>
    /// Player map: walking and looking (Vector2), jump, pick up and throw.
    /// </summary>
    public class PlayerInputControllsActions
    {
        public readonly InputAction MovementDirection = new InputAction("<Gamepad>/leftStick");
        public readonly InputAction LookAround = new InputAction("<Mouse>/delta");
        public readonly InputAction Jump = new InputAction("<Keyboard>/space");
        public readonly InputAction PickUp = new InputAction("<Keyboard>/e");
        public readonly InputAction Throw = new InputAction("<Mouse>/leftButton");
    }
}
