using UnityEngine;
using System.Collections.Generic;

/**
* The view of a hero's class skill, and of every other active item that is not a prayer
* (weapons, spells, uniques): a skill's effect and cooldown come from its class definition,
* the others add the status effect of their second affix.
*/
public class ItemActiveSkill : ItemActive
{
    private int m_Cooldown;

    public ItemActiveSkill()
    {
    }

    protected override void SetupItemActiveTypeDependencies()
    {
        switch (itemData.ActiveClass)
        {
            case ActiveItems.eItemActiveClasses.Unique_BreakStunned:
            case ActiveItems.eItemActiveClasses.Skill_Enchantress_2_Dispel:
            {
                effect = new ItemForwardStatus(this);
                break;
            }
            default:
            {
                effect = new ItemCombatAction(this);
                break;
            }
        }

        if (IsSkill())
        {
            RecalculateCooldown();
        }
    }

    public override List<StatusEffectEntry> GetEnchantmentFunctionalList()
    {
        List<StatusEffectEntry> _functionalList = new List<StatusEffectEntry>(stats.StatusEffects);

        if (itemData.SecondaryLink != null)
        {
            _functionalList.Add(itemData.SecondaryLink.Effect);
        }

        return _functionalList;
    }

    public override string GetDescription(bool aTowerList = false)
    {
        // Skills have no affixes: their description is their name
        if (IsSkill())
        {
            return GetName();
        }

        return base.GetDescription(aTowerList);
    }

    // a Shapeshifter's placeholder skill is re-rolled when used: its hero's slot takes the rolled skill (keeping the
    // level) and this item acts as it
    public override void OnActivated()
    {
        if (GetItemActiveClass() != ActiveItems.eItemActiveClasses.Skill_Shapeshifter_1_RandomOne && GetItemActiveClass() != ActiveItems.eItemActiveClasses.Skill_Shapeshifter_2_RandomTwo)
        {
            return;
        }
        foreach (CharacterHero hero in ScreenBase.current.heroes)
        {
            if (hero.GetItemSlot(this) >= 0)
            {
                WeakActiveItem rolled = hero.RerollSkill(this);
                rolled.Weight = GameBalance.BonusRate;
                UpdateVisuals(rolled);
                return;
            }
        }
    }

    public int GetCurrentSkillLevel()
    {
        return (int)((WeakActiveItem)itemData).Charges;
    }

    public void RecalculateCooldown()
    {
        m_Cooldown = stats.GetCooldown(GetCurrentSkillLevel());
    }

    public int GetCooldown()
    {
        return m_Cooldown;
    }
}
