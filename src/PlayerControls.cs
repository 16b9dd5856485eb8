using UnityEngine.InputSystem;

// The input actions class that the engine generates from the game's input actions asset: Move, Jump and Fire
// in the Player map, and the Pause action that the pause menu finds by name on the same asset

public class PlayerControls
{
    public InputActionAsset asset { get; }

    public PlayerControls()
    {
        asset = new InputActionAsset(new InputAction("Move"), new InputAction("Jump"), new InputAction("Fire"), new InputAction("Pause"));
    }

    public PlayerActions Player => new PlayerActions(this);
    public void Enable() => asset.Enable();
    public void Disable() => asset.Disable();

    public struct PlayerActions
    {
        private readonly PlayerControls _wrapper;
        public PlayerActions(PlayerControls wrapper) => _wrapper = wrapper;
        public InputAction Move => _wrapper.asset["Move"];
        public InputAction Jump => _wrapper.asset["Jump"];
        public InputAction Fire => _wrapper.asset["Fire"];
    }
}
