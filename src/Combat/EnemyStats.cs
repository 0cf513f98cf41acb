/*
 * Models the enemy as a body of limb objects beneath it, with one core limb whose health mirrors
 * the enemy's own. On start, it builds one item action per child of its action pool and collects
 * its limbs. Stat changes, end-of-turn resets and slider visibility are passed down to every limb.
 * It also switches limb buttons on and off for targeting and gives the battle a random action
 * aimed at a given target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Combat
{
    public class EnemyStats : CharacterStats
    {
        public GameObject actionPoolGameobject;
        [HideInInspector] public List<GameObject> limbs = new List<GameObject>();
        public GridPlacement gridPlacement;

        public LimbStat coreLimb;
        public int limbCount;

        public bool logged;
        /// <summary>
        /// Setting HP writes the same value to the core limb, so the core's slider shows the
        /// enemy's health.
        /// </summary>
        public override int CurrentHP 
        { 
            get => base.CurrentHP;
            set 
            {
                coreLimb.CurrentHP = value;
                base.CurrentHP = value;
            }
        }
        /// <summary>
        /// coreLimb is used before SetLimbs runs, so it must already be assigned in the inspector;
        /// SetLimbs then reassigns it from the children.
        /// </summary>
        void Start()
        {
            SetItems();
            coreLimb.maxHP = maxHP;
            coreLimb.CurrentHP = CurrentHP;
            SetLimbs();
        }

        /// <summary>
        /// For each child, a new ItemAction is added and bound to that child. The last component
        /// returned is the one just added, so three children give three item actions.
        /// </summary>
        private void SetItems()
        {
            for (int i = 0; i < actionPoolGameobject.transform.childCount; i++)
            {
                actionPoolGameobject.AddComponent(typeof(ItemAction));
                ItemAction item = actionPoolGameobject.GetComponents<ItemAction>().Last();
                var newItemGameObject = actionPoolGameobject.transform.GetChild(i);
                item.SetItem(newItemGameObject.gameObject);                
            }
        }
        /// <summary>
        /// limbs holds every limb including the core, while limbCount counts only the others: a
        /// core plus four limbs gives five entries and a count of four.
        /// </summary>
        private void SetLimbs()
        {
            foreach(LimbStat limb in GetComponentsInChildren<LimbStat>())
            {
                limbs.Add(limb.gameObject);
                
                if(limb.limbType == LimbType.CORE)
                {
                    coreLimb = limb;
                    healthSlider = limb.healthSlider;
                }
                else
                    limbCount++;
            }
        }

        /// <summary>
        /// Every limb, the core included, receives the same change as the enemy.
        /// </summary>
        public override void ChangeStat(Stat reduceStat, int changeValue)
        {
            base.ChangeStat(reduceStat, changeValue);
            foreach(GameObject limb in limbs)
            {
                limb.GetComponent<LimbStat>().ChangeStat(reduceStat, changeValue);
            }
        }

        public override void EndTurnStats()
        {
            base.EndTurnStats();
            foreach(GameObject limb in limbs)
            {
                limb.GetComponent<LimbStat>().EndTurnStats();
            }
        }
        /// <summary>
        /// The enemy's own slider is the core limb's, so showing sliders is left entirely to the
        /// limbs.
        /// </summary>
        public override void ShowHealthSliders(bool show)
        {
            foreach(GameObject limb in limbs)
            {
                limb.GetComponent<LimbStat>().ShowHealthSliders(show);
            }
        }

        public void ToggleLimbs(bool newButtonsToggle)
        {
            ToggleCore(newButtonsToggle, false);
        }

        /// <summary>
        /// Range grows with the row distance between the action and the enemy's cell: the same row
        /// gives 1, and rows two apart give 3.
        /// </summary>
        public override int CompareRange(VerticalGrid actionRange)
            =>Math.Abs(actionRange - gridPlacement.verticalPlacement) + 1;

        /// <summary>
        /// Only living limbs change. Core marks them as targeting the whole enemy so that hovering
        /// highlights all of them, and each sprite is reset to its standard state.
        /// </summary>
        public void ToggleCore(bool buttonToggle, bool Core)
        {
            foreach(GameObject limb in limbs)
            {
                LimbStat limbStat = limb.GetComponent<LimbStat>();
                if(!limbStat.IsDead)
                {
                    limbStat.targetingCore = Core;
                    limb.GetComponent<Button>().interactable = buttonToggle;
                    limbStat.changeLimbSprite(limb, limbStat.standardState);
                }
            }
        }

        /// <summary>
        /// An action aimed at allies is turned on the enemy itself; otherwise, the given target is
        /// appended to the action's targets.
        /// </summary>
        public Action GetRandomAction(CharacterStats target)
        {
            RandomAction randomAction = GetComponent<RandomAction>();
            randomAction.SetRandomAction();
            Action newAction = randomAction.subAction;
            if(newAction.targetType == TargetType.ALLY)
            {
                target = this;
            }
            newAction.SetAttacker(this);
            newAction.targets.Add(target);
            return newAction;
        }
    }
}
