/*
 * Takes an item from the target and uses it as the snatcher. From an enemy it reads an ItemAction
 * off the action pool object; from the player it picks one at random from playerItems. SnatchItem
 * rebinds the item's attacker, targets and verb for one use and then restores them, so the owner
 * keeps the item afterwards. ResetItemAction hands over the last snatched item and clears it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Combat
{
    public class Snatch : Action
    {
        [HideInInspector] public List<ItemAction> playerItems;
        [HideInInspector] public ItemAction itemAction;
        public override string PerformAction()
        {
            var canSnatch = false;
            // For an enemy, any child under the action pool counts as something to snatch, but the
            // ItemAction is read from the pool object itself.
            if(targets[0] as EnemyStats != null)
            {
                var actionParent = EnemyStat.actionPoolGameobject.transform;
                canSnatch = actionParent.childCount > 0;
                if (canSnatch)
                {
                    itemAction = actionParent.GetComponent<ItemAction>();
                }
                    
            }

            if (targets[0] as PlayerStats != null)
            {
                canSnatch = playerItems.Count > 0;
                if (canSnatch)
                {
                    // Integer Random.Range excludes its upper bound, so every index is valid.
                    itemAction = playerItems[UnityEngine.Random.Range(0,playerItems.Count)];                    
                }
                    
            }

            if(!canSnatch)
            {
                performActionDialogue = targets[0].characterName + " doesn't have any items to snatch!";
            } else
            {
                SnatchItem(itemAction);
            }
            return base.PerformAction();
        }

        public ItemAction ResetItemAction()
        {
            var item = itemAction;
            itemAction = null;
            return item;
        }

        public void SnatchItem(ItemAction itemAction)
        {
            var itemAttacker = itemAction.Attacker;
            var itemTargets = itemAction.targets;
            var itemVerbed = itemAction.verbed;

            // The old attacker, targets and verb are saved above and restored after use; the
            // snatched flag stays set.
            itemAction.snatched = true;
            itemAction.verbed = "snatched";
            itemAction.SetAttacker(Attacker);
            itemAction.targets = targets;

            // An ally-targeted item is used on the snatcher instead. The item and this action now
            // share one target list, so this write changes both.
            if(itemAction.targetType == TargetType.ALLY)
            {
                targets[0] = Attacker;
            }

            itemAction.PerformAction();
            performActionDialogue = itemAction.performActionDialogue;

            itemAction.SetAttacker(itemAttacker);
            itemAction.targets = itemTargets;
            itemAction.verbed = itemVerbed;
        }
    }

}
