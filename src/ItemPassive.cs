/*
 * Shows and values a passive item, which is either unique, taking its bonuses straight from its
 * data, or combined from a primary and a secondary link. UpdateVisuals must run first. It stores
 * the passive data that the getters read, picks and remembers a sprite variant, and lists a glyph
 * for each element and status effect the item boosts. The attribute, element and status bonus
 * getters branch on IsUnique in the same way. CalculateValue adds them all with weights into a
 * price, scales that price for unique and player-owned items, and keeps it between 1 and 999999.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/**
* This class represents any Passive item in the game.
* Since it might be needed to draw an item it is a subclass of "Item".
*/

public class ItemPassive : Item {

    /**************************************
    *            Protected area           *
    **************************************/

    protected PassiveItem passiveData;

    /**************************************
    *              Core area              *
    **************************************/

    public override void UpdateVisuals(ItemBase _data) {

        // Local Vars

        PassiveItem = this;
        // This field is what the getters below read, so UpdateVisuals has to run before any of
        // them.
        passiveData = _data.PassiveItemRef;
        string passiveName = "Passive_" + passiveData.PassiveClass.ToString();
        string subtitle = string.Empty;

        // Display Data

        indicatorText = transform.FindChild("IndicatorIcons").GetComponent<tk2dTextMesh>();
        m_SpriteArray = new tk2dSprite[1];
        m_SpriteArray[0] = transform.FindChild("Sprite").GetComponent<tk2dSprite>();

        // Unique passives use the bare name, Passive_ plus the class. Others add an underscore and
        // a variant number, giving Passive_X_2 for a class X.
        if (IsUnique())
        {
            subtitle = passiveName;
        }
        // Art Variation
        else
        {
            passiveName += "_";

            // A negative first variant means none has been chosen yet. A random frame from 1 to
            // the frame count, inclusive, is then written back into the passive data, so later
            // calls reuse the same art. With 3 frames the name ends in _1, _2 or _3.
            if (passiveData.SpriteVariants[0] < 0)
            {
                int frameCount = m_SpriteArray[0].GetFrameCount(passiveName);
                passiveData.SpriteVariants[0] = RandomSource.RangeIntInclusive(1, frameCount);
            }

            subtitle = passiveName + passiveData.SpriteVariants[0].ToString();
        }

        // The composed name picks the sprite id from the sprite's collection.
        m_SpriteArray[0].spriteId = m_SpriteArray[0].GetSpriteIdByName(subtitle);

        // Show what stat(s) the Passive boosts

        indicatorText.text = string.Empty;
        // Glyphs are gathered before anything is written, so two bonuses that share a glyph show
        // it only once. The element loop starts at index 1, and GetElementBonus returns 0 for
        // Neutral anyway.
        List<string> listIcons = new List<string>();

        // Element icons
        for (int i = 1; i < 5; i++)
        {
            // Neutral(None) element never gets hit
            if (GetElementBonus((eElements)i) > 0f && !listIcons.Contains(GlyphTables.GetElementGlyph((eElements)i)))
            {
                listIcons.Add(GlyphTables.GetElementGlyph((eElements)i));
            }
        }

        // Every status effect index is checked. None adds nothing, because GetStatusEffectBonus
        // returns 0 for it.
        for (int i = 0; i < (int)eStatusEffects.COUNT; i++)
        {
            if ((float)GetStatusEffectBonus((eStatusEffects)i) > 0f && !listIcons.Contains(GlyphTables.GetStatusEffectGlyph((eStatusEffects)i)))
            {
                listIcons.Add(GlyphTables.GetStatusEffectGlyph((eStatusEffects)i));
            }
        }

        for (int i = 0; i < listIcons.Count; i++)
        {
            indicatorText.text += listIcons[i];
            // A newline follows an icon only when at most two icons come after it. With five icons
            // the first three share a line and the last two each end their own. With three or
            // fewer, every icon ends its own line.
            if (listIcons.Count < i + 4)
            {
                indicatorText.text += "\n";
            }
        }

        // Commit makes the tk2d text mesh rebuild with the new text.
        indicatorText.Commit();
    }


    public override ItemBase GetItemData() {
        return passiveData;
    }

    public PassiveItem GetPassiveData() {
        return passiveData;
    }

    public override eItemTypes GetItemType() {
        return eItemTypes.Passive;
    }

    public eItemPassiveTypes GetPassiveType() {
        return passiveData.GetPassiveType();
    }

    public override string GetName() {
        return NameFormatter.Combine(string.Empty, passiveData.GetName(false));
    }

    public override string GetDescription(bool verbose = false) {
        if (IsUnique()) {
            return GetName();
        }
        else {
            // Combined passives read as the primary link's name joined to the passive name by
            // NameFormatter, then a space and the secondary link's name.
            return NameFormatter.Combine(passiveData.PrimaryPassiveLink.Name, passiveData.GetName(false)) + " " + passiveData.SecondaryPassiveLink.Name;
        }
    }

    public override bool IsUnique() {
        return passiveData.IsUnique();
    }

    public override bool IsSkill() {
        return false;
    }

    public override string GetTooltip() {
        return passiveData.GetData().Caption;
    }

    /// <summary>
    /// Physical defense reads the data's Tier and magical defense reads its Value, both scaled
    /// through ReturnPotency.
    /// </summary>
    public ObscuredInt GetPhysicalDefenseBonus() {
        return ReturnPotency(passiveData.GetData().Tier);
    }

    public ObscuredInt GetMagicalDefenseBonus() {
        return ReturnPotency(passiveData.GetData().Value);
    }

    /// <summary>
    /// Scales a base stat by the passive's weight and, for combined passives, also by the primary
    /// link's weight, then rounds. For example, weight 1.5 and base 4 give 6, and a primary weight
    /// of 2 makes that 12.
    /// </summary>
    private ObscuredInt ReturnPotency(ObscuredInt returnValue) {
        ObscuredFloat returnFloat = (float)passiveData.Weight * (int)returnValue;
        if (!IsUnique()) {
            returnFloat = (float)returnFloat * passiveData.PrimaryPassiveLink.Weight; // Multiplier
        }
        return (ObscuredInt)GameUtils.RoundToInt((float)returnFloat);
    }

    /**
    * Bonus for a Hero Attribute
    */

    public ObscuredInt GetAttributeBonus(eHeroAttributes attribute) {
        ObscuredInt returnInt = 0;

        if (IsUnique()) {
            returnInt = passiveData.GetData().GetAttributeBonus(attribute);
        }
        else {
            // Combined passives add the matching field of both links: LIF uses Health, STR Attack,
            // DEX Defense, INT Speed and FAI Rank. Any other attribute stays 0.
            switch (attribute) {
                case eHeroAttributes.LIF:
                    returnInt = passiveData.PrimaryPassiveLink.Health + passiveData.SecondaryPassiveLink.Health;
                    break;
                case eHeroAttributes.STR:
                    returnInt = passiveData.PrimaryPassiveLink.Attack + passiveData.SecondaryPassiveLink.Attack;
                    break;
                case eHeroAttributes.DEX:
                    returnInt = passiveData.PrimaryPassiveLink.Defense + passiveData.SecondaryPassiveLink.Defense;
                    break;
                case eHeroAttributes.INT:
                    returnInt = passiveData.PrimaryPassiveLink.Speed + passiveData.SecondaryPassiveLink.Speed;
                    break;
                case eHeroAttributes.FAI:
                    returnInt = passiveData.PrimaryPassiveLink.Rank + passiveData.SecondaryPassiveLink.Rank;
                    break;
            }
        }
        // Both paths are scaled by the passive weight and Item.AttributeMultiplier, then rounded.
        // For example, weight 2, a summed Health of 3 and a multiplier of 1.5 give 9.
        return (ObscuredInt)GameUtils.RoundToInt((float)passiveData.Weight * ((int)returnInt * Item.AttributeMultiplier));
    }

    public float GetElementBonus(eElements element) {
        // Default Return Value
        if (element == eElements.Neutral) {
            return 0f;
        }

        // Init
        float returnInt = 0f;

        if (IsUnique()) {
            returnInt = (float)passiveData.GetData().GetElementBonus(element);
        }
        else {
            // A link counts only if it is present and has the requested element. If both links
            // match, their strengths add, so 0.2 and 0.1 give 0.3.
            if (passiveData.PrimaryPassiveLink != null && passiveData.PrimaryPassiveLink.Element.Element == element) {
                returnInt += (float)passiveData.PrimaryPassiveLink.Element.Strength;
            }
            if (passiveData.SecondaryPassiveLink != null && passiveData.SecondaryPassiveLink.Element.Element == element) {
                returnInt += (float)passiveData.SecondaryPassiveLink.Element.Strength;
            }
        }

        return returnInt;
    }

    public ObscuredFloat GetStatusEffectBonus(eStatusEffects status) {
        // Default Return Value
        if (status == eStatusEffects.None) {
            return 0f;
        }

        // Init
        float returnInt = 0f;

        if (IsUnique()) {
            returnInt = passiveData.GetData().GetStatusEffectValue(status);
        }
        else {
            // This adds link amounts per status effect the same way GetElementBonus does per
            // element. The total goes through GameUtils.Clamp01Value before it is returned.
            if (passiveData.PrimaryPassiveLink != null && passiveData.PrimaryPassiveLink.Effect.Effect == status) {
                returnInt += (float)passiveData.PrimaryPassiveLink.Effect.Amount;
            }
            if (passiveData.SecondaryPassiveLink != null && passiveData.SecondaryPassiveLink.Effect.Effect == status) {
                returnInt += (float)passiveData.SecondaryPassiveLink.Effect.Amount;
            }
        }

        return GameUtils.Clamp01Value(returnInt);
    }



    public override ObscuredInt CalculateValue() {
        // The weight passed through GameBalance.PassThrough scales only the element and status
        // terms below.
        float rarityBoost = GameBalance.PassThrough((float)passiveData.Weight);

        // Each defense point is worth 30, so physical 2 and magical 3 give 150.
        int returnValue =
            (((int)GetPhysicalDefenseBonus() + (int)GetMagicalDefenseBonus()) * 30); // physical + magical defence
        // Each attribute point is worth 35, and negative totals are halved: -4 LIF gives -140,
        // which is reduced to -70.
        returnValue += ReduceNegativePointsWeight((int)GetAttributeBonus(eHeroAttributes.LIF) * 35); // Hero Attr's
        returnValue += ReduceNegativePointsWeight((int)GetAttributeBonus(eHeroAttributes.STR) * 35);
        returnValue += ReduceNegativePointsWeight((int)GetAttributeBonus(eHeroAttributes.DEX) * 35);
        returnValue += ReduceNegativePointsWeight((int)GetAttributeBonus(eHeroAttributes.INT) * 35);
        returnValue += ReduceNegativePointsWeight((int)GetAttributeBonus(eHeroAttributes.FAI) * 35);

        // Each bonus is multiplied by 100, rarityBoost and 3 and rounded on its own. A 0.2 bonus
        // with a rarityBoost of 1 adds 60.
        returnValue += GameUtils.RoundToInt(GetElementBonus(eElements.Griffon) * 100f * rarityBoost * 3f);
        returnValue += GameUtils.RoundToInt(GetElementBonus(eElements.Leviathan) * 100f * rarityBoost * 3f);
        returnValue += GameUtils.RoundToInt(GetElementBonus(eElements.Phoenix) * 100f * rarityBoost * 3f);
        returnValue += GameUtils.RoundToInt(GetElementBonus(eElements.Wyrm) * 100f * rarityBoost * 3f);
        for (int i = 0; i < (int)eStatusEffects.COUNT; i++) {
            returnValue += GameUtils.RoundToInt((float)GetStatusEffectBonus((eStatusEffects)i) * 100f * rarityBoost * 3f);
        }

        // Special Condition - unique passives are worth more
        if (IsUnique()) {
            // The unique factor applies to the whole sum, before the ownership discount.
            returnValue = GameUtils.RoundToInt((float)GameBalance.UniqueValueFactor * returnValue);
        }

        // Items the player already owns are valued at 40 percent, so 500 becomes 200. The result
        // is then clamped to 1..999999, so a negative sum still yields 1.
        if (passiveData.PossessionState == Item.eItemPossessionStates.OwnedByPlayer) {
            returnValue = GameUtils.RoundToInt(0.4f * returnValue);
        }

        // Cannot become negative
        return (ObscuredInt)GameUtils.ClampInt(returnValue, 1, 999999);
    }

    // Internal
    private int ReduceNegativePointsWeight(int returnValue) {
        // Integer division truncates toward zero, so -35 becomes -17. Zero and positive values
        // pass through unchanged.
        if (returnValue < 0) {
            returnValue /= 2;
        }
        return returnValue;
    }
}
