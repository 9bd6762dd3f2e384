/*
 * Deals 6% of the target's current health, clamped to 1..999, on start, on each tick and at the
 * end.
 */
using UnityEngine;

public class BleedingStatus : StatusEffect
{
	private static float HealthPercent = 0.06f;

	protected override void OnStart()
	{
		OnTick();
	}

	protected override void OnTick()
	{
		ApplyClampedDamage(HealthPercent);
	}

	protected override void OnEnd()
	{
		OnTick();
	}
}
