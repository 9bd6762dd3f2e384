/*
 * Trades defense for offense. It reports a +0.5 damage bonus and a -0.5 modifier to both physical
 * and magical defense, and its start, tick and end hooks do nothing.
 */
using UnityEngine;

public class FrenziedStatus : StatusEffect
{
	private static readonly float DamageBonus = 0.5f;

	private static float PhysicalDefenseModifier = -0.5f;

	private static float MagicalDefenseModifier = -0.5f;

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

	public override float GetPhysicalDefenseModifier()
	{
		return PhysicalDefenseModifier;
	}

	public override float GetMagicalDefenseModifier()
	{
		return MagicalDefenseModifier;
	}
}
