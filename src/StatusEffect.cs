/*
 * Base for turn-based status effects on a character. Apply builds a fresh effect with its duration
 * taken from the database. Restore rebuilds one from a stream written by Serialize, and Create
 * maps each enum value to its subclass. Each Tick runs one hook, and any damage that hook deals is
 * captured in PendingDamage and returned, tagged with the effect type.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class StatusEffect
{
	protected StatusEffectData Data;

	protected int RemainingTurns;

	protected bool PendingStart;

	protected Character Target;

	protected EffectRecord PendingDamage;

	protected abstract void OnStart();

	protected abstract void OnTick();

	protected abstract void OnEnd();

	private static StatusEffect Create(eStatusEffects status)
	{
		switch (status)
		{
		case eStatusEffects.Barreled:
			return new BarreledStatus();
		case eStatusEffects.Bleeding:
			return new BleedingStatus();
		case eStatusEffects.Blessed:
			return new BlessedStatus();
		case eStatusEffects.Burning:
			return new BurningStatus();
		case eStatusEffects.Concealed:
			return new ConcealedStatus();
		case eStatusEffects.Confused:
			return new ConfusedStatus();
		case eStatusEffects.Cursed:
			return new CursedStatus();
		case eStatusEffects.Dull:
			return new DullStatus();
		case eStatusEffects.Frenzied:
			return new FrenziedStatus();
		case eStatusEffects.Hard:
			return new HardStatus();
		case eStatusEffects.Infested:
			return new InfestedStatus();
		case eStatusEffects.Poisoned:
			return new PoisonedStatus();
		case eStatusEffects.Sick:
			return new SickStatus();
		case eStatusEffects.Soft:
			return new SoftStatus();
		case eStatusEffects.Stunned:
			return new StunnedStatus();
		case eStatusEffects.Witty:
			return new WittyStatus();
		default:
			return null;
		}
	}

	public static StatusEffect Apply(Character target, eStatusEffects status)
	{
		StatusEffect statusEffect = Create(status);
		statusEffect.Initialize(target, status, null);
		return statusEffect;
	}

	/// <summary>
	/// The type tag is read first because it is the first value Serialize writes; Initialize then
	/// reads the remaining fields.
	/// </summary>
	public static StatusEffect Restore(Character target, EncryptedReader reader)
	{
		eStatusEffects status = reader.ReadEnum<eStatusEffects>();
		StatusEffect statusEffect = Create(status);
		statusEffect.Initialize(target, status, reader);
		return statusEffect;
	}

	public virtual void Initialize(Character target, eStatusEffects status, EncryptedReader reader)
	{
		Data = StatusDatabase.GetEffect(status);
		Target = target;
		// A null reader means a brand-new effect: it gets the full duration, and OnStart is still
		// pending.
		if (reader == null)
		{
			RemainingTurns = Data.Duration;
			PendingStart = true;
		}
		else
		{
			RemainingTurns = reader.ReadInt();
			PendingStart = reader.ReadBool();
		}
	}

	/// <summary>
	/// The field order must match Initialize; subclass overrides append their own fields after
	/// these.
	/// </summary>
	public virtual void Serialize(EncryptedWriter writer)
	{
		writer.Write(Data.Status);
		writer.Write(RemainingTurns);
		writer.Write(PendingStart);
	}

	public eStatusEffects GetEffectType()
	{
		return Data.Status;
	}

	public EffectRecord Tick()
	{
		PendingDamage = null;
		// The start call does not use up a turn of duration.
		if (PendingStart)
		{
			PendingStart = false;
			OnStart();
		}
		else
		{
			// Example: a duration of 3 gives OnStart, then OnTick at 2, OnTick at 1, and OnEnd
			// plus removal at 0 on the following calls; a duration of 0 ends on the first call
			// after start.
			if (RemainingTurns > 0)
			{
				RemainingTurns--;
			}
			if (RemainingTurns == 0)
			{
				OnEnd();
				Target.RemoveStatusEffect(Data.Status);
			}
			else
			{
				OnTick();
			}
		}
		if (PendingDamage != null)
		{
			PendingDamage.StatusEffect = Data.Status;
		}
		return PendingDamage;
	}

	public virtual float GetPhysicalDefenseModifier()
	{
		return 0f;
	}

	public virtual float GetMagicalDefenseModifier()
	{
		return 0f;
	}

	public virtual float GetDamageBonus()
	{
		return 0f;
	}

	public virtual float GetDamageTakenModifier()
	{
		return 0f;
	}

	protected void ApplyDamage(int damage)
	{
		// Alive state is sampled before the damage, so WasKilled is set only for the hit that
		// actually killed the target.
		bool wasAlive = Target.IsAlive();
		PendingDamage = new EffectRecord(Target);
		PendingDamage.DisplayMode = EffectRecord.eNumberDisplayModes.Damage;
		PendingDamage.Amount = (ObscuredInt)damage;
		Target.TakeDamage(PendingDamage.Amount);
		if (wasAlive && !Target.IsAlive())
		{
			PendingDamage.WasKilled = true;
		}
	}

	protected void ApplyPercentDamage(float percent)
	{
		ApplyDamage(GameUtils.RoundToInt(percent * (int)Target.GetMaxHealth()));
	}

	protected void ApplyClampedDamage(float percent)
	{
		// Uses current health clamped to 1..999: 6% of 20000 is 1200, which is capped at 999; 6%
		// of 5 is 0.3, which is raised to 1.
		int damage = GameUtils.ClampInt(GameUtils.RoundToInt(percent * (int)Target.GetHealth()), 1, 999);
		ApplyDamage(damage);
	}

	public bool HasLiveTarget()
	{
		return Target != null && Target.IsAlive();
	}
}
