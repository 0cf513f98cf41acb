/*
 * Base condition type: subclasses set their status and flags in constructors and override the turn
 * or attack hooks, which do nothing here.
 */
using System.Collections.Generic;
using Combat;
using UnityEngine;

public class ConditionEffect
{
	public EffectType effectType;
	public bool beneficial = true;
	
	/// <summary>
	/// Read by per-turn subclasses such as Burning.
	/// </summary>
	protected int damage;
	
	public Dictionary<string, Sprite> loadedSprites = new Dictionary<string, Sprite>();
	
	
	public string targetName;

	
	public string actionDialogue = "This condition hasn't been set yet.";
	
	public ConditionStatus conditionStatus;

	public virtual void ApplyEffectOnTurn(CharacterStats defender)
	{
		
	}

	public virtual void ApplyEffectOnAttack(Action action)
	{
		
	}
	
	
}
