/*
 * Analyzes the first target. The scan log panel supplies the dialogue, an enemy is marked logged
 * and shows its health sliders, and the boosted attack and enemy action buttons are pointed at the
 * same target list.
 */
using UnityEngine;

namespace Combat
{
    public class Scan : Action
    {
        [HideInInspector] public ScanLog scanlog;
        [SerializeField] private BoostedAttack boostedAttack;
        [SerializeField] private ScanEnemyActions scanEnemyActions;

        // Start is called before the first frame update
        void Start()
        {
            selectionDialogue = "Select the target to analyze.";
        }
 
        public override string PerformAction()
        {
            performActionDialogue = scanlog.ScanEnemy(targets[0]);
            
            if(EnemyStat != null)
            {
                EnemyStat.logged = true;
                EnemyStat.ShowHealthSliders(EnemyStat.logged);
            }
            // The boosted attack is optional; once the target is logged, UpdateBoost swaps its
            // sprite and description.
            if (boostedAttack != null)
            {
                boostedAttack.targets = targets;
                boostedAttack.UpdateBoost();
            }
            scanEnemyActions.targets = targets;
            scanEnemyActions.SetUpButtons();

            return base.PerformAction();
        }
    }

}
