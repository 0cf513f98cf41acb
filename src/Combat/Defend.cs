/*
 * Adds a one-turn defense bonus to the first target, worth half the attacker's defense and at
 * least 1, and formats that amount into the description whenever an attacker is bound.
 */
using UnityEngine;

namespace Combat
{
    public class Defend : Action
    {
        string descriptionTemplate;

        int ExtraDefense
        {
            get
            {
                // Integer division: defense 7 gives 3, and defense 0 or 1 gives 0, which is raised
                // to 1.
                var extraDefense = Attacker.Defense/2;
                if (extraDefense <= 0) extraDefense = 1;
                return extraDefense;
            }
        }

        public override void SetAttacker(CharacterStats characterStats)
        {
            base.SetAttacker(characterStats);
            // The first description is kept as the template, so later calls reformat from the
            // original placeholder text.
            if (descriptionTemplate == null)
                descriptionTemplate = ActionDescription;
            this.ActionDescription = string.Format(descriptionTemplate, ExtraDefense);
        }

        public override string PerformAction()
        {
            int defenseModifier = ExtraDefense;
            targets[0].defenseOneTurn += defenseModifier;
            
            performActionDialogue = Attacker.characterName + " defended " + TargetName + " for " + defenseModifier + " extra defense!";
            return base.PerformAction();

            
        }
    }
}
