/*
 * A marker status whose start, tick and end hooks do nothing.
 */
using UnityEngine;

public class ConfusedStatus : StatusEffect
{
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
