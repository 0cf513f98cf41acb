/*
 * Player attack that, once the target enemy is logged by a scan, spreads its damage over the
 * enemy's living non-core limbs. Otherwise it runs the Attack component on the same GameObject and
 * reuses that dialogue. Scan calls UpdateBoost after logging, which swaps in this action's sprite
 * and extends the sibling Attack's description.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
    public class BoostedAttack : Action
    {
        /// <summary>
        /// True only when an enemy is involved and its logged flag is set.
        /// </summary>
        public bool Logged { get 
            { 
                return (EnemyStat != null && EnemyStat.logged);
            } }
        // Start is called before the first frame update
        void Start()
        {
            selectionDialogue = "Select the enemy to attack!";
            UpdateDescription();

        }

        /// <summary>
        /// Appends to the sibling Attack's description instead of replacing it, so the sentence is
        /// added again on each call made while logged.
        /// </summary>
        void UpdateDescription()
        {
            if (TryGetComponent<Attack>(out var attack))
            {
                if (Logged)
                    attack.ActionDescription += " Damage is distributed through each limb.";
            }
           

        }

        public void UpdateBoost()
        {
            if (Logged)
            {
                GetComponent<Image>().sprite = actionImage;
            }
            UpdateDescription();
        }

        public override string PerformAction()
        {
            var enemyStat = targets[0] as EnemyStats;
            if (Attacker is PlayerStats && Logged && enemyStat != null)
            {
                // The total is worked out once for the whole enemy and then split, so 11 damage
                // over 4 limbs gives an even share of 2 and a remainder of 3.
                var dmg = enemyStat.GetDamage(Attacker.Attack, true);
                var evenDmg = dmg / enemyStat.limbCount;
                var extraDmg = dmg % enemyStat.limbCount;
                
                string affectedLimbs = "";
                // The loop ends early once there is nothing left to hand out, that is, when the
                // even share is 0 and the remainder is used up.
                for (int i = 0; i < enemyStat.limbs.Count && (evenDmg + extraDmg > 0); i++)
                {
                    LimbStat limbStat = enemyStat.limbs[i].GetComponent<LimbStat>();

                    // Core and dead limbs get neither a share nor a name in the dialogue.
                    if (limbStat.limbType != LimbType.CORE && !limbStat.IsDead)
                    {
                        // Only the final list slot gets the "and" wording, and only if that limb
                        // is still alive and follows another.
                        if (i == enemyStat.limbs.Count - 1 && affectedLimbs != "")
                        {
                            affectedLimbs += ", and " + limbStat.characterName;
                        }
                        else if (affectedLimbs == "")
                        {
                            affectedLimbs = limbStat.characterName;
                        }
                        else
                        {
                            affectedLimbs += ", " + limbStat.characterName;
                        }

                        // The remainder goes one point at a time to the first eligible limbs: with
                        // 11 over 4, the first three take 3 and the fourth takes 2. Limbs take
                        // their share with applyDefense false.
                        int extraDamage = evenDmg;
                        if (extraDmg > 0)
                        {
                            extraDamage++; extraDmg--;
                        }
                        limbStat.TakeDamage(extraDamage, false);
                    }
                }

                performActionDialogue = Attacker.characterName + " attacked " + enemyStat.characterName + " for " + dmg + " across the " + affectedLimbs + "!";
            }
            else
            {
                // Falls back to a normal Attack on the same targets and attacker.
                // Attack.PerformAction runs its own base steps before this action's base call
                // below.
                var attack = GetComponent<Attack>();
                attack.targets = targets;
                attack.SetAttacker(Attacker);
                attack.PerformAction();

                performActionDialogue = attack.performActionDialogue;
            }
            return base.PerformAction();
        }
    }
}
