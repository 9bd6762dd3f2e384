/*
 * Represents an active item, one of the kinds weapon, spell, prayer, unique or skill. It stores
 * only its class, its graphical level and a few per-item combat values, and it looks up its shared
 * data from ActiveItems through ActiveClass. An instance is built either fresh or from an
 * EncryptedReader placed just after the type tag that ItemBase.Load has already read. Save writes
 * that tag and then the same fields in the order the reader constructor reads them. Name, damage
 * type and element are worked out by first asking GetActiveType, then using either the saved
 * weapon fields or the matching typed data.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ActiveItem : ItemBase
{
    public ActiveItems.eItemActiveClasses ActiveClass;
    public ItemActive.eItemActiveGraphicalLevels GraphicalLevel;

    /// <summary>
    /// Optional links looked up by id in ItemDatabase on load; a null link is saved as NoneId, and
    /// any negative id loads back as null.
    /// </summary>
    public EntryRecord PrimaryLink;
    public ItemData SecondaryLink;

    // ----- Konstruktoren -------------------------------------------------------------------------------------------
    public ActiveItem(ActiveItems.eItemActiveClasses type, float weight, ItemActive.eItemActiveGraphicalLevels itemActiveGraphicalLevels)
    {
        // Each concrete item points its own ref at itself and clears the other two, so callers can
        // reach the concrete type from an ItemBase without casting.
        this.ItemType = eItemTypes.Active2;
        this.ActiveItemRef = this;
        this.PassiveItemRef = null;
        this.PotionItemRef = null;

        // Every item has three sprite variant slots, each -1 until set; Save and the reader
        // constructor loop over this length, so changing it changes the save format.
        this.SpriteVariants = new int[3] { -1, -1, -1 };
        this.Weight = weight;
        this.PossessionState = Item.eItemPossessionStates.OwnedByPlayer;

        this.ActiveClass = type;

        this.GraphicalLevel = itemActiveGraphicalLevels;
    }

    public ActiveItem(EncryptedReader mbrReader)
    {
        this.ItemType = eItemTypes.Active2;
        this.ActiveItemRef = this;
        this.PassiveItemRef = null;
        this.PotionItemRef = null;

        // The type tag has already been read by ItemBase.Load, so reading starts at Weight; the
        // order below must match Save field for field.
        this.Weight = mbrReader.ReadObscuredFloat();
        this.PossessionState = mbrReader.ReadEnum<Item.eItemPossessionStates>();

        this.SpriteVariants = new int[3] { -1, -1, -1 };
        for (int i = 0; i < this.SpriteVariants.Length; i++)
        {
            this.SpriteVariants[i] = mbrReader.ReadInt();
        }

        this.ActiveClass = mbrReader.ReadEnum<ActiveItems.eItemActiveClasses>();
        this.GraphicalLevel = mbrReader.ReadEnum<ItemActive.eItemActiveGraphicalLevels>();
        m_iWeaponsTypeSave = mbrReader.ReadInt();
        m_bHolyWeaponSave = mbrReader.ReadBool();
        m_ElementSave = mbrReader.ReadEnum<eElements>();

        int iPrimaryId = mbrReader.ReadInt();
        if (iPrimaryId >= 0)
        {
            PrimaryLink = ItemDatabase.GetEntryRecord(iPrimaryId);
        }
        else
        {
            PrimaryLink = null;
        }

        int iSecondaryId = mbrReader.ReadInt();
        if (iSecondaryId >= 0)
        {
            SecondaryLink = ItemDatabase.GetItemData(iSecondaryId);
        }
        else
        {
            SecondaryLink = null;
        }
    }

    // ----- Functions -----------------------------------------------------------------------------------------------
    public override void Save(EncryptedWriter mbwWriter)
    {
        mbwWriter.Write(this.ItemType);
            
        mbwWriter.Write(this.Weight);
        mbwWriter.Write(this.PossessionState);

        for (int i = 0; i < this.SpriteVariants.Length; i++)
        {
            mbwWriter.Write(this.SpriteVariants[i]);
        }

        mbwWriter.Write(this.ActiveClass);
        mbwWriter.Write(this.GraphicalLevel);
        mbwWriter.Write(m_iWeaponsTypeSave);
        mbwWriter.Write(m_bHolyWeaponSave);
        mbwWriter.Write(m_ElementSave);
        // A missing link is written as NoneId (-1), which the reader constructor turns back into
        // null.
        mbwWriter.Write(PrimaryLink != null ? PrimaryLink.Id : NoneId);
        mbwWriter.Write(SecondaryLink != null ? SecondaryLink.Id : NoneId);
    }

    /// <summary>
    /// Only the weapon branches of GetName, GetDamageType and GetElement read these values, but
    /// they are saved and loaded for every active item.
    /// </summary>
    public void SetCombatInfo(int iWeaponType, bool bHolyWeapon, eElements element)
    {
        m_iWeaponsTypeSave = iWeaponType;
        m_bHolyWeaponSave = bHolyWeapon;
        m_ElementSave = element;
    }

    public ActiveItemData GetData()
    {
        return ActiveItems.GetItem(ActiveClass);
    }

    /// <summary>
    /// The typed getters cast the shared data and throw InvalidCastException when ActiveClass
    /// belongs to a different kind, so check GetActiveType first.
    /// </summary>
    public WeaponItem GetWeaponData()
    {
        return (WeaponItem) GetData();
    }

    public SpellItem GetSpellData()
    {
        return (SpellItem) GetData();
    }

    public PrayerItem GetPrayerData()
    {
        return (PrayerItem) GetData();
    }

    public UniqueItem GetUniqueData()
    {
        return (UniqueItem) GetData();
    }

    public SkillItem GetSkillData()
    {
        return (SkillItem) GetData();
    }
    
    override public String GetName(Boolean bMarkUpgrade = false)
    {
        String sResult;
        
        // A weapon picks one of several names by its saved weapon type index; any exception from
        // the cast or the lookup gives "Error" instead of propagating.
        if (GetActiveType() == eItemActiveTypes.Weapon)
        {
            try
            {
                // Fix for corrupted items, may happen when refactoring occurs!
                m_iWeaponsTypeSave = GameUtils.ClampInt(m_iWeaponsTypeSave, 0, GetWeaponData().Names.Count - 1);

                if (Extensions.ComponentExtensions.IsEmpty<string>(GetWeaponData().Names))
                {
                    return "?";
                }
                else
                {
                    sResult = GetWeaponData().Names[m_iWeaponsTypeSave];
                }
            }
            catch (Exception)
            {
                sResult = "Error";
            }
            
            return sResult;
        }
        
        // Other kinds have a single name; section sign characters stay only when bMarkUpgrade is
        // true, so by default a name "Bolt§" becomes "Bolt".
        sResult = ((NamedItem) GetData()).Name;
        if (bMarkUpgrade == false)
        {
            sResult = sResult.Replace(GameUtils.SectionSignChar.ToString(), string.Empty);
        }

        return sResult;
    }

    // Special for holding Weapon Type --------------------------------------------------------------
    private Int32 m_iWeaponsTypeSave;
    private Boolean m_bHolyWeaponSave;
    private eElements m_ElementSave;

    public eItemActiveTypes GetActiveType()
    {
        return ActiveItems.GetActiveItemType(ActiveClass);
    }

    public eDamageTypes GetDamageType()
    {
        switch (GetActiveType())
        {
            case eItemActiveTypes.Weapon:
            {
                // A holy weapon deals magical damage; any other weapon deals physical damage.
                if (m_bHolyWeaponSave)
                {
                    return eDamageTypes.Magical;
                }
                else
                {
                    return eDamageTypes.Physical;
                }
            }
            case eItemActiveTypes.Spell:
            case eItemActiveTypes.Prayer:
            {
                return eDamageTypes.Magical;
            }
            case eItemActiveTypes.Unique:
            {
                return GetUniqueData().DamageType;
            }
            case eItemActiveTypes.Skill:
            {
                return GetSkillData().DamageType;
            }
        }
        
        // Any type not matched above falls back to physical damage.
        return eDamageTypes.Physical;
    }

    public eElements GetElement()
    {
        switch (GetActiveType())
        {
            case eItemActiveTypes.Weapon:
            {
                // A weapon takes its element from SetCombatInfo or from the save; spells and
                // uniques take it from their data.
                return m_ElementSave;
            }
            case eItemActiveTypes.Spell:
            {
                return GetSpellData().Element;
            }
            case eItemActiveTypes.Prayer:
            case eItemActiveTypes.Skill:
            {
                return eElements.Neutral;
            }
            case eItemActiveTypes.Unique:
            {
                return GetUniqueData().Element;
            }
        }
        
        // Any type not matched above falls back to Neutral.
        return eElements.Neutral;
    }

    public override bool IsUnique()
    {
        return GetActiveType() == eItemActiveTypes.Unique;
    }
}
