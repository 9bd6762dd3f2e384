/*
 * Poison damage that ramps up each turn. Start sets the rate to 3; every tick, including the one
 * at the end, adds 1 and then deals RawRate times the new rate.
 */
using UnityEngine;

public class PoisonedStatus : StatusEffect
{
	private int damageRate;

	private static int StartDamageRate = 3;

	private static int DamageRateIncrement = 1;

	public override void Serialize(EncryptedWriter writer)
	{
		base.Serialize(writer);
		writer.Write(damageRate);
	}

	public override void Initialize(Character target, eStatusEffects status, EncryptedReader reader)
	{
		base.Initialize(target, status, reader);
		if (reader != null)
		{
			// Read in the same order Serialize writes it, after the base fields, so a restored
			// poison resumes its ramp.
			damageRate = reader.ReadInt();
		}
	}

	protected override void OnStart()
	{
		damageRate = StartDamageRate;
	}

	protected override void OnTick()
	{
		damageRate += DamageRateIncrement;
		ApplyDamage(GameUtils.RoundToInt((float)GameBalance.RawRate * damageRate));
	}

	protected override void OnEnd()
	{
		OnTick();
	}
}
