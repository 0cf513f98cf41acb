/*
 * Beneficial VAMPIRE condition whose attack hook only appends a line break to the action's
 * dialogue.
 */
using Combat;
using UnityEngine;
using UnityEngine.UI;

public class Vampire : ConditionEffect
{
    public Vampire()
    {
        beneficial = true;
        conditionStatus = ConditionStatus.VAMPIRE;
    }

    public override void ApplyEffectOnAttack(Action action)
    {
        action.performActionDialogue = action.performActionDialogue + "\n";
    }
}
