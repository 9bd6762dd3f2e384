/*
 * Raises physical defense through a +0.75 modifier returned to callers; its start, tick and end
 * hooks are empty.
 */
using UnityEngine;

public class HardStatus : StatusEffect
{
	private static float PhysicalDefenseModifier = 0.75f;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}

	public override float GetPhysicalDefenseModifier()
	{
		return PhysicalDefenseModifier;
	}
}
