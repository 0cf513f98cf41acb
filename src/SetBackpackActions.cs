/*
 * Remembers a backpack's item-button container and its owner, then on request sets that player as
 * the attacker on every Action found beneath the container.
 */
using Combat;
using UnityEngine;

public class SetBackpackActions : MonoBehaviour
{
	private GameObject itemButtons;
	private PlayerStats attacker;

	public void SetItemButtons(GameObject itemButtons, PlayerStats attacker)
	{
		this.itemButtons = itemButtons;
		this.attacker = attacker;
	}
	
	public void AssignAttackerToItems()
	{
		foreach (var action in itemButtons.GetComponentsInChildren<Action>())
		{
			action.SetAttacker(attacker);
		}
	}
}
