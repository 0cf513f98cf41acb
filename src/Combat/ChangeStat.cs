/*
 * Raises or lowers one of a target's stats by baseDamage, fills the description's two placeholders
 * in Start, and picks a random stat when set to RANDOM. An enemy-core target gets a negative
 * change and an ally a positive one.
 */
using UnityEngine;
using Combat;
using System;

namespace Combat
{
    public class ChangeStat : Action
    {
        public Stat stat;

        public string StatString
        { 
            get { return stat.ToString().ToLower(); } 
        }

        private void Start()
        {
            // Target types other than ALLY and CORE leave placeholder 0 null, which string.Format
            // renders as empty text.
            var formatArguments = new object[2];
            if (targetType == TargetType.ALLY)
                formatArguments[0] = "Raises ally's";
            else if (targetType == TargetType.CORE)
                formatArguments[0] = "Lowers enemy's";

            formatArguments[1] = StatString;
            ActionDescription = string.Format(ActionDescription, formatArguments);
        }

        public override string PerformAction()
        {
            var changedStat = stat;
            if(stat == Stat.RANDOM)
            {
                // Integer Random.Range excludes its upper bound, so each of the four stats is
                // equally likely.
                var values = new Stat[] { Stat.ATTACK, Stat.DEFENSE, Stat.SPEED, Stat.LUCK };
                changedStat = values[UnityEngine.Random.Range(0, values.Length)];
            }
            string modifierString = "changed";
            var modifier = baseDamage;

            if (targetType == TargetType.CORE)
            {
                // The dialogue prints the absolute value, so a baseDamage of 2 on a core target
                // reads "reduced ... by 2" while the stat changes by -2.
                modifier *= -1;
                modifierString = "reduced";
            }
            else if(targetType == TargetType.ALLY)
            {
                modifierString = "increased";
            }

            performActionDialogue = Attacker.name + " " + modifierString + " " + TargetName + "'s " + changedStat.ToString().ToLower() + " by " + Math.Abs(modifier) + "!";
            targets[0].ChangeStat(changedStat, modifier);

            return base.PerformAction();
        }

    }
}
