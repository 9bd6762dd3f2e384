/*
 * Holds a status effect and its amount as an obscured float, converted from a percentage on
 * creation and saved or loaded as the plain float, effect first.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class StatusEffectEntry
{
	public eStatusEffects Effect;
	public ObscuredFloat Amount;

	public StatusEffectEntry(eStatusEffects _statusEffect, int _extraParam)
	{
		Effect = _statusEffect;
		Amount = GameUtils.PercentToFloatClamped(_extraParam);
	}

	public StatusEffectEntry(EncryptedReader _reader)
	{
		Effect = _reader.ReadEnum<eStatusEffects>();
		Amount = _reader.ReadFloat();
	}

	public void Serialize(EncryptedWriter _writer)
	{
		_writer.Write(Effect);
		_writer.Write((float)Amount);
	}

	public bool HasStatusEffect()
	{
		return Effect != eStatusEffects.None;
	}
}
