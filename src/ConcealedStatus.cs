/*
 * Exposes a public ConcealedBonus of 0.5; its start, tick and end hooks do nothing.
 */
using UnityEngine;

public class ConcealedStatus : StatusEffect
{
	public static readonly float ConcealedBonus = 0.5f;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}
}
