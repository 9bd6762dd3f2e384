/*
 * Resolves one combat action from an attacker against a list of targets and applies the outcome.
 * Execute records the attacker and lets subclasses adjust the targets. It then takes visuals and
 * status entries from the item or the skill and rolls one source-failure check. Each target is
 * resolved into an EffectRecord inside an EffectBatch, and ProcessResults then applies damage,
 * healing and status changes. Most getters treat the action as friendly when SourceItem is set and
 * as hostile otherwise. SourceFailed and sourceCharacter are overwritten on each Execute call.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;
using UnityEngine;

public abstract class CombatAction
{
	/// <summary>
	/// When non-null, this marks the action as item-sourced (Friendly) for every getter that
	/// branches on GetSourceCharacterType.
	/// </summary>
	protected ItemActive SourceItem;
	protected Skill SourceSkill;
	/// <summary>
	/// Rolled once per Execute and shared by every target in that batch.
	/// </summary>
	protected bool SourceFailed;
	private Character sourceCharacter;
	
	public CombatAction()
	{
		sourceCharacter = null;
		SourceItem = null;
		SourceSkill = null;
	}

	/// <summary>
	/// ResolveTarget clamps every final amount, heals included, to the range -999..999.
	/// </summary>
	private static readonly int MaxAmount = 999;

	/// <summary>
	/// Hook run by Execute before any record is built. The loop reads targets.Count afterwards, so
	/// an override may change the list in place.
	/// </summary>
	public virtual void PrepareTargets(List<Character> targets)
	{
		
	}
	
	public EffectBatch Execute(Character attacker, List<Character> targets)
	{
		sourceCharacter = attacker;
		PrepareTargets( targets );
		
		EffectBatch batch = new EffectBatch(this);	
		EffectSet visuals = null;
		List<StatusEffectEntry> effects = null;
		
		// A friendly attacker activates and reads SourceItem, and a hostile one reads SourceSkill.
		// Any other faction leaves visuals and effects null.
		switch (attacker.GetFaction())
		{
		case Character.Faction.Friendly:
			SourceItem.OnActivated();
			visuals = SourceItem.GetEffects();
			effects = SourceItem.GetEnchantmentFunctionalList();
			break;
				
		case Character.Faction.Hostile:
			visuals = SourceSkill.Effects;
			effects = SourceSkill.Parts;
			break;
		}
		
		// A false result from the attacker's roll makes the whole action fail against every
		// target.
		SourceFailed = !attacker.NextCursedOutcome();
		
		for (ObscuredInt i = 0; i < targets.Count; i++)
		{
			// The record is added before ResolveTarget runs, so batch.Results[i] always matches
			// targets[i].
			batch.Results.Add(new EffectRecord(targets[i]));
			ResolveTarget(attacker, targets[i], batch.Results[i], visuals, effects);
		}
		
		// Changes are applied only after every target is resolved, so all calculations see target
		// state from before this action.
		ProcessResults(batch);
		
		return batch;
	}
	
	/// <summary>
	/// Fills one record: element and relation, outcome, amount, display mode and, on success,
	/// status effects. Nothing is applied to the target here.
	/// </summary>
	private void ResolveTarget(Character attacker, Character target, EffectRecord record, EffectSet visuals, List<StatusEffectEntry> effects)
	{
		ObscuredFloat multiplier = 1f;
		eElementRelations relation = eElementRelations.Neutral;
		
		// Only offensive actions use element relations. Others keep multiplier 1 and Neutral.
		if (IsOffensive())
		{
			ApplyElementRelation( target, ref multiplier, ref relation );
		}
		
		record.Element = GetSourceElement();
		record.ElementRelation = relation;
		record.Visuals = visuals;
		
		if (SourceFailed)
		{
			record.Outcome = EffectRecord.eOutcomeModes.FailBySource;
		}
		else
		{
			if (!IsOffensive())
			{
				// A negative amount means healing in ProcessResults. Defense, multipliers and the
				// target's evasion roll are skipped.
				record.Amount = -CalculateAttackPower( attacker );
			}
			else
			{
				// A false result from the target's roll means the hit is evaded and no amount is
				// set.
				if (!target.NextConcealedOutcome())
				{
					record.Outcome = EffectRecord.eOutcomeModes.FailByTarget;
				}
				else
				{
					record.Amount = CalculateAttackPower( attacker );
					
					ObscuredInt defense = 0;
					
					switch (GetSourceDamageType())
					{
					case eDamageTypes.Physical:
						defense = target.GetEffectivePhysicalDefense();
					break;
					
					case eDamageTypes.Magical:
						defense = target.GetEffectiveMagicalDefense();
					break;
					}

					// Example: power 50 and defense 20 give 30, a multiplier of 1.5 gives 45, and
					// a damage-taken modifier of 0.2 gives RoundToInt(1.2 * 45) = 54. Unique_Fist
					// ignores defense and varies its power by 0.2 instead.
					if (SourceItem != null && SourceItem.GetItemActiveClass() == ActiveItems.eItemActiveClasses.Unique_Fist)
					{
						record.Amount = RandomSource.VaryInt( record.Amount, 0.2f);
					}
					else
					{
						record.Amount = record.Amount - defense;
					}
					
					// Defense above power would leave zero or negative damage, so the hit is
					// raised to at least 1 before scaling.
					if (record.Amount < 1)
					{
						record.Amount = 1;
					}
					
					record.Amount = GameUtils.RoundToInt( multiplier * record.Amount );
					record.Amount = GameUtils.RoundToInt( ( 1f + target.GetTotalDamageTakenModifier() ) * record.Amount );
					
					// A multiplier below 1 or a negative damage-taken modifier can round the
					// scaled value down to 0, so it is floored again.
					if (record.Amount < 1)
					{
						record.Amount = 1;
					}
					
					if (GetSourceCharacterType() == Character.Faction.Friendly && SourceItem.IsWeapon())
					{
						record.SourceElement = GetSourceElement();
					}
				}
			}
		}
		
		record.Amount = GameUtils.ClampInt( record.Amount, -MaxAmount, MaxAmount );
		
		record.DisplayMode = GetNumberDisplayMode( record );
		
		// A failed source or an evaded hit changes the outcome, so no status effects are rolled
		// for it.
		if (record.Outcome == EffectRecord.eOutcomeModes.Success)
		{			
			ApplyStatusEffects( target, record, effects );
		}
	}
	
	/// <summary>
	/// Entries with a status effect make the target immune when its modifier is 1 or more;
	/// otherwise TryHit decides whether the effect lands. The lists are only recorded here, and the
	/// label reads like "Name message Effect|glyph Effect|glyph|!".
	/// </summary>
	protected virtual void ApplyStatusEffects(Character target, EffectRecord record, List<StatusEffectEntry> effects)
	{
		for (ObscuredInt i = 0; i < effects.Count; i++)
		{
			if (effects[i].HasStatusEffect())
			{
				if (target.GetEffectModifier(effects[i].Effect) >= 1f)
				{
					record.ImmuneEffects.Add(effects[i].Effect);
				}
				else if (target.TryHit(effects[i]))
				{
					record.AddedEffects.Add(effects[i].Effect);
				}
			}
		}
		
		// When any effect was resisted, the label reports only the immunities, even if other
		// effects landed.
		if (!ComponentExtensions.IsEmpty(record.ImmuneEffects))
		{
			record.Label = target.GetName() + " " + ComponentExtensions.ToDisplayText(this, EnumKey.MessageBattleStatusImmune) + " ";
			
			for (ObscuredInt j = 0; j < record.ImmuneEffects.Count; j++)
			{
				if (j > 0)
				{
					record.Label = record.Label + " ";
				}
				
				record.Label = record.Label + StatusDatabase.GetEffectName(record.ImmuneEffects[j]) + "|" + GlyphTables.GetStatusEffectGlyph(record.ImmuneEffects[j]);
			}
			
			record.Label += "|!";
		}
		else if (!ComponentExtensions.IsEmpty(record.AddedEffects))
		{
			record.Label = target.GetName() + " " + ComponentExtensions.ToDisplayText(this, EnumKey.MessageBattleStatusInflicted) + " ";

			for (ObscuredInt j = 0; j < record.AddedEffects.Count; j++)
			{
				if (j > 0)
				{
					record.Label = record.Label + " ";
				}
				
				record.Label = record.Label + StatusDatabase.GetEffectName(record.AddedEffects[j]) + "|" + GlyphTables.GetStatusEffectGlyph(record.AddedEffects[j]);
			}
				
			record.Label += "|!";
		}
	}

	/// <summary>
	/// Only SourceItem decides this: without an item the action counts as Hostile whether or not
	/// SourceSkill is set.
	/// </summary>
	public Character.Faction GetSourceCharacterType()
	{
		if (SourceItem != null)
		{
			return Character.Faction.Friendly;
		}

		return Character.Faction.Hostile;
	}

	public ItemActive GetSourceItem()
	{
		return SourceItem;
	}

	public Skill GetSourceSkill()
	{
		return SourceSkill;
	}
	
	public bool IsOffensive()
	{
		switch (GetSourceCharacterType())
		{
		case Character.Faction.Friendly:
			return SourceItem.IsOffensive();
				
		case Character.Faction.Hostile:
			return SourceSkill.IsOffensive();
		}

		return true;
	}
	
	/// <summary>
	/// A positive amount damages and a negative one heals by its magnitude, while zero changes no
	/// health. Cures are removed before new effects are applied.
	/// </summary>
	protected void ProcessResults(EffectBatch batch)
	{
		for (ObscuredInt i = 0; i < batch.Results.Count; i++)
		{
			EffectRecord record = batch.Results[i];

			// Taken before any change, so WasKilled is set only for targets this action took from
			// alive to dead.
			ObscuredBool wasAlive = record.Target.IsAlive();

			if (record.Amount > 0)
			{
				record.Target.TakeDamage( record.Amount );
			}

			if (record.Amount < 0)
			{
				record.Target.Heal( -record.Amount );
			}
			
			for (ObscuredInt j = 0; j < record.CuredEffects.Count; j++)
			{
				record.Target.RemoveStatusEffect( record.CuredEffects[j] );
			}
			
			for (ObscuredInt k = 0; k < record.AddedEffects.Count; k++)
			{
				record.Target.ApplyStatusEffect( record.AddedEffects[k] );
			}

			// Hostile targets are marked as touched by every source except a Unique_Fist item.
			if (GetSourceItem() == null || GetSourceItem().GetItemActiveClass() != ActiveItems.eItemActiveClasses.Unique_Fist)
			{
				if (record.Target.IsHostile())
				{
					((CharacterEnemy) record.Target).MarkTouched();
				}
			}
			
			if (wasAlive && !record.Target.IsAlive())
			{
				record.WasKilled = true;
			}
		}
	}

	/// <summary>
	/// Heroes work out their own relation and multiplier. For enemies both come from GameState
	/// tables using the enemy's element, and other factions leave them unchanged.
	/// </summary>
	protected void ApplyElementRelation(Character target, ref ObscuredFloat multiplier, ref eElementRelations relation)
	{
		eElements element = GetSourceElement();
		
		switch (target.GetFaction())
		{
		case Character.Faction.Friendly:
			((CharacterHero)target).GetElementRelation(element, ref multiplier, ref relation);
		break;
				
		case Character.Faction.Hostile:
			relation = GameState.GetElementRelation( element, ((CharacterEnemy)target).GetElement() );
			multiplier = GameState.GetElementMultiplier( relation );
		break;
		}		
	}
	
	protected ObscuredInt CalculateAttackPower(Character attacker)
	{
		ObscuredInt power = 0;
		
		switch (GetSourceCharacterType())
		{
		case Character.Faction.Friendly:
			power = SourceItem.CalculateDamage( ( CharacterHero ) attacker );
		break;
				
		case Character.Faction.Hostile:
			power = SourceSkill.Power;
		break;
		}
		
		// Example: item damage 40 with an attack modifier of 0.25 gives RoundToInt(1.25 * 40) =
		// 50.
		power = GameUtils.RoundToInt( ( 1f + attacker.GetTotalAttackModifier() ) * power );
		
		return power;
	}
	
	/// <summary>
	/// Positive amounts, and zero from an offensive source, show as damage. Negative amounts, and
	/// zero from a non-offensive source, show as healing.
	/// </summary>
	protected virtual EffectRecord.eNumberDisplayModes GetNumberDisplayMode(EffectRecord record)
	{
		switch (GetSourceCharacterType())
		{
		case Character.Faction.Friendly:
			if (record.Amount > 0 || (record.Amount == 0 && SourceItem.IsOffensive()))
			{
				return EffectRecord.eNumberDisplayModes.Damage;
			}
			
			return EffectRecord.eNumberDisplayModes.Heal;
				
		case Character.Faction.Hostile:
			if (record.Amount > 0 || (record.Amount == 0 && SourceSkill.IsOffensive()))
			{
				return EffectRecord.eNumberDisplayModes.Damage;
			}

			return EffectRecord.eNumberDisplayModes.Heal;
		}

		return EffectRecord.eNumberDisplayModes.NoDisplay;
	}
	
	public eElements GetSourceElement()
	{
		switch (GetSourceCharacterType())
		{
		case Character.Faction.Friendly:
			return SourceItem.GetElement();
				
		case Character.Faction.Hostile:
			return SourceSkill.Element;
		}
		
		return eElements.Neutral;
	}

	public Character GetSourceCharacter()
	{
		return sourceCharacter;
	}

	public string GetSourceName()
	{
		switch (GetSourceCharacterType())
		{
		case Character.Faction.Friendly:
			return SourceItem.GetName();
				
		case Character.Faction.Hostile:
			return SourceSkill.GetName();
		}
		
		return "BAD TYPE";
	}
	
	public eDamageTypes GetSourceDamageType()
	{
		switch (GetSourceCharacterType())
		{
		case Character.Faction.Friendly:
			return SourceItem.GetDamageType();
				
		case Character.Faction.Hostile:
			return SourceSkill.DamageType;
		}
		
		return eDamageTypes.Physical;
	}
	
	/// <summary>
	/// Queues all ten curable effects for removal in ProcessResults without checking which ones the
	/// target actually has.
	/// </summary>
	protected void AddAllCurableEffects(EffectRecord record)
	{
		record.CuredEffects.Add(eStatusEffects.Bleeding);
		record.CuredEffects.Add(eStatusEffects.Burning);
		record.CuredEffects.Add(eStatusEffects.Confused);
		record.CuredEffects.Add(eStatusEffects.Cursed);
		record.CuredEffects.Add(eStatusEffects.Dull);
		record.CuredEffects.Add(eStatusEffects.Infested);
		record.CuredEffects.Add(eStatusEffects.Poisoned);
		record.CuredEffects.Add(eStatusEffects.Sick);
		record.CuredEffects.Add(eStatusEffects.Soft);
		record.CuredEffects.Add(eStatusEffects.Stunned);
	}
}

/// <summary>
/// Storing the item makes every branching getter treat the action as Friendly and item-sourced.
/// </summary>
public class ItemCombatAction : CombatAction
{
	
	public ItemCombatAction(ItemActive item)
	{
		SourceItem = item;
	}
}
