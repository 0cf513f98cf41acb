/*
 * Maps a ConditionStatus to a fresh condition object; NONE, CLOUDY and any unlisted status get a
 * plain ConditionEffect with no behaviour, while DEAD, ZAPPY, VAMPIRE and BURNING get their
 * matching subclass.
 */
using Combat;
using UnityEngine;

public static class AfflictCondition
{
	public static ConditionEffect GetCondition(ConditionStatus conditionStatus)
	{
		ConditionEffect condition = new ConditionEffect();
		switch (conditionStatus)
		{
			case ConditionStatus.NONE:
				condition = new ConditionEffect();
				break;
			case ConditionStatus.DEAD:
				condition = new Dead();
				break;
			case ConditionStatus.CLOUDY:
				condition = new ConditionEffect();
				break;
			case ConditionStatus.ZAPPY:
				condition = new Zappy();
				break;
			case ConditionStatus.VAMPIRE:
				condition = new Vampire();
				break;
			case ConditionStatus.BURNING:
				condition = new Burning();
				break;
			
			
		}

		return condition;
	}
}
