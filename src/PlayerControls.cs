using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the Player map, as Unity generates them from an input-actions asset:
/// Move (Vector2), Rotate (float) and Elevate (float). The input system delivers to the actions
/// by name, so no bindings are kept here.
/// </summary>
public class PlayerControls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public class PlayerActions
    {
        private InputActionMap map = new InputActionMap("Player");

        public InputAction Move { get; }
        public InputAction Rotate { get; }
        public InputAction Elevate { get; }

        public PlayerActions()
        {
            Move = map.AddAction("Move");
            Rotate = map.AddAction("Rotate");
            Elevate = map.AddAction("Elevate");
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }
}
