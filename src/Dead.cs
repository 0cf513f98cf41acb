/*
 * Harmful marker condition with effect type NEITHER and no hook overrides.
 */
using Combat;
using UnityEngine;

public class Dead : ConditionEffect
{
    public Dead()
    {
        effectType = EffectType.NEITHER;
        beneficial = false;
        conditionStatus = ConditionStatus.DEAD;
    }
}
