/*
 * Drives one player's card in the battle HUD: its action buttons, a shadow overlay, a strip of
 * condition badges on the mugshot, and the player-select button. Awake gathers every Button under
 * the button grid plus the optional submenu. The enable, show and hide methods then act on that
 * cached list, so buttons added later are not covered.
 */
using System.Linq;
using Combat;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class PlayerCard : MonoBehaviour
{
    private Dictionary<ConditionStatus, GameObject> conditionEffects = new Dictionary<ConditionStatus, GameObject>();
    [SerializeField]
    private GameObject conditionEffect;
    [SerializeField]
    private GameObject shadow;
    [SerializeField]
    private GameObject subMenu;
    [SerializeField]
    private GameObject mugshot;
    
    [SerializeField]
    private GameObject buttonGrid;

    [HideInInspector] 
    public Button[] buttons;
    
    public Button playerSelect;

    private void Awake()
    {
        buttons = buttonGrid.GetComponentsInChildren<Button>();
        if (subMenu != null)
        {
            Button[] subMenus = subMenu.GetComponentsInChildren<Button>();
            buttons = buttons.Concat(subMenus).ToArray();
        }
    }

    public void SetPlayerSelectButton(PlayerStats playerStats)
    {
        playerSelect.GetComponent<PlayerSelectButton>().SetPlayerSelectButton(this, playerStats);
    }
    
    
    /// <summary>
    /// If showing card no button/tool will be displayed. Otherwise, everything is hidden.
    /// </summary>
    public void ShowOrHideCard(bool showCard)
    {
        // The shadow is shown when the card is hidden. Every ToggleView among the buttons is
        // closed either way, while the submenu is closed only when hiding.
        shadow.SetActive(!showCard); 
        foreach (var playerButton in buttons)
        {
            var toggleView = playerButton.GetComponent<ToggleView>();
            if (toggleView != null)
            {
                toggleView.ToggleGameObject(false);
            } 
        }

        if (subMenu != null && !showCard) 
            subMenu.SetActive(false);
    }

    public void SetConditionToCard(ConditionStatus conditionStatus, Sprite newConditionBackground,
        Sprite newConditionForeground)
    {
        
        // This works as a toggle: the first call for a status adds a badge, and the next call for
        // the same status removes it, whatever sprites are passed.
        if (!conditionEffects.ContainsKey(conditionStatus))
        {
            var conditionEffectCopy = Instantiate(conditionEffect, mugshot.transform);
            // The badge prefab's first child holds the foreground image, and the root's Image
            // holds the backdrop.
            var conditionEffectCopyImage = conditionEffectCopy.transform.GetChild(0).gameObject;
            conditionEffectCopy.GetComponent<Image>().sprite = newConditionBackground;
            conditionEffectCopyImage.GetComponent<Image>().sprite = newConditionForeground;
            
            conditionEffects[conditionStatus] = conditionEffectCopy;
        }
        else
        {
            Destroy(conditionEffects[conditionStatus]);
            conditionEffects.Remove(conditionStatus);
        }
    }

    public void EnableButton()
    {
        // Re-applies the button's current interactable state so that a force-disable lock is
        // respected.
        playerSelect.GetComponent<ButtonInteractable>().SetInteractible();
    }
    
    public void EnableButton(bool enable)
    {
        playerSelect.GetComponent<ButtonInteractable>().SetInteractible(enable);
        // Disabling also hides the select button entirely.
        playerSelect.gameObject.SetActive(enable);
    }

    public void MoveMugshotToFront(bool enabled)
    {
        var canvas = mugshot.GetComponent<Canvas>();
        // Turning this off only drops the override; sortingOrder keeps whatever value it had.
        canvas.overrideSorting = enabled;
        if (enabled)
            canvas.sortingOrder = 5;
        
    }

    public void EnableOrDisableButton(bool enable)
    {
        foreach (var button in buttons)
        {
            if (button.GetComponent<ButtonInteractable>() != null)
                button.GetComponent<ButtonInteractable>().SetInteractible(enable);
        }
    }
}
