/*
 * Filler action that says a random line from the attacker's funny dialogue list, if it has any.
 */
using Combat;
using UnityEngine;

public class Nothing : Action
{
    public override string PerformAction()
    {
        int arrayLength = Attacker.funnyDialoge.Length;
        if (arrayLength > 0)
        {
            performActionDialogue = Attacker.funnyDialoge[Random.Range(0, arrayLength)];
        }
        return base.PerformAction();
    }
}
