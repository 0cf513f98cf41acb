/*
 * Labels a UI button with one player's character name and brings that player's card mugshot to the
 * front while the pointer hovers over it. SetPlayerSelectButton must run before any hover, because
 * the pointer handlers use the stored card.
 */
using Combat;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class PlayerSelectButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    private PlayerCard playerCard;
    public PlayerStats playerStats;

    public void SetPlayerSelectButton(PlayerCard playerCard, PlayerStats playerStats)
    {
        this.playerCard = playerCard;
        this.playerStats = playerStats;
        
        GetComponentInChildren<TMP_Text>().text = playerStats.characterName;

        ButtonDescription buttonDescription = GetComponent<ButtonDescription>();
        // The current description is the format template, and its placeholder is replaced with the
        // character name.
        buttonDescription.actionDescription = string.Format(buttonDescription.actionDescription, playerStats.characterName);
    }
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        playerCard.MoveMugshotToFront(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        playerCard.MoveMugshotToFront(false);
    }
}
