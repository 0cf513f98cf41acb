/*
 * Places a copy of the trap prefab on the chosen grid cell. If an enemy already stands there, the
 * trap fires on it at once; otherwise it is left armed on that cell.
 */
using System.Collections.Generic;
using Combat;
using UnityEngine;
using UnityEngine.UI;

public class PlaceTrap : Action
{
    public GridPlacement trapPlacement;
    public List<GameObject> activatedTraps;
    public GameObject trap;
    
    public override string PerformAction()
    {
        var trapCopy = Instantiate(trap, trapPlacement.transform.parent.parent);
        trapCopy.transform.SetSiblingIndex(transform.parent.childCount / 2);
        var newTrap = trapCopy.GetComponent<Trap>();
        // The second Action on this object is the trap's strike, which gets the attacker's Attack
        // as its damage.
        var trapMelee = GetComponents<Action>()[1];
        trapMelee.baseDamage = Attacker.Attack;
        trapMelee.SetAttacker(Attacker);
        newTrap.action = trapMelee;
        // The cell's button is switched off and turned black before the trap moves in, and
        // MoveToPlacement then turns it dark green.
        trapPlacement.GetComponent<GridPlacement>().ToggleGridButton(false);

        if (trapPlacement.resident != null)
        {
            var enemy = trapPlacement.resident.GetComponent<EnemyStats>();
            trapPlacement.MoveToPlacement(trapCopy);
            performActionDialogue = newTrap.SetUpTrap(enemy).PerformAction();
            activatedTraps.Add(trapCopy);
            
            return base.PerformAction();
        }
        trapPlacement.MoveToPlacement(trapCopy);
        newTrap.grid = trapPlacement;
        performActionDialogue = $"{Attacker.characterName} layed an egg right in its path!";
        return base.PerformAction();
    }


}
