/*
 * Holds one combatant's stats and health for the battle. Each stat is a base value plus a one-turn
 * modifier and a modifier that lasts the whole encounter. ChangeStat feeds the encounter part, and
 * EndTurnStats clears the one-turn part. Health writes go through CurrentHP so the slider stays in
 * step, and death is a DEAD condition that TakeDamage installs at zero HP. Characters compare by
 * speed, fastest first, and supply pronouns for battle dialogue.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

namespace Combat
{
    public class CharacterStats : MonoBehaviour, IComparable
    {
        public int Level;
        public Gender pronoun;
        public string characterName;
        public string[] funnyDialoge;

        public int baseSpeed;
        public int baseAttack;
        public int baseDefense;
        public float baseLuck;
        public int maxHP;
        /// <summary>
        /// Written through CurrentHP so the health slider is refreshed.
        /// </summary>
        [SerializeField] int currentHP;

        [TextArea(10,10)]
        public string logDescription = "Log Info has not been detailed yet.";

        public Sprite characterArtwork;

        /// <summary>
        /// The speed, attack and defense values here are zeroed by EndTurnStats.
        /// </summary>
        public int speedOneTurn;
        public int attackOneTurn;
        public int defenseOneTurn;
        public float luckOneTurn;

        /// <summary>
        /// Changed by ChangeStat and left untouched by EndTurnStats.
        /// </summary>
        public int speedForEncounter;
        public int attackForEncounter;
        public int defenseForEncounter;
        public float luckForEncounter;

        public bool boostsItems;        

        private HUDManager hudManager;

 
        [HideInInspector] public List<ConditionEffect> conditionEffects = new List<ConditionEffect>();
        /// <summary>
        /// A character counts as dead only while its condition list holds a DEAD effect; an empty
        /// list means alive.
        /// </summary>
        public bool IsDead
        {
            get
            {
                if(conditionEffects.Any())
                {
                    return (conditionEffects.Find(deadCondition => deadCondition.conditionStatus == ConditionStatus.DEAD)) != null;
                }
                   
                    return false;
            }
        }
        [HideInInspector] public Slider healthSlider;

        /// <summary>
        /// Every write refreshes the health slider, so healthSlider must be assigned before HP is
        /// set.
        /// </summary>
        public virtual int CurrentHP 
        { 
            get => currentHP;
            set 
            {
                currentHP = value;
                UpdateHealth();
            }
        }
        public virtual void ShowHealthSliders(bool show)
        {
            healthSlider.gameObject.SetActive(show);
            if(show)
                UpdateHealth();
        }

        public int Speed
        {
            get => baseSpeed + speedOneTurn + speedForEncounter;
            set => CombineValue(baseSpeed, value);
        }
        
        public int Attack
        {
            get => baseAttack + attackOneTurn + attackForEncounter;
            set => CombineValue(baseAttack, value);
        }

        public int Defense
        {
            get => baseDefense + defenseOneTurn + defenseForEncounter;
            set => CombineValue(baseDefense, value);
        }

        public float Luck
        {
            get => baseLuck + luckOneTurn + luckForEncounter;
        }

        public HUDManager HudManager
        {
            private get{ return hudManager;}
            set{ hudManager = value;}
        }

        public List<ConditionStatus> ConditionStatuses
        {
            get
            {
                List<ConditionStatus> conditionStatuslist = new List<ConditionStatus>();
                foreach(ConditionEffect conditionEffect in conditionEffects)
                {
                    conditionStatuslist.Add(conditionEffect.conditionStatus);
                }
                return conditionStatuslist;
            }
        }

        /// <summary>
        /// First throws on an empty list, so this needs at least one condition; when there are
        /// several, only the first one's status is returned.
        /// </summary>
        public ConditionStatus ConditionStatus
        {
            get
            {
                return conditionEffects.First().conditionStatus;
            }
        }
        /// <summary>
        /// The base range factor is 1; EnemyStats scales it by row distance.
        /// </summary>
        public virtual int CompareRange(VerticalGrid actionRange)
            =>1;
        
        /// <summary>
        /// Defense is subtracted through CombineValue, so damage never falls below 1: 10 damage
        /// against defense 12 gives -2, which is raised to 1. Without defense, the value passes
        /// through unchanged.
        /// </summary>
        public int GetDamage(int incomingDamage, bool applyDefense)
        {
            if(applyDefense)
                return CombineValue(incomingDamage, -Defense);
            else
                return incomingDamage;
        }

        /// <summary>
        /// Returns the amount actually healed. At maxHP 50 and HP 45, healing 10 first sets HP to
        /// 55; the field still holds 55, so the result is 50 - (55 - 10) = 5, and HP is then capped
        /// at 50.
        /// </summary>
        public virtual int Heal(int incomingHealing)
        {
            CurrentHP += incomingHealing;
            if(CurrentHP > maxHP)
            {
                incomingHealing = maxHP - (currentHP - incomingHealing);
                CurrentHP = maxHP;
            }
            return incomingHealing;
        }

        /// <summary>
        /// Returns the damage after defense. At zero HP or below, HP is clamped to 0 and the
        /// condition list is replaced by a single Dead, which drops every other condition.
        /// </summary>
        public virtual int TakeDamage(int incomingDamage, bool applyDefense)
        {
            incomingDamage = GetDamage(incomingDamage, applyDefense);
            CurrentHP -= incomingDamage;

            if(CurrentHP <= 0)
            {
                CurrentHP = 0;
                conditionEffects = new List<ConditionEffect>(){new Dead()};
            }
            return incomingDamage;
        }

        /// <summary>
        /// Changes go to the encounter modifiers. Luck is scaled by a tenth, so a change of 3 adds
        /// 0.3; a stat with no case here, such as CRITICAL, changes nothing.
        /// </summary>
        public virtual void ChangeStat(Stat reduceStat, int changeValue)
        {
            switch (reduceStat)
            {
                default:
                    break;
                case Stat.ATTACK:
                    attackForEncounter += changeValue;
                    break;
                case Stat.DEFENSE:
                    defenseForEncounter += changeValue;
                    break;
                case Stat.SPEED:
                    speedForEncounter += changeValue;
                    break;
                case Stat.LUCK:
                    luckForEncounter += changeValue / 10f;
                    break;
            }
        }

        /// <summary>
        /// Adds the two values with a floor of 1: 5 plus -7 gives -2, which is returned as 1.
        /// </summary>
        public virtual int CombineValue(int currentValue, int removeValue)
        {
            currentValue += removeValue;
            if(currentValue <= 0)
            {
                currentValue = 1;
            }
            return currentValue;
        }

        /// <summary>
        /// A hidden slider is not updated; ShowHealthSliders refreshes it when it is shown.
        /// </summary>
        public virtual void UpdateHealth()
        {
            if(healthSlider.gameObject.activeSelf)
                UpdateSlider(healthSlider, maxHP, currentHP);
        }

        /// <summary>
        /// The text reads current over max, e.g. "45/50", and the text child is found even when it
        /// is inactive.
        /// </summary>
        public void UpdateSlider(Slider slider, int maxValue, int currentValue)
        {
            TMP_Text sliderText = slider.gameObject.GetComponentInChildren<TMP_Text>(true);
            slider.maxValue = maxValue;
            slider.value = currentValue;
            sliderText.text = currentValue + "/" + maxValue;
            slider.value = currentValue;
        }

        public virtual void EndTurnStats()
        {
            speedOneTurn = 0;
            attackOneTurn = 0;
            defenseOneTurn = 0;
        }

        public string GetObjectPronoun()
        {
            switch(pronoun)
            {
                case Gender.HER: return "her";
                case Gender.HIM: return "him";
                case Gender.THEM: return "them";
                default: return "it";
            }
        }

        /// <summary>
        /// An effect already in the list is not added twice, and the card is refreshed only on an
        /// add. hudManager must be set through HudManager beforehand.
        /// </summary>
        public void ApplyConditionToCharacter(ConditionEffect conditionEffect)
        {
            if(!conditionEffects.Contains(conditionEffect))
            {
                conditionEffects.Add(conditionEffect);
                hudManager.SetConditionToCard(this);
            }
        }

        private void RemoveConditionToCharacter(ConditionStatus conditionStatus)
        {
            ConditionEffect removeEffect = conditionEffects.First<ConditionEffect>
            (
                conditionEffect => {return conditionEffect != null;}
            );
            hudManager.SetConditionToCard(this);
            conditionEffects.Remove(removeEffect);
        }

        public string GetObjectSelfPronoun()
            => GetObjectPronoun() + "self";

        public string GetSubjectPronoun()
        {
            switch(pronoun)
            {
                case Gender.HER: return "she";
                case Gender.HIM: return "he";
                case Gender.THEM: return "they";
                default: return "it";
            }
        }

        public string GetPossessivePronoun()
        {
            switch(pronoun)
            {
                case Gender.HER: return "her";
                case Gender.HIM: return "his";
                case Gender.THEM: return "their";
                default: return "its";
            }
        }

        /// <summary>
        /// Sorting subtracts this speed from the other's, so faster characters come first:
        /// comparing speed 5 with speed 8 gives 3, which places the speed-5 character after.
        /// </summary>
        public int CompareTo(object other)
            =>(other as CharacterStats).Speed - Speed;

    }
}
