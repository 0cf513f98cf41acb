/*
 * Ally-targeted action that heals the first target by its base damage and reports the healed
 * amount.
 */
using Combat;

public class Heal : Action
{
    private void Start()
    {
        targetType = TargetType.ALLY;
    }

    public override string PerformAction()
    {
        var healRate = targets[0].Heal(baseDamage);
        performActionDialogue = $"{Attacker.characterName} healed {TargetName} for {healRate}.";
        return base.PerformAction();
    }
}
