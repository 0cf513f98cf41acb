/*
 * Fills the scan panel for one character. ScanEnemy shows the panel, sets the artwork at double
 * the sprite size, shows max HP and name, builds the limb entries and stat lines, and adds a row
 * for each enemy action, returning the character's log description as dialogue. Limb stat
 * reductions are summed without counting a brother limb twice, and the shown attack, defense and
 * speed subtract those sums from the base values. ResetScanLog destroys the generated limb and
 * attack rows and clears the limb list; without it between scans, entries from an earlier scan
 * remain.
 */
using System.Collections.Generic;
using System.Linq;
using Combat;
using UnityEngine;

public class ScanLog : MonoBehaviour
{
    [SerializeField] private ConditionHudManager conditionManager;

    /// <summary>
    /// Null when the scanned character is not an EnemyStats.
    /// </summary>
    public EnemyStats EnemyStats => currentCharacter as EnemyStats;
    /// <summary>
    /// Non-brother limbs gathered by SetUpLimbStats; IsBrotherLimb checks against this list while
    /// it is still being filled.
    /// </summary>
    private List<GameObject> limbs = new List<GameObject>();

    [SerializeField] GameObject badGuyFrame,  limbsGroup, limbLog, attackFrame;
    [SerializeField] UnityEngine.UI.Image characterArtwork;
    [SerializeField] TMPro.TMP_Text attackText, defenseText, speedText, healthText, nameText;
    CharacterStats currentCharacter;

    public string ScanEnemy(CharacterStats currentCharacter)
    {
        gameObject.SetActive(true);
        this.currentCharacter = currentCharacter;

        characterArtwork.sprite = currentCharacter.characterArtwork;
        // Shown at twice the sprite's pixel rect, so a 64x48 sprite appears at 128x96.
        characterArtwork.rectTransform.sizeDelta = new Vector2(characterArtwork.sprite.rect.width * 2, characterArtwork.sprite.rect.height * 2);

        // Health shows the maximum HP, not the current HP.
        healthText.text = currentCharacter.maxHP.ToString();
        nameText.text = currentCharacter.characterName;

        SetLimbs();

        GetAttacks();
        return currentCharacter.logDescription;
    }

    public void ResetScanLog()
    {
        limbs = new List<GameObject>();
        currentCharacter = null;
        foreach (Transform child in limbsGroup.transform)
        {
            Destroy(child.gameObject);
        }
        // The attack rows go too; child 0 is their template.
        for (int i = 1; i < attackFrame.transform.childCount; i++)
        {
            Destroy(attackFrame.transform.GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
    }

    public void GetAttacks()
    {
        // Characters that are not enemies get an empty array and so no rows.
        Action[] actions = EnemyStats != null ? EnemyStats.actionPoolGameobject.GetComponents<Action>() : new Action[0];
        GameObject attackTemplate = attackFrame.transform.GetChild(0).gameObject;
        attackTemplate.SetActive(true);
        if (actions.Count() > 0)
        {
            foreach (var action in actions)
            {
                // Actions of type Nothing get no row.
                if (action is not Nothing)
                {
                    // Each row is a clone of child 0 and expects an Image on its first child and a
                    // text on its second.
                    Transform newAttack = Instantiate(attackTemplate, attackFrame.transform).transform;
                    newAttack.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = action.actionImage;
                    newAttack.GetChild(1).GetComponent<TMPro.TMP_Text>().text = action.actionName + ": " + action.ActionDescription;
                }
            }
        }

        // The template is shown while cloning and hidden after, so the clones stay visible while
        // the template row does not show.
        attackTemplate.SetActive(false);
    }

    private void SetUpLimbStats()
    {
        int limbAttackReduction = 0;
        int limbSpeedReduction = 0;
        int limbDefenseReduction = 0;

        if (EnemyStats != null)
        {
            foreach (var thisLimb in EnemyStats.limbs) // Counts ll limb stats reductions, discludes brother limbs to avoid double counting;
            {
                LimbStat limbStat = thisLimb.GetComponent<LimbStat>();
                // List order matters: a limb is skipped only when its brother was added earlier,
                // so of each pair only the first counts.
                if (!IsBrotherLimb(limbStat))
                {
                    // Only attack, speed and defense are summed; other stats, such as luck or
                    // critical, do not change the display.
                    switch (limbStat.affectedStat)
                    {
                        case Stat.ATTACK:
                            limbAttackReduction += limbStat.statReducedBy;
                            break;
                        case Stat.SPEED:
                            limbSpeedReduction += limbStat.statReducedBy;
                            break;
                        case Stat.DEFENSE:
                            limbDefenseReduction += limbStat.statReducedBy;
                            break;
                    }
                    limbs.Add(thisLimb);    // Ultimately gets the non-brother limbs for display on Badguy frame
                }
            }
        }

        // For characters that are not enemies the sums stay 0, so base stats show unchanged.
        AddLimbsToText(currentCharacter.baseAttack, limbAttackReduction, attackText);
        AddLimbsToText(currentCharacter.baseDefense, limbDefenseReduction, defenseText);
        AddLimbsToText(currentCharacter.baseSpeed, limbSpeedReduction, speedText);
    }

    private void AddLimbsToText(int baseStat, int limbStat, TMPro.TMP_Text statText)
    {
        // Shows base minus reduction, with the reduction in brackets on the next line: base attack
        // 10 with limbs worth 3 shows 7 and (3). A zero reduction shows no brackets.
        var displayedStat = baseStat - limbStat;
        statText.text = displayedStat.ToString();
        if (limbStat > 0 ) statText.text += "\n (" + limbStat.ToString() + ")";
    }

    private bool IsBrotherLimb(LimbStat limbStat)
    {
        if (limbStat.brotherLimb != null)
        {
            var brother = limbStat.brotherLimb.gameObject;
            // Compares GameObjects, because limbs holds GameObjects rather than LimbStat
            // components.
            return limbs.Contains(brother);
        }

        return false;
    }

    private void SetLimbs()
    {
        SetUpLimbStats();
        foreach (var limb in limbs) //creates a the limb art with name and damage
        {
            LimbStat limbStat = limb.GetComponent<LimbStat>();
            // The CORE limb still counts toward stat reductions but gets no entry in the limb
            // display.
            if (limbStat.limbType != LimbType.CORE)
            {
                Instantiate(limbLog, limbsGroup.transform).GetComponent<LimbLog>().UpdateUI(limbStat, conditionManager);
            }
        }

    }
}
