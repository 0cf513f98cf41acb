using UnityEngine;

namespace Combat
{
    public class Defend : Action
    {
        int ExtraDefense
        {
            get
            {
                // Half the defense, rounded down, with a minimum of 1; e.g. 5 gives 2 and 1 gives
                // 1.
                var extraDefense = Attacker.Defense/2;
                if (extraDefense <= 0) extraDefense = 1;
                return extraDefense;
            }
        }

        public override void SetAttacker(CharacterStats characterStats)
        {
            base.SetAttacker(characterStats);
            this.ActionDescription = string.Format(ActionDescription, ExtraDefense);
        }

        public override string PerformAction()
        {
            int defenseModifier = ExtraDefense;
            // The bonus goes to the target's one-turn defense, so the defender can protect someone
            // else.
            targets[0].defenseOneTurn += defenseModifier;
            
            performActionDialogue = Attacker.characterName + " defended " + TargetName + " for " + defenseModifier + " extra defense!";
            return base.PerformAction();

            
        }
    }
}
