/*
 * Beneficial condition that reports ZAPPY as its status and adds no effect.
 */
using Combat;
using UnityEngine;

public class Boosted : ConditionEffect
{
	public Boosted()
	{
		beneficial = true;
		conditionStatus = ConditionStatus.ZAPPY;
	}
}
