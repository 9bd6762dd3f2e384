/*
 * A status whose turn hooks do nothing and which only reports a fixed -0.5 damage-taken modifier.
 */
using UnityEngine;

public class BarreledStatus : StatusEffect
{
	private static readonly float DamageTakenModifier = -0.5f;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}

	public override float GetDamageTakenModifier()
	{
		return DamageTakenModifier;
	}
}
