/*
 * A single clickable part of an enemy. Damage dealt to a limb always reaches the parent enemy
 * first. A living non-core limb also takes the hit itself and breaks once dead, which can weaken
 * the enemy. Hovering highlights the limb, or every living limb when the core is the target. The
 * health sliders of a logged enemy fade in and out with turns and hover.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Combat
{
    public class LimbStat : CharacterStats, IPointerEnterHandler, IPointerExitHandler
    {
        public EnemyStats parentStat;
        public LimbType limbType;
        public Stat affectedStat;
        public LimbStat brotherLimb;
        public int statReducedBy;
        public Sprite standardState;
        public Sprite highlightedState;
        public Sprite brokenState;
        public float hitChance = 1;
        /// <summary>
        /// Sliders are shown only for enemies whose logged flag is set.
        /// </summary>
        private bool Logged => parentStat.logged;
        private Button limbButton;
        float sliderTransparent = .1f, sliderOpaque = 1;

        [HideInInspector] public bool targetingCore = false;

        /// <summary>
        /// The enemy is hit first, with defense applied; both calls pass true, so the applyDefense
        /// argument does not change the result. The core, or a limb already at zero HP, returns
        /// only the enemy's damage. Otherwise, the limb's own damage is returned, and a limb that
        /// dies breaks.
        /// </summary>
        public override int TakeDamage(int incomingDamage, bool applyDefense)
        {
            AdjustSliderTransparency(sliderOpaque);
            int damage = parentStat.TakeDamage(incomingDamage, true);
            if(limbType == LimbType.CORE || CurrentHP <= 0)
            {
                return damage;
            }
            damage = base.TakeDamage(incomingDamage, true);
            print(IsDead);
            if(IsDead)
            {
                BreakLimb();
            }
            return damage;
        }

        /// <summary>
        /// Range is measured from the parent enemy's cell.
        /// </summary>
        public override int CompareRange(VerticalGrid actionRange)
            =>parentStat.CompareRange(actionRange);

        /// <summary>
        /// Fades the slider back once the turn ends after a hit made it opaque.
        /// </summary>
        public override void EndTurnStats() 
        {
            base.EndTurnStats();
            AdjustSliderTransparency(sliderTransparent);
        }

        /// <summary>
        /// The button shows highlightedState both on hover and when selected. parentStat must be
        /// assigned before this runs, because Logged reads it.
        /// </summary>
        void Awake()
        {
            healthSlider = GetComponentInChildren<Slider>(true);
            limbButton = GetComponent<Button>();
            SpriteState spriteState = GetComponent<Button>().spriteState;
            spriteState.highlightedSprite = highlightedState;
            spriteState.selectedSprite = highlightedState;
            limbButton.spriteState = spriteState;
            ShowHealthSliders(Logged);
        }

        /// <summary>
        /// Sliders are drawn faded by default and turn opaque only on hover or when the limb is
        /// hit.
        /// </summary>
        public override void ShowHealthSliders(bool show)
        {
            base.ShowHealthSliders(show);
            AdjustSliderTransparency(sliderTransparent);
        }
        public void BreakLimb()
        {
            // Paired limbs lower the enemy's stat only once both are broken; a CRITICAL limb instead
            // deals statReducedBy damage to the enemy directly.
            if(brotherLimb == null || brotherLimb.IsDead)
            {
                parentStat.ChangeStat(affectedStat, -statReducedBy);
                if(affectedStat == Stat.CRITICAL)
                {
                    parentStat.TakeDamage(statReducedBy, false);
                }
            }
            changeLimbSprite(gameObject, brokenState);
            limbButton.interactable = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            ChangeAllLimbs(true);
            AdjustSliderTransparency(sliderOpaque);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ChangeAllLimbs(false);
            AdjustSliderTransparency(sliderTransparent);
        }

        /// <summary>
        /// Only non-core limbs of a logged enemy change; each colour keeps its RGB and takes the
        /// new alpha.
        /// </summary>
        public void AdjustSliderTransparency(float alpha)
        {
            if(limbType != LimbType.CORE && Logged)
            {
                Image[] sliderImages = healthSlider.GetComponentsInChildren<Image>();
                foreach(Image sliderImage in sliderImages)
                {
                Color oldColor = sliderImage.color;
                sliderImage.color = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
                }
            }
        }

        /// <summary>
        /// Whole-enemy highlighting happens only in core-targeting mode or over an interactable
        /// core; otherwise, only the button's own sprite state applies.
        /// </summary>
        public void ChangeAllLimbs(bool enter)
        {
            if(targetingCore || (limbType == LimbType.CORE && GetComponent<Button>().interactable))
            {
                foreach(GameObject limb in parentStat.limbs)
                {
                    LimbStat limbStat = limb.GetComponent<LimbStat>();
                    if(!limbStat.IsDead)
                    {
                        if(enter)
                            limbStat.changeLimbSprite(limb, limbStat.highlightedState);
                        else
                            limbStat.changeLimbSprite(limb, limbStat.standardState);
                    }
                }
            }
        }

        public void changeLimbSprite(GameObject limb, Sprite newSprite)
            => limb.GetComponent<Image>().sprite = newSprite;
    }
}
