using UnityEngine;

public class HardStatus : StatusEffect
{
	private static float DefenseModifier = 0.75f;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}

	public override float GetDefenseModifier()
	{
		return DefenseModifier;
	}
}
