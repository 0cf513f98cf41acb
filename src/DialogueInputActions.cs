using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the dialogue: a UI map whose Submit action is bound to the Enter key.
/// </summary>
public class DialogueInputActions
{
    public UIActions UI { get; } = new UIActions();

    public void Enable()
    {
        UI.Enable();
    }

    public void Disable()
    {
        UI.Disable();
    }

    public class UIActions
    {
        public InputAction Submit { get; } = new InputAction("Submit", binding: "<Keyboard>/enter");

        public void Enable()
        {
            Submit.Enable();
        }

        public void Disable()
        {
            Submit.Disable();
        }
    }
}
