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
            
            // EnemyStat is read before its null check, so scanning a non-enemy target throws here.
            EnemyStat.logged = true;
            if(EnemyStat != null) EnemyStat.ShowHealthSliders(EnemyStat.logged);
            if (boostedAttack != null)
            {
                boostedAttack.targets = targets;
                boostedAttack.UpdateBoost();
            }
            // The boosted attack and the enemy-action buttons receive the same targets list
            // object, not copies.
            scanEnemyActions.targets = targets;
            scanEnemyActions.SetUpButtons();

            return base.PerformAction();
        }
    }

}
