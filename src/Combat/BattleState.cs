/*
 * Names the phases of a battle, from its start to a win or loss.
 */
namespace Combat
{
    public enum BattleState
    {
        START,
        SELECTMOVE,
        COMBAT,
        WON,
        LOST
    }
}
