/*
 * Applies each target's turn-time conditions and gathers one dialogue line per effect, then
 * empties its own target list before the base step.
 */
namespace Combat
{
    public class ConditionAction : Action
    {
        public override string PerformAction()
        {
            performActionDialogue = "";
            foreach (var target in targets)
            {
                foreach (var condition in target.conditionEffects)
                {

                    // Only ONTURN conditions take effect at turn time; each adds one line of
                    // dialogue.
                    if (condition.conditionStatus != ConditionStatus.NONE && condition.effectType == EffectType.ONTURN)
                    {
                        
                        condition.ApplyEffectOnTurn(target);
                        performActionDialogue += condition.actionDialogue + "\n";
                    }
                    
                }
            }
            // A new empty list replaces targets, so the base limb check finds no target and the
            // list the caller handed in is left untouched.
            targets = new System.Collections.Generic.List<CharacterStats>();
            return base.PerformAction();
        }
    }
}
