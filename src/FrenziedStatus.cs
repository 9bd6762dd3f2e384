using UnityEngine;

public class FrenziedStatus : StatusEffect
{
	private static readonly float DamageBonus = 0.5f;

	private static float DefenseModifier = -0.5f;

	private static float SpeedModifier = -0.5f;

	protected override void OnStart()
	{
	}

	protected override void OnTick()
	{
	}

	protected override void OnEnd()
	{
	}

	public override float GetDamageBonus()
	{
		return DamageBonus;
	}

	public override float GetDefenseModifier()
	{
		return DefenseModifier;
	}

	public override float GetSpeedModifier()
	{
		return SpeedModifier;
	}
}
