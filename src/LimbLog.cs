/*
 * Fills a limb info panel from a LimbStat: its name, health, the stat it affects, its description
 * with hit chance, and its icons. Paired limbs (those with a brother limb) are shown as one plural
 * entry, with a second icon cloned beside the first.
 */
using Combat;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

public class LimbLog : MonoBehaviour
{
    public TMP_Text limbName;
    public TMP_Text limbHealth;
    public TMP_Text limbType;
    public TMP_Text limbDescription;

    public Image TypeIcon;
    public Image limbIcon;

    public GameObject limbGroup;

    public GameObject limbLog;

    public void UpdateUI(LimbStat limb, ConditionHudManager conditionManager)
    {
        UpdateText(limb);
        UpdateIcon(conditionManager.GetStat(limb.affectedStat), limb);
    }

    
    private void UpdateText(LimbStat limb)
    {
        limbName.text = limb.characterName;
        limbHealth.text = limb.maxHP.ToString();
        if (limb.brotherLimb != null)
        {

            // Paired names are reduced to a plural: with a parent named Robot, "Robot's left arm"
            // becomes "arms", then "Arms" after sentence casing.
            limbName.text = limbName.text.Replace($"{limb.parentStat.name}'s ", "");
            limbName.text = limbName.text.Replace("left ", "");
            limbName.text = limbName.text.Replace("right ", "");
            limbName.text = limbName.text + "s";
        }
        limbName.text = 
            SentenceCase(limbName.text);
        
        // Limb types other than CRITICAL and STAT show "???".
        string whatStatItAffects = "???";
        
        if (limb.limbType == LimbType.CRITICAL)
        {
            whatStatItAffects = limb.limbType.ToString();
        }else if (limb.limbType == LimbType.STAT)
        {
            whatStatItAffects = limb.affectedStat.ToString();
        }

        whatStatItAffects = SentenceCase(whatStatItAffects) + "!";
        limbType.text = whatStatItAffects;
        
        // The cast truncates: 0.755 gives 75, which is shown as "75% Hit Chance!".
        int hitChance = (int)(limb.hitChance * 100);

        limbDescription.text = limb.logDescription + "\n" + hitChance + "% Hit Chance!";
    }

    private void UpdateIcon(Sprite sprite, LimbStat limb)
    {
        getLimbSprite(limbIcon, limb);
        
        TypeIcon.sprite = sprite;
        
        if (limb.brotherLimb != null)
        {
            // Each call clones a new icon for the brother limb into the group.
            var brotherImage = Instantiate(limbIcon, limbGroup.transform);
            getLimbSprite(brotherImage, limb.brotherLimb);
            brotherImage.name = "AAAAAAAAAAH";
        }
    }

    private void getLimbSprite(Image currentLimbIcon, LimbStat limb)
    {
        Image limbImage = limb.gameObject.GetComponent<Image>();
        currentLimbIcon.sprite = limbImage.sprite;
        // The icon is sized to twice the sprite's pixel size, so 16x24 becomes 32x48.
        currentLimbIcon.rectTransform.sizeDelta = new Vector2(limbImage.sprite.rect.width * 2, limbImage.sprite.rect.height * 2);
    }

    private string SentenceCase(string currentString)
    {
        // Lowercases everything and capitalises only the first letter, so "ATTACK" becomes
        // "Attack".
        return currentString.ToLower().FirstCharacterToUpper();
    }
}
