/*
 * Lets a character act at random. SetRandomAction picks an Action from the components on a pool
 * object, SetRandomTarget then picks a target through the battle system, and PerformAction
 * forwards both to the chosen action. Call them in that order, since targeting reads the picked
 * action's target type.
 */
using System.Collections.Generic;
using System.Linq;
using Combat;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RandomAction : Action
{
    [HideInInspector]
    public Action subAction;

    [HideInInspector]
    public Action[] actionPool;

    [SerializeField] private GameObject actionPoolGameobject;

    private BattleSystem battleSystem;
    public BattleSystem BattleSystem { private get => battleSystem; set => battleSystem = value; }
    
    private void Start()
    {
        actionPool = actionPoolGameobject.GetComponents<Action>();
        
    }

    public void SetRandomAction()
    {
        if (actionPool.Length < 1)
        {
            // An empty pool gets a Nothing action added to both the pool object and the array, so
            // later picks have something to choose.
            subAction = actionPoolGameobject.AddComponent<Nothing>();
            actionPool = actionPool.Append(subAction).ToArray();
        }
        else
        {
            subAction = actionPool[Random.Range(0, actionPool.Length)];
        }
        
        // Item actions are removed once picked, so a picked item is not drawn again.
        if (subAction is ItemAction)
        {
            RemoveActionFromActionPool(subAction);
        }
    }

    public void SetRandomTarget()
    {
        targets = new List<CharacterStats>();
        // The ratio passed to the battle system is 0.9 for ally-targeting actions and 0.2 for all
        // others.
        float ratioValue = 1;
        if (subAction.targetType == TargetType.ALLY)
        {
            ratioValue = 0.9f;
        }
        else
        {
            ratioValue = 0.2f;
        }
        CharacterStats randomCharacter = battleSystem.GetRandomCharacter(ratioValue);
        var randomEnemy = randomCharacter as EnemyStats;
        // A LIMB action rolled against an enemy hits one of its limbs at random instead of the
        // whole body.
        if (subAction.targetType == TargetType.LIMB && randomCharacter is EnemyStats)
        {
            targets.Add(randomEnemy.limbs[Random.Range(0, randomEnemy.limbs.Count)].GetComponent<LimbStat>());
        }
        else
        {
            targets.Add(randomCharacter);
        }
    }

    private void RemoveActionFromActionPool(Action removeAction)
    {
        if (actionPool.Length == 0)
        {
            actionPool = new Action[] { };
        }
        
        // Builds an array one entry shorter and copies every other entry into it; for a pool of
        // three with the item second, the result holds the first and third.
        Action[] newArray = new Action[actionPool.Length - 1];
        int counter = 0;

        // Iterate through the original array and copy non-target values to the new array
        for (int i = 0; i < actionPool.Length; i++)
        {
            if (actionPool[i] != removeAction)
            {
                newArray[counter] = actionPool[i];
                counter++;
            }
        }

        // Update the original array
        actionPool = newArray;
    }
    
    
    public override string PerformAction()
    {
        subAction.targets = targets;
        subAction.SetAttacker(Attacker);
        // The dialogue is rebuilt only when this object carries a Button; otherwise the previously
        // set dialogue is returned.
        if (gameObject.GetComponent<Button>() != null) 
        {
            performActionDialogue = $"{Attacker.characterName} used the {gameObject.name}!\n" + subAction.PerformAction();
        }
        return performActionDialogue;
    }
}
