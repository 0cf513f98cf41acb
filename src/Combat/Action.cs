/*
 * Abstract MonoBehaviour base for combat actions, holding cost, targets, damage and condition
 * settings. Subclasses override PerformAction to write their dialogue and then call this base
 * version, which runs the attacker's condition hooks, charges BP, may afflict a condition and
 * appends limb-destruction text. SetAttacker binds the acting character and disables the button
 * when BP falls short, so it comes before any PerformAction that reads Attacker. PlayerStat and
 * EnemyStat work out which side is which from the attacker and the first target, and LuckyChance,
 * Speed and CompareTo build on them for critical hits and turn order.
 */
using UnityEngine;
using Combat;
using System;
using Unity.VisualScripting;
using System.Collections.Generic;

namespace Combat
{
    public abstract class Action : MonoBehaviour, IComparable
    {
        /// <summary>
        /// Per-target BP cost as set in the inspector; TotalBpCost scales it by the target count.
        /// </summary>
        [SerializeField] private int bpCost;

        /// <summary>
        /// With more than one target the cost is charged per target, so bpCost 2 with
        /// maxTargetCount 3 gives 6. The setter writes the per-target value, not the total.
        /// </summary>
        public int TotalBpCost { get 
            { 
                if(maxTargetCount > 1) return bpCost * maxTargetCount;
                else
                    return bpCost;
            }
            set { bpCost = value; } }
        
        public string actionName;
        public int maxTargetCount;
        /// <summary>
        /// Targets still to be picked; Awake resets it to maxTargetCount and SetActionStats copies
        /// it from the source action.
        /// </summary>
        [HideInInspector] public int currentTargetCount;
        /// <summary>
        /// Filled by the caller before PerformAction; most members read only element 0.
        /// </summary>
        [HideInInspector] public List<CharacterStats> targets = new List<CharacterStats>();
        [HideInInspector] public string performActionDialogue = "This action hasn't been set yet.";
        [HideInInspector] public string selectionDialogue = "Select the target.";
        [SerializeField] private string actionDescription = "This action does things.";
        [SerializeField] public TargetType targetType = TargetType.NONE;

        [HideInInspector] private CharacterStats attacker;
        public CharacterStats Attacker { get { return attacker; } private set { attacker = value; } }


        public int baseDamage;
        [HideInInspector] public int resultingDamage;
        [SerializeField]
        ConditionStatus actionConditionStatus;
        /// <summary>
        /// Replaced in Awake by the condition resolved from actionConditionStatus, so this default
        /// instance does not last past startup.
        /// </summary>
        ConditionEffect actionCondition = new ConditionEffect();
        /// <summary>
        /// Compared against Random.value in PerformAction; a value of 0 never applies the
        /// condition.
        /// </summary>
        public float conditionApplyChance;

        [SerializeField] public Sprite actionImage;

        public AttackType attackType = AttackType.OTHER;
        /// <summary>
        /// Passed to TakeDamage by subclasses to choose whether the target's defense reduces the
        /// hit.
        /// </summary>
        public bool applyDefense = true;

        public float hitChance = 1; // THe random chance of failure of this attack

        public string ActionDescription
        {
            get
            {
                return this.actionDescription;
            }

            // Also mirrors the text into a ButtonDescription on the same GameObject, when there is
            // one, so the shown description follows every change.
            set
            {
                this.actionDescription = value;
                if (TryGetComponent(out ButtonDescription desc))
                {
                    desc.actionDescription = value;
                }
                
            }
        }

        /// <summary>
        /// Needs at least one target, or indexing throws; when the attacker targets itself, the
        /// attacker's object pronoun replaces the name.
        /// </summary>
        public string TargetName
        {
            get 
            {
                var target = targets[0].characterName;
                if(attacker == targets[0])
                    target = attacker.GetObjectSelfPronoun();
                return target;
                
            }
        }
        /// <summary>
        /// Checks the first target before the attacker, and only an exact EnemyStats type matches,
        /// so a derived type yields null.
        /// </summary>
        public EnemyStats EnemyStat 
        {
            get 
            {
                if (targets.Count > 0 && targets[0].GetType() == typeof(EnemyStats))
                    return targets[0] as EnemyStats;
                else if (Attacker != null && Attacker.GetType() == typeof(EnemyStats))
                    return Attacker as EnemyStats;
                return null;
            }
        }
        /// <summary>
        /// Runs before Start, so subclass Start methods and SetAttacker already see the resolved
        /// condition and the full target count.
        /// </summary>
        public void Awake()
        {
            currentTargetCount = maxTargetCount;
            actionCondition = AfflictCondition.GetCondition(actionConditionStatus);
        }
        
        /// <summary>
        /// Adds 1.5x on top of the value, giving 2.5x: 10 becomes 10 + 15 = 25. Math.Round uses
        /// banker's rounding, so 3 becomes 3 + 4 = 7 because 4.5 rounds to 4.
        /// </summary>
        public int GetCriticalHit(int value)
        {
            return value += (int)Math.Round(value * 1.5);
        }

        /// <summary>
        /// A hitChance of 1 or more succeeds without rolling; below that the hit lands when
        /// Random.value is at most hitChance, so 0.5 lands about half the time.
        /// </summary>
        public bool HitSuccess()
        {
            var isSuccess = true;
            if (hitChance < 1) 
                isSuccess = UnityEngine.Random.value <= hitChance;

            return isSuccess;
        }

        /// <summary>
        /// Used for turn order; with no attacker it falls back to the first target's speed, which
        /// throws on an empty target list.
        /// </summary>
        public int Speed { get 
            {
                if (Attacker == null) return targets[0].Speed;
                return Attacker.Speed;
            } }
        /// <summary>
        /// Checks the attacker before the first target, the reverse of EnemyStat, and matches only
        /// the exact PlayerStats type.
        /// </summary>
        public PlayerStats PlayerStat 
        {
            get 
            {
                if (Attacker != null && Attacker.GetType() == typeof(PlayerStats))
                    return Attacker as PlayerStats;
                else if(targets.Count > 0 && targets[0].GetType() == typeof(PlayerStats))
                    return targets[0] as PlayerStats;

                return null;
            }
        }


        /// <summary>
        /// Subclasses override this to format their description from the attacker's stats after
        /// calling base.
        /// </summary>
        public virtual void SetAttacker(CharacterStats characterStats)
        {
            Attacker = characterStats;
            CheckBp();
        }

        /// <summary>
        /// Only ever disables here. A zero cost, or a side that is not the player, skips the check,
        /// and this method does not re-enable the button once BP recovers.
        /// </summary>
        public void CheckBp()
        {
            if (TotalBpCost != 0 && PlayerStat != null && TotalBpCost > PlayerStat.CurrentBP)
            {
                GetComponent<ButtonInteractable>().ForceDisable(true);
            }
        }
        /// <summary>
        /// Copies presentation, targeting, result, condition and cost fields; attacker, targets,
        /// baseDamage, attackType, hitChance and applyDefense keep this action's own values. The
        /// description goes through its property, so the button text updates too.
        /// </summary>
        public virtual void SetActionStats(Action action)
        {
            actionName = action.actionName;
            maxTargetCount = action.maxTargetCount;
            currentTargetCount = action.currentTargetCount;

            performActionDialogue = action.performActionDialogue;
            selectionDialogue = action.selectionDialogue;
            ActionDescription = action.ActionDescription;
            targetType = action.targetType;

            resultingDamage = action.resultingDamage;
            actionCondition = action.actionCondition;
            conditionApplyChance = action.conditionApplyChance;
            actionImage = action.actionImage;
            bpCost = action.bpCost;

        }
        /// <summary>
        /// The reversed subtraction sorts faster actions first: with speeds 5 and 8, comparing the
        /// speed-5 action gives 8 - 5 = 3, so it goes after. The argument must be an Action, or the
        /// cast throws.
        /// </summary>
        public int CompareTo(object obj)
        {
              return ((Action)obj).Speed - Speed ;
        }

        public virtual string PerformAction()
        {
            // TRAP damage bypasses defense from then on, since applyDefense stays false
            // after this call.
            if (attackType == AttackType.TRAP)
            {
                performActionDialogue = targets[0].characterName + " set off a trap for " + resultingDamage + "!";
                applyDefense = false;
            }

            // Each of the attacker's conditions may alter this action before BP is charged.
            if (Attacker != null)
            {
                print(currentTargetCount);
                foreach (var condition in Attacker.conditionEffects)
                {
                    condition.ApplyEffectOnAttack(this);

                }

                // Only player attackers pay, and each call deducts the per-target bpCost rather
                // than TotalBpCost.
                if (Attacker.GetType() == typeof(PlayerStats))
                {
                    if (bpCost > 0)
                    {
                        PlayerStat.CurrentBP -= bpCost;
                    }
                }
            }

            // The rolled condition goes to the first target only, even for actions with several
            // targets.
            if (actionCondition.conditionStatus != ConditionStatus.NONE && UnityEngine.Random.value < conditionApplyChance)
            {
                targets[0].ApplyConditionToCharacter(actionCondition);
            }

            // When the first target is a dead LimbStat, destruction text is appended after
            // whatever the subclass wrote.
            if (targets.Count > 0)
            {
                LimbStat limbStat = targets[0] as LimbStat;
                if(limbStat != null && limbStat.IsDead)
                {
                    performActionDialogue += limbStat.characterName + " was destroyed! ";
                    var statReducedBy = limbStat.statReducedBy;
                    if (limbStat.affectedStat == Stat.CRITICAL)
                    {
                        performActionDialogue += limbStat.parentStat.characterName + " took extra " + statReducedBy + " damage!";
                    }
                    else if (limbStat.affectedStat == Stat.LUCK)
                    {
                        // Luck loss is shown scaled by 10 as a percentage, so a statReducedBy of 2
                        // reads "lost 20% luck!".
                        performActionDialogue += " lost " + statReducedBy*10 + "% luck!";
                    }
                    else
                    {
                        // Other stats print with only the first letter capitalised, so DEFENSE
                        // with 3 reads "Defense was reduced by 3!".
                        performActionDialogue += limbStat.affectedStat.ToString().ToLower().FirstCharacterToUpper() + " was reduced by " + statReducedBy + "!";
                    }
                    
                }
            }


            return performActionDialogue;
        }

        /// <summary>
        /// The level gap divided by 8 and floored at 0, plus the luck gap, becomes the probability:
        /// player level 6 against enemy level 2 with equal luck gives 0.5. Without both a player
        /// and an enemy the result is false. Attack treats a true result for an enemy attacker as a
        /// miss.
        /// </summary>
        public bool LuckyChance()
        {
            if(PlayerStat != null && EnemyStat != null)
            {
                float criticalChance = (PlayerStat.Level - EnemyStat.Level) / 8f;
                if (criticalChance < 0) criticalChance = 0;
                criticalChance += PlayerStat.Luck - EnemyStat.Luck;
                return UnityEngine.Random.value < criticalChance;
            }
            return false;
        }

    }
}
