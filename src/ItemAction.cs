/*
 * Wraps an item's own Action. SetItem copies that action's stats and targeting, and PerformAction
 * forwards the targets and attacker to it, consumes the item, then reports the sub-action's
 * result.
 */
using Combat;
using UnityEngine;

public class ItemAction : Action
{
    [HideInInspector]
    public GameObject item;
    public Action subAction;
    
    [HideInInspector]
    public bool snatched;
    

    public void SetItem(GameObject item)
    {
        this.item = item;
        subAction = item.GetComponent<Action>();
        SetActionStats(subAction);
        attackType = AttackType.ITEM;
        targetType = subAction.targetType;
        // ActionDescription is a format string whose {0} receives the item's base damage.
        ActionDescription = string.Format(ActionDescription, subAction.baseDamage);
    }

    [HideInInspector]
    public string verbed = "used";

    public override string PerformAction()
    {
        if (snatched && subAction == null)
        {
            performActionDialogue = $"The item {Attacker.GetSubjectPronoun()} wanted to use was snatched from under {Attacker.GetPossessivePronoun()} nose!";
            return base.PerformAction();
        }

        
        if(targets != null)
            subAction.targets = targets;
        
        
        if(Attacker != null)
            subAction.SetAttacker(Attacker);
        if (Attacker.boostsItems)
        {
            // An item booster multiplies the item's damage by 1.5 and rounds: 4 becomes 6, and 5
            // becomes 8.
            subAction.baseDamage = Mathf.RoundToInt(subAction.baseDamage * 1.5f);
        }

        // Unity defers Destroy until the end of the frame, so the rest of this method still runs;
        // the button object is kept when it belongs to an enemy.
        Destroy(item);
        item = null;
        if (gameObject.GetComponentInParent<EnemyStats>() == null)
        {
            Destroy(gameObject);
        }
        Destroy(this);
        performActionDialogue = $"{Attacker.characterName} used the {subAction.actionName}!\n" + subAction.PerformAction();
        return base.PerformAction();
    }
}
