/*
 * Shoots the first target with a hit chance of 1.25 divided by the first target's CompareRange
 * against optimalRange. A hit deals the per-bullet share of attack plus baseDamage, and a miss
 * still deals 1.
 */
using UnityEngine;

namespace Combat
{
    public class Shoot : Action
    {
        public VerticalGrid optimalRange;
        /// <summary>
        /// The total is split evenly over the targets: attack 8 plus baseDamage 2 over 3 targets is
        /// 10 / 3, about 3.33, rounded to 3.
        /// </summary>
        int DamagePerBullet 
        {
            get
            {
                var damageTotal = Attacker.Attack + baseDamage;
                if(maxTargetCount > 1)
                    return (int)System.Math.Round((double)damageTotal / maxTargetCount);

                return damageTotal;
            }
        }

        public override void SetAttacker(CharacterStats characterStats)
        {
            base.SetAttacker(characterStats);
            Debug.Log("Does this run? We're setting " + ActionDescription);
            // The description takes three placeholders: damage per bullet, total BP cost and
            // target count.
            this.ActionDescription = string.Format(ActionDescription,DamagePerBullet, TotalBpCost, maxTargetCount);
        }

        public override string PerformAction()
        {
            // A CompareRange result of 1.25 or less gives a hitChance of at least 1 and a sure
            // hit; a result of 2.5 gives 0.5.
            hitChance = 1.25f / targets[0].CompareRange(optimalRange);
            if (HitSuccess())
            {

                resultingDamage = targets[0].TakeDamage(DamagePerBullet, applyDefense);
                performActionDialogue = Attacker.characterName + " shot " + targets[0].characterName + " for " + resultingDamage + " damage.";
            }
            else
            {
                // The miss damage of 1 still goes through the same defense rule.
                resultingDamage = targets[0].TakeDamage(1, applyDefense);
                performActionDialogue = "A near miss! " + Attacker.characterName + " shot " + targets[0].characterName + " for only " + resultingDamage + " damage. Darn!";
            }
            
            return base.PerformAction();
        }
    }
}
