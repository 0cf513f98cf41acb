using UnityEngine;

namespace Combat
{
    public class Attack : Action
    {
        string descriptionTemplate;

        // Start is called before the first frame update
        void Start()
        {
            selectionDialogue = "Select the enemy to attack!";
        }

        public override void SetAttacker(CharacterStats characterStats)
        {
            base.SetAttacker(characterStats);
            // The description template takes the attacker's attack as its {0} placeholder; it is
            // kept, so each call shows the attacker's current attack.
            if (descriptionTemplate == null)
                descriptionTemplate = this.ActionDescription;
            this.ActionDescription = string.Format(descriptionTemplate, Attacker.Attack);
        }

        public override string PerformAction()
        {
            var thisTarget = targets[0];
            var dmg = baseDamage;
            // Item attacks, and attacks with no attacker, use only their base damage.
            if(attackType != AttackType.ITEM && Attacker != null)
            {
                dmg += Attacker.Attack;
            }

            var isCritical = LuckyChance();
            if (isCritical)
            {
                // A lucky roll turns into a critical for players but an automatic miss for
                // enemies, ending the action without damage.
                if (Attacker is PlayerStats)
                {
                    dmg = GetCriticalHit(dmg);
                }
                else
                {
                    performActionDialogue = "Hot dog, " + Attacker.characterName + " missed the attack!";
                    return performActionDialogue;
                }
            }

            resultingDamage = thisTarget.TakeDamage(dmg, applyDefense);

            // A TRAP attack keeps the trap message that the base class builds.
            if(attackType != AttackType.TRAP)
                performActionDialogue = Attacker.characterName + " attacked " + TargetName + " for " + resultingDamage + ".";

            if(isCritical)
                performActionDialogue = "Sick, critical hit! " + performActionDialogue;

            // The base call appends limb death messages and spends BP after the damage has been
            // dealt.
            return base.PerformAction();
        }
    }
}
