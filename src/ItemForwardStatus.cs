/*
 * An item-sourced combat action that ignores the given entries and target and passes the record to
 * AddAllCurableEffects.
 */
using System.Collections.Generic;

public class ItemForwardStatus : CombatAction
{
	public ItemForwardStatus(ItemActive item)
	{
		SourceItem = item;
	}

	protected override void ApplyStatusEffects(Character target, EffectRecord record, List<StatusEffectEntry> entries)
	{
		AddAllCurableEffects(record);
	}
}
