/*
 * Harmful per-turn condition: each turn it deals a fixed 1 damage to the afflicted character and
 * puts the amount actually taken into its dialogue.
 */
using Combat;
using UnityEngine;

public class Burning : ConditionEffect
{
    public Burning()
    {

        conditionStatus = ConditionStatus.BURNING;
        effectType = EffectType.ONTURN;
        beneficial = false;
        damage = 1;
    }
    public override void ApplyEffectOnTurn(CharacterStats defender)
    {
        targetName = defender.characterName;
        var damageTaken = defender.TakeDamage(damage, true);
        actionDialogue = $"{targetName} is on fire and took {damageTaken} burning damage!";
    }
}
