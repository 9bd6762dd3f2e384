/*
 * An item action that applies exactly one entry, picked at random from the given list, through the
 * base status-effect logic.
 */
using System.Collections.Generic;
using Extensions;

public class RandomTargetStatus : CombatAction
{
	public RandomTargetStatus(ItemActive item)
	{
		SourceItem = item;
	}

	protected override void ApplyStatusEffects(Character target, EffectRecord record, List<StatusEffectEntry> entries)
	{
		List<StatusEffectEntry> randomEntries = new List<StatusEffectEntry>();
		randomEntries.Add(ComponentExtensions.PickRandom(entries));
		base.ApplyStatusEffects(target, record, randomEntries);
	}
}
