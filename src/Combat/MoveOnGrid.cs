/*
 * Moves the enemy to another grid position through the battle system and says who moved it; Start
 * forces the target type to the enemy core.
 */
using UnityEngine;

namespace Combat
{
    public class MoveOnGrid : Action
    {
        public BattleSystem battleSystem;

        // Start is called before the first frame update
        void Start()
        {
            targetType = TargetType.CORE;
            selectionDialogue = "Move the enemy elsewhere on the grid.";
        }

        public override string PerformAction()
        {
            // An enemy attacker reads as moving itself; any other attacker reads as moving the
            // enemy.
            if(Attacker as EnemyStats != null)
            {
                performActionDialogue = Attacker.characterName + " moved!";
            } else {
                performActionDialogue = Attacker.characterName + " moved the enemy!";
            }
            battleSystem.PlaceEnemy();
            return base.PerformAction();
        }
        
        /// <summary>
        /// Copies the battle system reference, then the base fields; the argument must be a
        /// MoveOnGrid, or the cast throws.
        /// </summary>
        public override void SetActionStats(Action action)
        {
            battleSystem = ((MoveOnGrid)action).battleSystem;
            base.SetActionStats(action);
        }
    }
}
