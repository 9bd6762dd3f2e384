/*
 * Wraps an active item (weapon, spell, prayer, unique or skill) in a Unity object. UpdateVisuals
 * must run first: it caches the item record and its stats, lets the subclass build the combat
 * effect, picks and sets the layered sprites, and fills the magic and status-effect indicators.
 * The other methods read those cached fields to report type, range, names and scales. They also
 * compute combat damage, shield block and a clamped value score.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

public abstract class ItemActive : Item
{
    public enum eItemActiveGraphicalLevels
    {
        Weak = 0,
        Medium = 1,
        Strong = 2
    }

    /// <summary>
    /// Found by UpdateVisuals under the child "IndicatorMagical" for every type except skills;
    /// SetFlip also flips it.
    /// </summary>
    public tk2dSprite magicalIndicator;

    /// <summary>
    /// Item record assigned in UpdateVisuals; nearly every other method reads it, so none of them
    /// work before that call.
    /// </summary>
    protected ActiveItem itemData;
    /// <summary>
    /// Stats block taken from itemData.GetData(), read for range, scales, effects and caption.
    /// </summary>
    protected ActiveItemData stats;
    /// <summary>
    /// Cleared in UpdateVisuals and then set by the subclass in SetupItemActiveTypeDependencies.
    /// </summary>
    protected CombatAction effect;

    public abstract List<StatusEffectEntry> GetEnchantmentFunctionalList();

    protected abstract void SetupItemActiveTypeDependencies();

    protected ItemActive() {}

    /// <summary>
    /// The order matters: effect is cleared before the subclass setup so that setup can assign it.
    /// The sprite slots must exist before the variant and sprite-id lookups use them.
    /// </summary>
    public override void UpdateVisuals(ItemBase aData)
    {
        ActiveItem = this;

        itemData = aData.ActiveItemRef;
        stats = itemData.GetData();
        effect = null;

        m_SpriteArray = new tk2dSprite[3];

        for (int spriteIndex = 0; spriteIndex < 3; spriteIndex++)
        {
            // Slots 0 to 2 map to the children "Sprite1" to "Sprite3"; a missing child leaves its
            // slot null.
            Transform _itemSpriteTransform = transform.FindChild("Sprite" + (spriteIndex + 1));

            if (_itemSpriteTransform)
                m_SpriteArray[spriteIndex] = _itemSpriteTransform.GetComponent<tk2dSprite>();
            else
                m_SpriteArray[spriteIndex] = null;
        }

        SetupItemActiveTypeDependencies();

        string _spriteNameStart = String.Empty;

        // The "Weapon_" prefix is removed so weapon sprites are named by the bare class name.
        string _itemActiveClassStringName =
            itemData.ActiveClass.ToString().Replace("Weapon_", String.Empty);

        // Number of layered sprite slots (from slot 0) that get variant frames: 3 for weapons, 2
        // for spells and prayers, 0 for uniques and skills.
        int _extraSpriteCount = 0;

        switch (GetActiveType())
        {
            case eItemActiveTypes.Weapon:
            {
                _spriteNameStart += _itemActiveClassStringName;
                _extraSpriteCount = 3;
                break;
            }
            case eItemActiveTypes.Spell:
            {
                _spriteNameStart += "Spell";
                _extraSpriteCount = 2;
                break;
            }
            case eItemActiveTypes.Prayer:
            {
                _spriteNameStart += "Prayer";
                _extraSpriteCount = 2;
                break;
            }
            case eItemActiveTypes.Unique:
            {
                _spriteNameStart += _itemActiveClassStringName;
                _extraSpriteCount = 0;
                break;
            }
            case eItemActiveTypes.Skill:
            {
                _spriteNameStart += _itemActiveClassStringName;
                _extraSpriteCount = 0;
                break;
            }
        }

        // Weapons, spells and prayers add the graphical level to the prefix, giving names like
        // "<prefix>_<level>_<layer>_<variant>"; uniques and skills stop at "<prefix>_".
        string _spriteNameEnd = _spriteNameStart + "_";
        if (GetActiveType() != eItemActiveTypes.Unique && GetActiveType() != eItemActiveTypes.Skill)
            _spriteNameEnd += itemData.ActiveItemRef.GraphicalLevel + "_";

        // A negative first variant means no variants were rolled yet. Each layer then gets a
        // random frame in 1..frame count, inclusive. The choices are stored on the item record, so
        // later calls reuse the same look. Every slot below _extraSpriteCount must be non-null
        // here.
        if (itemData.SpriteVariants[0] < 0)
        {
            for (int _spriteIndex = 0; _spriteIndex < _extraSpriteCount; _spriteIndex++)
            {
                string _spriteName = _spriteNameEnd + (_spriteIndex + 1) + "_";

                int _spriteCount = m_SpriteArray[_spriteIndex].GetFrameCount(_spriteName);
                itemData.SpriteVariants[_spriteIndex] =
                    RandomSource.RangeIntInclusive(1, _spriteCount);
            }
        }

        // Only slots 0 and 1 are hidden up front; the next loop shows again the ones this type
        // uses.
        for (int _spriteIndex = 0; _spriteIndex < 2; _spriteIndex++)
        {
            if (m_SpriteArray[_spriteIndex])
                ComponentExtensions.Hide(m_SpriteArray[_spriteIndex]);
        }

        for (int _spriteIndex = 0; _spriteIndex < _extraSpriteCount; _spriteIndex++)
        {
            ComponentExtensions.Show(m_SpriteArray[_spriteIndex]);

            string _spriteName = _spriteNameEnd + (_spriteIndex + 1) + "_";

            m_SpriteArray[_spriteIndex].spriteId =
                m_SpriteArray[_spriteIndex].GetSpriteIdByName(_spriteName +
                                                              itemData.SpriteVariants[_spriteIndex].ToString());
        }

        // For non-weapon types, slot 2 shows a single sprite named by the class name. Weapons
        // already set slot 2 through the layered loop above.
        switch (GetActiveType())
        {
            case eItemActiveTypes.Spell:
            case eItemActiveTypes.Prayer:
            case eItemActiveTypes.Unique:
            case eItemActiveTypes.Skill:
            {
                m_SpriteArray[2].spriteId =
                    m_SpriteArray[2].GetSpriteIdByName(_itemActiveClassStringName);
                break;
            }
        }

        if (!IsSkill())
        {
            magicalIndicator =
                transform.FindChild("IndicatorMagical").GetComponent<tk2dSprite>();
            // Glyphs are gathered in order: the element glyph first (skipped for Neutral), then
            // one glyph per enchantment whose effect is not None.
            indicatorText = transform.FindChild("IndicatorIcons").GetComponent<tk2dTextMesh>();

            if (IsWeapon() && GetDamageType() == eDamageTypes.Magical)
            {
                magicalIndicator.SetSprite(_itemActiveClassStringName + "_Magic");
            }
            else
            {
                ComponentExtensions.Hide(magicalIndicator);
            }

            indicatorText.text = String.Empty;

            List<String> _activeEffectsList = new List<string>();

            if (GetElement() != eElements.Neutral)
            {
                _activeEffectsList.Add(GlyphTables.GetElementGlyph(GetElement()));
            }

            List<StatusEffectEntry> _functionalDataList = GetEnchantmentFunctionalList();

            foreach (StatusEffectEntry functionalData in _functionalDataList)
            {
                if (functionalData.Effect != eStatusEffects.None)
                {
                    _activeEffectsList.Add(GlyphTables.GetStatusEffectGlyph(functionalData.Effect));
                }
            }

            for (int _extraTextIndex = 0; _extraTextIndex < _activeEffectsList.Count; _extraTextIndex++)
            {
                indicatorText.text += _activeEffectsList[_extraTextIndex];
                // A newline follows entry i only when Count < i + 4. With 3 or fewer glyphs, every
                // glyph ends its own line. With 5 glyphs, indices 0 and 1 share the first line and
                // indices 2 to 4 each end a line.
                if (_activeEffectsList.Count < _extraTextIndex + 4)
                    indicatorText.text += "\n";
            }

            // Commit is needed so the text mesh rebuilds after the text changes.
            indicatorText.Commit();
        }
    }

    public override ActiveItem GetItemData()
    {
        return itemData;
    }

    public CombatAction GetEffect()
    {
        return effect;
    }

    public ActivationInfo GetRange()
    {
        return stats.Range;
    }

    public eElements GetElement()
    {
        return itemData.GetElement();
    }

    public bool IsSpell()
    {
        return (GetActiveType() == eItemActiveTypes.Spell);
    }

    public bool IsPrayer()
    {
        return (GetActiveType() == eItemActiveTypes.Prayer);
    }

    public bool IsSpellOrPrayer()
    {
        eItemActiveTypes _activeType = GetActiveType();
        return (_activeType == eItemActiveTypes.Spell ||
                _activeType == eItemActiveTypes.Prayer);
    }

    public bool IsWeapon()
    {
        return GetActiveType() == eItemActiveTypes.Weapon;
    }

    public override bool IsSkill()
    {
        return (GetActiveType() == eItemActiveTypes.Skill);
    }

    public override bool IsUnique()
    {
        return (GetActiveType() == eItemActiveTypes.Unique);
    }

    public bool IsShield()
    {
        return itemData.ActiveClass == ActiveItems.eItemActiveClasses.Weapon_Shield;
    }

    public bool IsWeaponOrUnique()
    {
        return (IsWeapon() || IsUnique());
    }

    public override eItemTypes GetItemType()
    {
        return eItemTypes.Active2;
    }

    public ActiveItems.eItemActiveClasses GetItemActiveClass()
    {
        return itemData.ActiveClass;
    }

    public eItemActiveTypes GetActiveType()
    {
        return itemData.GetActiveType();
    }

    public bool IsOffensive()
    {
        return GameState.IsOffensiveRange(stats.Range);
    }

    public eDamageTypes GetDamageType()
    {
        return itemData.GetDamageType();
    }

    public EffectSet GetEffects()
    {
        return stats.Effects;
    }

    /// <summary>
    /// Each scale adds the matching rate from the secondary link, when there is one, to the base
    /// stat. The four scales weight attack, magic attack, accuracy and critical in CalculateDamage.
    /// </summary>
    public float GetPrimaryScale()
    {
        return stats.PrimaryScale +
               (itemData.SecondaryLink != null ? itemData.SecondaryLink.AttackRate : 0f);
    }

    public float GetSecondaryScale()
    {
        return stats.SecondaryScale +
               (itemData.SecondaryLink != null ? itemData.SecondaryLink.DefenseRate : 0f);
    }

    public float GetTertiaryScale()
    {
        return stats.TertiaryScale +
               (itemData.SecondaryLink != null ? itemData.SecondaryLink.CritRate : 0f);
    }

    public float GetQuaternaryScale()
    {
        return stats.QuaternaryScale +
               (itemData.SecondaryLink != null ? itemData.SecondaryLink.DodgeRate : 0f);
    }

    /// <summary>
    /// Weight times (base damage plus the primary link's bonus), rounded and clamped to zero.
    /// Example: weight 1.5, base 10, bonus 2 gives 18. It reads GetData() directly rather than the
    /// cached stats.
    /// </summary>
    public ObscuredInt GetBaseDamage()
    {
        ObscuredInt _functionalDataDamage =
            (ObscuredInt)GameUtils.RoundToInt((float)itemData.Weight *
                                              (itemData.GetData().BaseDamage +
                                               (itemData.PrimaryLink != null
                                                   ? itemData.PrimaryLink.BonusDamage
                                                   : 0f)));

        _functionalDataDamage = (ObscuredInt)GameUtils.ClampToZero((int)_functionalDataDamage);

        return _functionalDataDamage;
    }

    /// <summary>
    /// The hero's stats are recalculated first so the scaled sum uses current values. The weighted
    /// sum is truncated to int and clamped to zero before base damage is added. Example: primary
    /// scale 0.5, attack 20, other scales 0, base 18 gives 10 + 18 = 28.
    /// </summary>
    public ObscuredInt CalculateDamage(CharacterHero aHero)
    {
        aHero.RecalculateStats();

        ObscuredInt _damageToStat = (ObscuredInt)(int)(GetPrimaryScale() * (int)aHero.PhysicalAttack +
                                                       GetSecondaryScale() * (int)aHero.MagicAttack +
                                                       GetTertiaryScale() * (int)aHero.Accuracy +
                                                       GetQuaternaryScale() * (int)aHero.Critical);

        GameUtils.ClampToZero(ref _damageToStat);

        return (ObscuredInt)((int)GetBaseDamage() + (int)_damageToStat);
    }

    public override String GetName()
    {
        // Spells and prayers use the icon-bearing name. It is cut at the first space and, if a
        // section sign is present, cut again before it.
        if (IsSpellOrPrayer())
        {
            string _icons = itemData.GetName(true);
            _icons = ComponentExtensions.SubstringFromFirst(_icons, " ");
            if (_icons.Contains(GameUtils.SectionSignChar.ToString()))
                _icons = ComponentExtensions.TextBefore(_icons, GameUtils.SectionSignChar.ToString());
            return _icons;
        }
        else if (IsWeapon())
        {
            return NameFormatter.Combine(String.Empty, itemData.GetName(false));
        }
        else
        {
            return itemData.GetName(false);
        }
    }

    /// <summary>
    /// Uniques show just the name. Spells and prayers put both link names before the item name.
    /// Other types put the primary link name before the item name and the secondary link name after
    /// it, joined by a space.
    /// </summary>
    public override String GetDescription(bool aTowerList = false)
    {
        if (IsUnique())
        {
            return GetName();
        }
        else if (IsSpellOrPrayer())
        {
            return NameFormatter.Combine(NameFormatter.Combine(itemData.PrimaryLink != null ? itemData.PrimaryLink.Name : null,
                                                               itemData.SecondaryLink != null ? itemData.SecondaryLink.Name : null),
                                         itemData.GetName(false));
        }
        else
        {
            return NameFormatter.Combine(itemData.PrimaryLink != null ? itemData.PrimaryLink.Name : null, itemData.GetName(false)) +
                   (itemData.SecondaryLink != null ? " " + itemData.SecondaryLink.Name : string.Empty);
        }
    }

    /// <summary>
    /// Numeric ranges use literal text, while All, Self, Single and Beam use display text; any
    /// other value gives an empty string.
    /// </summary>
    public string GetRangeText()
    {
        switch (GetRange())
        {
            case ActivationInfo.One:
            {
                return "1";
            }
            case ActivationInfo.OneAndTwo:
            {
                return "1+2";
            }
            case ActivationInfo.OneToTwo:
            {
                return "1-2";
            }
            case ActivationInfo.OneToThree:
            {
                return "1-3";
            }
            case ActivationInfo.TwoToThree:
            {
                return "2-3";
            }
            case ActivationInfo.All:
            {
                return ComponentExtensions.ToDisplayText(this, EnumKey.ItemDisplay_Range_All);
            }
            case ActivationInfo.Self:
            {
                return ComponentExtensions.ToDisplayText(this, EnumKey.ItemDisplay_Range_Self);
            }
            case ActivationInfo.Single:
            {
                return ComponentExtensions.ToDisplayText(this, EnumKey.ItemDisplay_Range_Single);
            }
            case ActivationInfo.Beam:
            {
                return ComponentExtensions.ToDisplayText(this, EnumKey.ItemDisplay_Range_Party);
            }
        }

        return String.Empty;
    }

    public override String GetTooltip()
    {
        return stats.Caption;
    }

    /// <summary>
    /// Every type other than spell and prayer picks melee for range One and ranged for all other
    /// ranges.
    /// </summary>
    public Character.eAnimationFrames GetHeroAnimation()
    {
        switch (itemData.GetActiveType())
        {
            case eItemActiveTypes.Spell:
            {
                return Character.eAnimationFrames.Magic;
            }
            case eItemActiveTypes.Prayer:
            {
                return Character.eAnimationFrames.Pray;
            }
            default:
            {
                return (stats.Range == ActivationInfo.One)
                    ? Character.eAnimationFrames.AttackMelee
                    : Character.eAnimationFrames.AttackRanged;
            }
        }
    }

    /// <summary>
    /// Spells and prayers are never flipped. Every sprite slot must be non-null and
    /// magicalIndicator must be set, so this needs UpdateVisuals to have run first.
    /// </summary>
    public void SetFlip(bool aFlipX)
    {
        if (IsSpellOrPrayer())
        {
            aFlipX = false;
        }

        for (int i = 0; i < m_SpriteArray.Length; i++)
        {
            m_SpriteArray[i].FlipX(aFlipX);
        }

        magicalIndicator.FlipX(aFlipX);
    }

    /// <summary>
    /// Empty hook that subclasses may override.
    /// </summary>
    public virtual void OnActivated()
    {
    }

    /// <summary>
    /// Only shields block. The share is ShieldShareSameType when the incoming damage type matches
    /// the shield's own, otherwise ShieldShareOtherType. The share times base damage is rounded up,
    /// so a share of 0.5 on base 18 blocks 9.
    /// </summary>
    public int GetShieldBlock(eDamageTypes aDefenceBreak)
    {
        if (itemData.ActiveClass == ActiveItems.eItemActiveClasses.Weapon_Shield)
        {
            float _breakValue = (float)GameBalance.ShieldShareSameType;

            if (GetDamageType() != aDefenceBreak)
            {
                _breakValue = (float)GameBalance.ShieldShareOtherType;
            }

            return Mathf.CeilToInt(_breakValue * (int)GetBaseDamage());
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The score is built in a fixed order: base damage term, shield multiplier, scale bonuses,
    /// range multiplier, flat type bonuses, enchantments, unique factor, owned discount, then
    /// clamp. Changing the order changes which terms the multipliers apply to.
    /// </summary>
    public override ObscuredInt CalculateValue()
    {
        ObscuredFloat _scoreModifier =
            (ObscuredFloat)GameBalance.PassThrough((float)itemData.Weight);
        
        // Example: base 18 gives round(23.4) = 23. With modifier 1 and primary scale 0.5, the
        // scale step adds 50 for 73. Range OneToThree then gives round(83.95) = 84.
        ObscuredInt _score = (ObscuredInt)GameUtils.RoundToInt(1.3f * (int)GetBaseDamage());

        if (IsShield())
        {
            _score = (ObscuredInt)GameUtils.RoundToInt(5f * (int)_score);
        }
        
        _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(GetPrimaryScale() * 100f * (float)_scoreModifier));
        _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(GetSecondaryScale() * 100f * (float)_scoreModifier));
        _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(GetTertiaryScale() * 100f * (float)_scoreModifier));
        _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(GetQuaternaryScale() * 100f * (float)_scoreModifier));

        // A range not listed in the switch keeps the multiplier at 1.
        float _rangeMultiplier = 1;

        switch (GetRange())
        {
            case ActivationInfo.One:
            case ActivationInfo.Self:
            case ActivationInfo.Single:
            {
                _rangeMultiplier = 1f;
                break;
            }
            case ActivationInfo.OneToTwo:
            case ActivationInfo.TwoToThree:
            {
                _rangeMultiplier = 1.1f;
                break;
            }
            case ActivationInfo.OneToThree:
            {
                _rangeMultiplier = 1.15f;
                break;
            }
            case ActivationInfo.OneAndTwo:
            {
                _rangeMultiplier = 1.22f;
                break;
            }
            case ActivationInfo.All:
            case ActivationInfo.Beam:
            {
                _rangeMultiplier = 1.3f;
                break;
            }
        }

        _score = (ObscuredInt)GameUtils.RoundToInt(_rangeMultiplier * (int)_score);

        if (GetElement() != eElements.Neutral)
        {
            _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(100f * (float)_scoreModifier));
        }

        if (IsWeapon() && GetDamageType() == eDamageTypes.Magical)
        {
            _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(70f * (float)_scoreModifier));
        }

        if (IsSpell())
        {
            _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(80f * (float)_scoreModifier));
        }

        if (IsPrayer())
        {
            _score = (ObscuredInt)((int)_score + GameUtils.RoundToInt(100f * (float)_scoreModifier));
        }

        // Each enchantment adds its amount times 125 times the modifier.
        List<StatusEffectEntry> _bonusDataList = GetEnchantmentFunctionalList();

        foreach (StatusEffectEntry bonusData in _bonusDataList)
        {
            _score = (ObscuredInt)((int)_score +
                                   GameUtils.RoundToInt((float)bonusData.Amount * 100f * (float)_scoreModifier * 1.25f));
        }

        if (IsUnique())
        {
            _score = (ObscuredInt)GameUtils.RoundToInt((float)GameBalance.UniqueValueFactor * (int)_score);
        }

        // Items the player owns keep 40% of the score.
        if (itemData.PossessionState == eItemPossessionStates.OwnedByPlayer)
        {
            _score = (ObscuredInt)GameUtils.RoundToInt(0.4f * (int)_score);
        }

        // The result always lies in 1..999999, so even a zero score reports 1.
        return (ObscuredInt)GameUtils.ClampInt((int)_score, 1, 999999);
    }
}
