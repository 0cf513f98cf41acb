/*
 * Shows a button's description in the HUD dialogue when the pointer enters it, once a HUDManager
 * has been assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Combat
{
    public class ButtonDescription : MonoBehaviour, IPointerEnterHandler
    {
        private HUDManager hudManager;
        
        public string actionDescription;

        public HUDManager HudManager
        {
            private get
            {
                return hudManager;
            }
            set
            {
                hudManager = value;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Hovers are ignored on objects without a Button or before HudManager is set.
            if (gameObject.GetComponent<Button>() != null && hudManager != null)
            {
                // An empty description is filled once from the button's Action component and kept,
                // so later hovers reuse it.
                if (actionDescription.Equals(""))
                {
                    actionDescription = GetComponent<Action>().ActionDescription;
                }
                hudManager.PrintDialogue(actionDescription);
            }
        }
    }
}
