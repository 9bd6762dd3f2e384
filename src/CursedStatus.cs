/*
 * Exposes a public CursedBonus of 0.5; its start, tick and end hooks do nothing.
 */
using UnityEngine;

public class CursedStatus : StatusEffect
{
	public static readonly float CursedBonus = 0.5f;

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
