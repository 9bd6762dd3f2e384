/*
 * Prayer variant of the active item: Redemption gets a relay-status effect while every other
 * prayer gets the standard combat action, and enchantments come from the prayer data's status
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemActivePrayer : ItemActive
{
    public ItemActivePrayer()
    {
    }

    protected override void SetupItemActiveTypeDependencies()
    {
        switch (itemData.ActiveClass)
        {
            case ActiveItems.eItemActiveClasses.Prayer_Redemption:
            {
                effect = new ItemRelayStatus(this);
                break;
            }
            default:
            {
                effect = new ItemCombatAction(this);
                break;
            }
        }
    }

    public override List<StatusEffectEntry> GetEnchantmentFunctionalList()
    {
        return itemData.GetPrayerData().StatusEffects;
    }
}
