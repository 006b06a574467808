// The class that Unity's Input System generates from the project's input actions asset, with the
// "Player" map's actions that the scripts use. Each instance has its own actions, as generated code has.
using UnityEngine.InputSystem;

public class InputSystem_Actions
{
    public readonly PlayerActions Player = new PlayerActions();

    public class PlayerActions
    {
        public readonly InputAction Move = new InputAction("Move");
        public readonly InputAction Look = new InputAction("Look");
        public readonly InputAction Attack = new InputAction("Attack");
        public readonly InputAction Interact = new InputAction("Interact");
        public readonly InputAction Dodge = new InputAction("Dodge");
        public readonly InputAction FPSToggle = new InputAction("FPSToggle");
        public readonly InputAction Escape = new InputAction("Escape");
        public readonly InputAction ControllerBack = new InputAction("ControllerBack");
        public readonly InputAction Map = new InputAction("Map");
    }
}
