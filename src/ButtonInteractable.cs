/*
 * Wraps a UI Button with a force-disabled lock: while the lock is on, requests to enable the
 * button are refused and the button is kept non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonInteractable : MonoBehaviour
{
	[SerializeField] private bool forceDisabled;
	[SerializeField] private Button button;

	public void ForceDisable(bool forceDisabled)
	{
		this.forceDisabled = forceDisabled;
		if (forceDisabled)
		{
			button.interactable = false;
		}
	}
	
	
	public void ForceDisable()
	{
		ForceDisable(!forceDisabled);
	}
	
	/// <summary>
	/// An unlocked button takes the requested state; a locked one can only be switched off.
	/// </summary>
	public void SetInteractible(bool enableButton)
	{
		if (!forceDisabled)
		{
			button.interactable = enableButton;
			return;
		}

		if (button.interactable)
		{
			button.interactable = false;
		}
	}

	public void SetInteractible()
	{
		SetInteractible(button.interactable);
	}

	public bool IsInteractible()
	{
		return !forceDisabled && button.interactable;
	}
}
