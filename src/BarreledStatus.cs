using UnityEngine;

public class BarreledStatus : StatusEffect
{
	private static readonly float HealthModifier = -0.5f;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}

	public override float GetHealthModifier()
	{
		return HealthModifier;
	}
}
