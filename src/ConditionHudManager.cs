/*
 * Holds inspector-assigned sprites and picks which ones to show for conditions and stats. A
 * condition's backdrop depends only on whether it is beneficial, its foreground only on its
 * status, and a stat maps to its own icon. Statuses with no art (NONE, CLOUDY and anything
 * unlisted) yield null, so callers must handle a missing foreground.
 */
using Combat;
using UnityEngine;
using UnityEngine.UI;

public class ConditionHudManager : MonoBehaviour
{
    [SerializeField]
    private Sprite badBackground;
    [SerializeField]
    private Sprite goodBackground;

    [SerializeField]
    private Sprite deadSprite;
    [SerializeField]
    private Sprite burningSprite;
    [SerializeField]
    private Sprite vampireSprite;
    [SerializeField]
    private Sprite zappySprite;
    
    [SerializeField]
    private Sprite attackStat;
    [SerializeField]
    private Sprite speedStat;
    [SerializeField]
    private Sprite defenseStat;
    [SerializeField]
    private Sprite criticalStat;

    [SerializeField]
    private Sprite attackAction;
    [SerializeField]
    private Sprite moveAction;
    [SerializeField]
    private Sprite defendAction;
    
    [SerializeField]
    private Sprite attackAction_enemy;
    [SerializeField]
    private Sprite moveAction_enemy;
    
    
    
    
    public Sprite GetBackdrop(ConditionEffect conditionEffect)
    {
        // The backdrop comes from the beneficial flag alone, so Boosted and Zappy share a backdrop
        // and, having the same status, also share a foreground.
        return conditionEffect.beneficial ? goodBackground : badBackground;
    }
    
    public Sprite GetForeground(ConditionEffect conditionEffect)
    {
        var conditionStatus = conditionEffect.conditionStatus;
        switch (conditionStatus)
        {
            case ConditionStatus.NONE:
                return null;
            case ConditionStatus.BURNING:
                return burningSprite;
            case ConditionStatus.ZAPPY:
                return zappySprite;
            case ConditionStatus.VAMPIRE:
                return vampireSprite;
            case ConditionStatus.DEAD:
                return deadSprite;
            case ConditionStatus.CLOUDY:
                return null;
            default:
                return null;
        }
    }
    
    public Sprite GetStat(Stat stat)
    {
        switch (stat)
        {
            case Stat.ATTACK:
                return attackStat;
            case Stat.DEFENSE:
                return defenseStat;
            case Stat.SPEED:
                return speedStat;
            // LUCK shares the critical icon with CRITICAL.
            case Stat.LUCK:
                return criticalStat;
            case Stat.CRITICAL:
                return criticalStat;
            // Unlisted stats return null rather than a fallback icon.
            default:
                return null;
        }
    }
}
