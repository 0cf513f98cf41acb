/*
 * Combat action with no behaviour beyond the base Action.
 */
namespace Combat
{
    public class Flee : Action
    {

    }
}
