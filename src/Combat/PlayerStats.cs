/*
 * Adds BP to a player, kept in step with its slider, and ties the player to their HUD card. A
 * death disables the card's select button, and each end of turn calls CheckBp on every action
 * found on the card's buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Combat
{
    public class PlayerStats : CharacterStats
    {
        public int maxBP;
        [SerializeField] int currentBP;

        public GameObject playerCard;

        [HideInInspector] public Slider bpSlider;

        /// <summary>
        /// Every write refreshes the BP slider when one is assigned; without one, the value is
        /// still stored.
        /// </summary>
        public virtual int CurrentBP 
        { 
            get => currentBP;
            set 
            {
                currentBP = value;
                UpdateBP();
            }
        }

        public override int TakeDamage(int incomingDamage, bool applyDefense)
        {
            int damage = base.TakeDamage(incomingDamage, applyDefense);
            if(IsDead)
            {
                playerCard.GetComponent<PlayerCard>().playerSelect.GetComponent<ButtonInteractable>().ForceDisable(true);
            }
            return damage;
        }

        public void UpdateBP()
        {
            if(bpSlider != null)
                UpdateSlider(bpSlider, maxBP, currentBP);
        }

        /// <summary>
        /// CheckBp runs only after the one-turn stats have been cleared.
        /// </summary>
        public override void EndTurnStats()
        {
            base.EndTurnStats();
            var buttons = playerCard.GetComponent<PlayerCard>().buttons;
            foreach(var button in buttons)
            {
                if(button.TryGetComponent(out Action action))
                    action.CheckBp();
            }
        }

        public GameObject PlayerCard => playerCard;
    }
}
