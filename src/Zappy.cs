/*
 * Beneficial ZAPPY condition with no hook overrides.
 */
using Combat;
using UnityEngine;

public class Zappy : ConditionEffect
{
	public Zappy()
	{
		beneficial = true;
		conditionStatus = ConditionStatus.ZAPPY;
	}
}
