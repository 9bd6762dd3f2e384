/*
 * Weakens attacks with a -0.25 damage bonus returned to callers; its turn hooks are empty.
 */
using UnityEngine;

public class SickStatus : StatusEffect
{
	private static readonly float DamageBonus = -0.25f;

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
}
