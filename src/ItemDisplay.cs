/*
 * Shows one item's name, stats, effects and description in a fixed array of text meshes. The
 * content depends on the item's kind and on the display mode. ShowItem makes the component
 * visible, clears every text, and then hands off to one renderer per item type. Each renderer
 * writes into slots by index: 0 is the name, 1–2 the stat line, 3–4 extra lines, 5 the description
 * and 6–7 the shield blocks. Each renderer finishes by committing the meshes.
 * eInventoryDescription skips the value lines, eInventoryValues skips the description, and item
 * types other than the three handled ones are left with emptied texts.
 */
using Extensions;
using UnityEngine;

public class ItemDisplay : MonoBehaviour
{
    /// <summary>
    /// Width limit handed to SetTruncatedText: this one for names in the inventory modes,
    /// TXT_COMPLETE_WIDTH for the description in eInventoryDescription.
    /// </summary>
    private const int TXT_BATTLE_WIDTH = 168;
    private const int TXT_COMPLETE_WIDTH = 444;

    /// <summary>
    /// eBattle and eComplete show the untruncated name and description. eInventoryValues omits the
    /// description. eInventoryDescription omits the stat and effect lines and truncates the text it
    /// does show.
    /// </summary>
    public enum eDisplayModes
    {
        eBattle = 0,
        eInventoryValues = 1,
        eInventoryDescription = 2,
        eComplete = 3
    }

    /// <summary>
    /// Accessed by fixed index, so it needs at least 6 entries for the description and 8 for an
    /// active shield item.
    /// </summary>
    public tk2dTextMesh[] v_ItemTexts;

    private readonly Color cHealthRed = new Color32(255, 110, 40, 255);
    private readonly Color cMagicalBlue = new Color32(90, 135, 255, 255);
    private readonly Color cHealCast = new Color(0, 1f, 0, 1f);
    private readonly Color cMagicCast = new Color(1f, 1f, 0, 1f);
    private readonly Color cMagicCast2 = new Color(0f, 0.83f, 1f, 1f);
    /// <summary>
    /// Static field initializers run before instance ones, so cHealGreen is already set when this
    /// copies it.
    /// </summary>
    private readonly Color cHealItem = cHealGreen;
    private static readonly Color cHealGreen = new Color(0.2f, 1f, 0.2f, 1f);
    public static readonly Color defaultNameColor = new Color32(255, 226, 124, 255);
    public static readonly Color skillNameColor = new Color32(0, 180, 255, 255);
    public static readonly Color uniqueNameColor = new Color32(255, 0, 255, 255);
    /// <summary>
    /// Each tag is one character that DisplayPassive puts in front of a line and strips again after
    /// choosing that line's color; _attributes joins a value glyph to its number.
    /// </summary>
    private readonly string _attributes = "|+";
    private readonly string _effectAttr = "A";
    private readonly string _immAttr = "E";
    private readonly string _statusAttr = "S";

    /// <summary>
    /// The casts in each case assume GetItemType matches the runtime class; a mismatch throws
    /// InvalidCastException.
    /// </summary>
    public void ShowItem(Item pItem, CharacterHero pHero, eDisplayModes pDisplayMode)
    {
        this.Show();
        ResetTexts();
        switch (pItem.GetItemType())
        {
            case eItemTypes.Active2:
                DisplayActive((ItemActive)pItem, pHero, pDisplayMode);
                break;
            case eItemTypes.Passive:
                DisplayPassive((ItemPassive)pItem, pHero, pDisplayMode);
                break;
            case eItemTypes.Potion:
                DisplayPotion((ItemPotion)pItem, pDisplayMode);
                break;
        }
    }

    /// <summary>
    /// Only clears the strings without committing; every entry must be non-null here.
    /// </summary>
    private void ResetTexts()
    {
        for (var a = 0; a < v_ItemTexts.Length; a++)
        {
            v_ItemTexts[a].text = string.Empty;
        }
    }

    /// <summary>
    /// In the two inventory modes the name is cut to TXT_BATTLE_WIDTH; battle and complete modes
    /// set the full text.
    /// </summary>
    private void SetName(Item pItem, eDisplayModes pDisplayMode)
    {
        var text = v_ItemTexts[0];
        if (pDisplayMode == eDisplayModes.eInventoryValues || pDisplayMode == eDisplayModes.eInventoryDescription)
        {
            GameUtils.SetTruncatedText(text, pItem.GetDescription(false), TXT_BATTLE_WIDTH);
            return;
        }
        text.SetText(pItem.GetDescription(false));
    }

    /// <summary>
    /// The description always goes to slot 5 and is truncated only in eInventoryDescription.
    /// </summary>
    private void SetDescription(Item pItem, eDisplayModes pDisplayMode)
    {
        var num = 5;
        var text = v_ItemTexts[num];
        if (pDisplayMode == eDisplayModes.eInventoryDescription)
        {
            GameUtils.SetTruncatedText(text, pItem.GetTooltip(), TXT_COMPLETE_WIDTH);
            return;
        }
        text.SetText(pItem.GetTooltip());
    }

    /// <summary>
    /// The name color is chosen by active type. Values, enchantments and the description are then
    /// added per mode, and the commit loop at the end skips null slots.
    /// </summary>
    private void DisplayActive(ItemActive pItem, CharacterHero pHero, eDisplayModes pDisplayMode)
    {
        SetName(pItem, pDisplayMode);
        switch (pItem.GetActiveType())
        {
            case eItemActiveTypes.Skill:
                v_ItemTexts[0].SetColor(skillNameColor);
                break;
            case eItemActiveTypes.Unique:
                v_ItemTexts[0].SetColor(uniqueNameColor);
                break;
            default:
                v_ItemTexts[0].SetColor(defaultNameColor);
                break;
        }
        if (pDisplayMode != eDisplayModes.eInventoryDescription)
        {
            // These two shapeshifter classes blank the stat line and the damage label instead of
            // showing cooldown, range and damage.
            if (pItem.GetItemActiveClass() == ActiveItems.eItemActiveClasses.Skill_Shapeshifter_1_RandomOne || pItem.GetItemActiveClass() == ActiveItems.eItemActiveClasses.Skill_Shapeshifter_2_RandomTwo)
            {
                v_ItemTexts[1].text = string.Empty;
                v_ItemTexts[2].text = string.Empty;
            }
            else
            {
                // A skill starts the line with its cooldown, padded to 24 so the range column
                // starts at the same place.
                if (pItem.IsSkill())
                {
                    var itemActiveSkill = (ItemActiveSkill)pItem;
                    v_ItemTexts[1].text = GlyphTables.GetPrimaryMarker() + "||" + itemActiveSkill.GetCooldown();
                    GameUtils.PadTextToWidth(v_ItemTexts[1], 24);
                }
                var str = "|||";
                v_ItemTexts[1].text = v_ItemTexts[1].text + this.ToDisplayText(EnumKey.ItemDisplay_Range) + ":||";
                v_ItemTexts[1].text += pItem.GetRangeText();
                // The range column ends at 48, or at 72 when a 24-wide cooldown precedes it. For
                // example, a skill pads to 72 and a plain weapon to 48.
                GameUtils.PadTextToWidth(v_ItemTexts[1], 48 + (pItem.IsSkill() ? 24 : 0));
                // Unique_BreakStunned shows range only, with no element, damage figure or damage
                // label.
                if (pItem.GetItemActiveClass() != ActiveItems.eItemActiveClasses.Unique_BreakStunned)
                {
                    // The damage value is truncated toward zero by the int cast, so 17.9 shows as
                    // 17.
                    var num = (int)pItem.CalculateDamage(pHero);
                    // Offensive items append their element glyph. Slot 2 gets a red physical label
                    // or a blue magical label, chosen by damage type.
                    if (pItem.IsOffensive())
                    {
                        var text = v_ItemTexts[1];
                        text.text = text.text + GlyphTables.GetElementGlyph(pItem.GetElement()) + str;
                        if (pItem.GetDamageType() == eDamageTypes.Physical)
                        {
                            v_ItemTexts[2].color = cHealthRed;
                            v_ItemTexts[2].text = this.ToDisplayText(EnumKey.ItemDisplay_DmgPhy);
                        }
                        else
                        {
                            v_ItemTexts[2].color = cMagicalBlue;
                            v_ItemTexts[2].text = this.ToDisplayText(EnumKey.ItemDisplay_DmgMag);
                        }
                    }
                    else
                    {
                        // The two spaces take the place of the element glyph that offensive items
                        // show in this position.
                        var text2 = v_ItemTexts[1];
                        text2.text += @"  " + str;
                        v_ItemTexts[2].color = cHealCast;
                        v_ItemTexts[2].text = this.ToDisplayText(EnumKey.ItemDisplay_Heal);
                    }
                    v_ItemTexts[1].color = Color.white;
                    // Unique_Fist shows "?" instead of the number, although damage is still
                    // computed above.
                    if (pItem.GetItemActiveClass() == ActiveItems.eItemActiveClasses.Unique_Fist)
                    {
                        v_ItemTexts[1].text += "?";
                    }
                    else
                    {
                        v_ItemTexts[1].text += num;
                    }
                    // Slot 2 is placed 2 units past the rendered end of slot 1. For example, x =
                    // 10 with a text width of 60 puts the label at x = 72.
                    var text3 = v_ItemTexts[2];
                    float x = v_ItemTexts[1].GetLocalPosition().x;
                    var meshDimensionsForString = v_ItemTexts[1].GetMeshDimensionsForString(v_ItemTexts[1].text);
                    text3.SetLocalX(x + meshDimensionsForString.x + 2f);
                }
            }
        }
        // The base damage and scaling line, plus shield blocks, appear only in values and complete
        // modes.
        if (pDisplayMode == eDisplayModes.eInventoryValues || pDisplayMode == eDisplayModes.eComplete)
        {
            if (pItem.IsShield())
            {
                v_ItemTexts[6].text = GlyphTables.GetHeroValueGlyph(eHeroValues.DefPhy) + _attributes + pItem.GetShieldBlock(eDamageTypes.Physical);
                v_ItemTexts[7].text = GlyphTables.GetHeroValueGlyph(eHeroValues.DefMag) + _attributes + pItem.GetShieldBlock(eDamageTypes.Magical);
            }
            // Non-skills list base damage followed by each positive stat scale as a rounded
            // percentage.
            if (!pItem.IsSkill())
            {
                if (pItem.IsShield())
                {
                    v_ItemTexts[3].text = "|||||||||||||||||||||||||||||||||||||||||||||||||||||||||";
                }
                // The base damage is always appended, so slot 3 is never empty afterward and every
                // positive scale gets a " + " separator.
                var num2 = (int)pItem.GetBaseDamage();
                v_ItemTexts[3].text += num2;
                if (pItem.GetPrimaryScale() > 0f)
                {
                    if (v_ItemTexts[3].text != string.Empty)
                    {
                        v_ItemTexts[3].text += " + ";
                    }
                    var text4 = v_ItemTexts[3];
                    string text = text4.text;
                    // For example, base 12 with a primary scale of 0.5 gives "12 + " followed by
                    // the PWR glyph and "|50%".
                    text4.text = text + GlyphTables.GetHeroValueGlyph(eHeroValues.PWR) + "|" + GameUtils.RoundToInt(pItem.GetPrimaryScale() * 100f) + "%";
                }
                if (pItem.GetSecondaryScale() > 0f)
                {
                    if (v_ItemTexts[3].text != string.Empty)
                    {
                        v_ItemTexts[3].text += " + ";
                    }
                    var text5 = v_ItemTexts[3];
                    string text = text5.text;
                    text5.text = text + GlyphTables.GetHeroValueGlyph(eHeroValues.ACC) + "|" + GameUtils.RoundToInt(pItem.GetSecondaryScale() * 100f) + "%";
                }
                if (pItem.GetTertiaryScale() > 0f)
                {
                    if (v_ItemTexts[3].text != string.Empty)
                    {
                        v_ItemTexts[3].text += " + ";
                    }
                    var text6 = v_ItemTexts[3];
                    string text = text6.text;
                    text6.text = text + GlyphTables.GetHeroValueGlyph(eHeroValues.MAG) + "|" + GameUtils.RoundToInt(pItem.GetTertiaryScale() * 100f) + "%";
                }
                if (pItem.GetQuaternaryScale() > 0f)
                {
                    if (v_ItemTexts[3].text != string.Empty)
                    {
                        v_ItemTexts[3].text += " + ";
                    }
                    var text7 = v_ItemTexts[3];
                    string text = text7.text;
                    text7.text = text + GlyphTables.GetHeroValueGlyph(eHeroValues.SPR) + "|" + GameUtils.RoundToInt(pItem.GetQuaternaryScale() * 100f) + "%";
                }
                // For shields every space is removed, including those around each "+".
                if (pItem.IsShield())
                {
                    v_ItemTexts[3].text = v_ItemTexts[3].text.Replace(" ", string.Empty);
                }
            }
        }
        // Enchantments fill slot 4. The label is added only when there are fewer than 4 entries,
        // and each entry's Amount is shown as a rounded percentage, for example 0.25 becomes 25%.
        if (pDisplayMode != eDisplayModes.eInventoryDescription)
        {
            var afflictionChances = pItem.GetEnchantmentFunctionalList();
            v_ItemTexts[4].text = string.Empty;
            if (afflictionChances.Count > 0)
            {
                if (afflictionChances.Count < 4)
                {
                    v_ItemTexts[4].text = this.ToDisplayText(EnumKey.ItemDisplay_StatusInflicts) + " ";
                }
                for (var a = 0; a < afflictionChances.Count; a++)
                {
                    var text8 = v_ItemTexts[4];
                    text8.text = text8.text + GlyphTables.GetStatusEffectGlyph(afflictionChances[a].Effect) + "|";
                    v_ItemTexts[4].text += GameUtils.RoundToInt((float)afflictionChances[a].Amount * 100f);
                    v_ItemTexts[4].text += "% ";
                }
            }
        }
        // Every mode except eInventoryValues gets the description.
        if (pDisplayMode != eDisplayModes.eInventoryValues)
        {
            SetDescription(pItem, pDisplayMode);
        }
        // Commit pushes the pending text and color changes of each mesh to its geometry.
        for (var b = 0; b < v_ItemTexts.Length; b++)
        {
            if (v_ItemTexts[b] != null)
            {
                v_ItemTexts[b].Commit();
            }
        }
    }

    /// <summary>
    /// Uses the same slot layout as DisplayActive. Up to two bonus lines are built as tagged
    /// strings and placed in slots 3 and 4 with a color per tag.
    /// </summary>
    private void DisplayPassive(ItemPassive pItem, CharacterHero pHero, eDisplayModes pDisplayMode)
    {
        SetName(pItem, pDisplayMode);
        if (pItem.IsUnique())
        {
            v_ItemTexts[0].SetColor(uniqueNameColor);
        }
        else
        {
            v_ItemTexts[0].SetColor(defaultNameColor);
        }
        if (pDisplayMode != eDisplayModes.eInventoryDescription)
        {
            // Trinkets get no defense lines; other passives show physical defense in slot 1 and
            // magical defense in slot 2.
            if (pItem.GetPassiveType() != eItemPassiveTypes.Trinket)
            {
                v_ItemTexts[1].color = Color.white;
                v_ItemTexts[1].text = GlyphTables.GetHeroValueGlyph(eHeroValues.DefPhy) + _attributes + pItem.GetPhysicalDefenseBonus().ToString();
                v_ItemTexts[2].color = Color.white;
                v_ItemTexts[2].text = GlyphTables.GetHeroValueGlyph(eHeroValues.DefMag) + _attributes + pItem.GetMagicalDefenseBonus().ToString();
            }
            var list = new System.Collections.Generic.List<string>();
            var str = string.Empty;
            // Each nonzero attribute bonus adds its name and the value formatted by FormatSigned,
            // followed by a space. Attributes outside the five named cases add only the value.
            for (var i = 0; i < (int)eHeroAttributes.COUNT; i++)
            {
                var heroAttributes = (eHeroAttributes)i;
                var num = (int)pItem.GetAttributeBonus(heroAttributes);
                if (num != 0)
                {
                    switch (heroAttributes)
                    {
                        case eHeroAttributes.LIF:
                            str += "LIF";
                            break;

                        case eHeroAttributes.STR:
                            str += "STR";
                            break;

                        case eHeroAttributes.DEX:
                            str += "DEX";
                            break;

                        case eHeroAttributes.INT:
                            str += "INT";
                            break;

                        case eHeroAttributes.FAI:
                            str += "FAI";
                            break;
                    }
                    str = str + GameUtils.FormatSigned(num) + " ";
                }
            }
            // The trailing space is trimmed and the tag is prepended, so the line can later be
            // colored by its first character.
            if (str != string.Empty)
            {
                str = _effectAttr + str.Trim();
                list.Add(str);
            }
            str = string.Empty;
            // Only element indices 0 to 4 are checked. Abs means a bonus of -0.15 and one of 0.15
            // both show as 15%.
            for (var j = 0; j < 5; j++)
            {
                var num2 = GameUtils.RoundToInt(pItem.GetElementBonus((eElements)j) * 100f);
                if (num2 != 0)
                {
                    var text = str;
                    str = text + GlyphTables.GetElementGlyph((eElements)j) + "|" + Mathf.Abs(num2) + "% ";
                }
            }
            if (str != string.Empty)
            {
                str = _immAttr + this.ToDisplayText(EnumKey.ItemDisplay_ElementDefense) + " " + str.Trim();
                list.Add(str);
            }
            str = string.Empty;
            // Status immunities list only glyphs, with no amounts, for each effect whose rounded
            // bonus is nonzero.
            for (var k = 0; k < (int)eStatusEffects.COUNT; k++)
            {
                var num4 = GameUtils.RoundToInt((float)pItem.GetStatusEffectBonus((eStatusEffects)k) * 100f);
                if (num4 != 0)
                {
                    str = str + GlyphTables.GetStatusEffectGlyph((eStatusEffects)k) + " ";
                }
            }
            if (str != string.Empty)
            {
                str = _statusAttr + this.ToDisplayText(EnumKey.ItemDisplay_StatusImmunity) + " " + str.Trim();
                list.Add(str);
            }
            // Both extra slots are cleared so that a line count below two leaves no earlier text
            // behind.
            v_ItemTexts[3].text = string.Empty;
            v_ItemTexts[4].text = string.Empty;
            // Lines are added in the order attributes, elements, statuses, so statuses appear only
            // when at least one earlier line is absent.
            if (list.Count > 2)
            {
                list.RemoveRange(2, list.Count - 2);
            }
            if (list.Count <= 2)
            {
                for (var l = 0; l < list.Count; l++)
                {
                    // The first character selects the color, and Substring(1) then strips it from
                    // the displayed text.
                    var text2 = list[l].Substring(0, 1);
                    if (text2 == _effectAttr)
                    {
                        v_ItemTexts[3 + l].color = cHealGreen;
                    }
                    if (text2 == _immAttr)
                    {
                        v_ItemTexts[3 + l].color = cMagicCast;
                    }
                    if (text2 == _statusAttr)
                    {
                        v_ItemTexts[3 + l].color = cMagicCast2;
                    }
                    v_ItemTexts[3 + l].text = list[l].Substring(1);
                }
            }
        }
        // Every mode except eInventoryValues gets the description.
        if (pDisplayMode != eDisplayModes.eInventoryValues)
        {
            SetDescription(pItem, pDisplayMode);
        }
        // Unlike DisplayActive's loop, this one commits every slot without a null check.
        for (var m = 0; m < v_ItemTexts.Length; m++)
        {
            v_ItemTexts[m].Commit();
        }
    }

    /// <summary>
    /// The potion name is set directly in every mode, never truncated, and always uses the heal
    /// color. Flavor text goes in slot 1 except in description mode.
    /// </summary>
    private void DisplayPotion(ItemPotion pItem, eDisplayModes pDisplayMode)
    {
        v_ItemTexts[0].text = pItem.GetDescription(false);
        v_ItemTexts[0].SetColor(cHealItem);
        if (pDisplayMode != eDisplayModes.eInventoryDescription)
        {
            v_ItemTexts[1].text = pItem.GetFlavorText();
        }
        if (pDisplayMode != eDisplayModes.eInventoryValues)
        {
            SetDescription(pItem, pDisplayMode);
        }
        // Each mesh is committed so the potion texts and name color are applied.
        for (var i = 0; i < v_ItemTexts.Length; i++)
        {
            v_ItemTexts[i].Commit();
        }
    }
}
