/*
 * When sprung on an enemy, the trap falls back to its own Action if none is set, turns it into a
 * TRAP attack that ignores defense and targets only that enemy, and shows the activated sprite.
 */
using System.Collections.Generic;
using Combat;
using UnityEngine;
using UnityEngine.UI;

public class Trap : MonoBehaviour
{
    public GridPlacement grid;
    public Action action;
    public Sprite activatedSprite;

    public Action SetUpTrap(EnemyStats enemy)
    {
        if (action == null)
        {
            action = GetComponent<Action>();
        }
        
        action.attackType = AttackType.TRAP;
        action.applyDefense = false;
        action.targets = new List<CharacterStats>() { enemy };
        GetComponent<Image>().sprite = activatedSprite;
        
        return action;
    }

    
}
