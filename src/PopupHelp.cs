/*
 * Fills the help popup's text meshes when it opens, then shows it. Open clears four status-effect
 * columns and builds an ordered effect list in which eStatusEffects.COUNT entries act as group
 * separators. It appends every other effect from 1 up to COUNT, then writes one row per entry into
 * all four columns so the columns line up. Finally it sets the attribute, derived-value and
 * item-damage texts from localized keys and calls base.Open.
 */
using UnityEngine;

using System;
using System.Collections.Generic;


public class PopupHelp : Popup
{
	// Components
	public tk2dTextMesh v_TextMesh_StatusEffects_Ticks;
	public tk2dTextMesh v_TextMesh_StatusEffects_StatusIcons;
	public tk2dTextMesh v_TextMesh_StatusEffects_StatusNames;
	public tk2dTextMesh v_TextMesh_StatusEffects_Texts;
	public tk2dTextMesh v_TextMesh_Attributes;
	public tk2dTextMesh v_TextMesh_Derived;
	public tk2dTextMesh v_TextMesh_Items_Damage;

    public override void Open()
    {
		// Clearing is needed because the loop below only appends; without it every reopen would
		// repeat the whole table.
		v_TextMesh_StatusEffects_Ticks.text = "";
		v_TextMesh_StatusEffects_StatusIcons.text = "";
		v_TextMesh_StatusEffects_StatusNames.text = "";
		v_TextMesh_StatusEffects_Texts.text = "";
		
		// Hand-ordered groups: each COUNT entry is not an effect but a blank separator row, giving
		// Burning to Infested, a gap, Hard to Dull, a gap, and so on.
		List<eStatusEffects> eStatusEffectsList = new List<eStatusEffects>();
		eStatusEffectsList.Add(eStatusEffects.Burning);
		eStatusEffectsList.Add(eStatusEffects.Poisoned);
		eStatusEffectsList.Add(eStatusEffects.Bleeding);
		eStatusEffectsList.Add(eStatusEffects.Infested);
        eStatusEffectsList.Add(eStatusEffects.COUNT);
        eStatusEffectsList.Add(eStatusEffects.Hard);
		eStatusEffectsList.Add(eStatusEffects.Soft);
		eStatusEffectsList.Add(eStatusEffects.Witty);
		eStatusEffectsList.Add(eStatusEffects.Dull);
        eStatusEffectsList.Add(eStatusEffects.COUNT);
        eStatusEffectsList.Add(eStatusEffects.Blessed);
		eStatusEffectsList.Add(eStatusEffects.Sick);
		eStatusEffectsList.Add(eStatusEffects.Frenzied);
        eStatusEffectsList.Add(eStatusEffects.COUNT);
        eStatusEffectsList.Add(eStatusEffects.Concealed);
		eStatusEffectsList.Add(eStatusEffects.Cursed);
        eStatusEffectsList.Add(eStatusEffects.COUNT);
        eStatusEffectsList.Add(eStatusEffects.Stunned);
		eStatusEffectsList.Add(eStatusEffects.Confused);
		eStatusEffectsList.Add(eStatusEffects.Barreled);
		
		// Adds each effect not already listed, in enum order, after the hand-ordered groups;
		// Contains keeps listed effects from appearing twice, and starting at 1 leaves value 0 out
		// unless it is listed above.
		for(int x = 1; x < (int)eStatusEffects.COUNT; ++x)
		{
			if(!eStatusEffectsList.Contains((eStatusEffects)x))
				eStatusEffectsList.Add((eStatusEffects)x);
		}

		for(int i = 0; i < eStatusEffectsList.Count; ++i)
		{
			eStatusEffects eStatusEffect_ = eStatusEffectsList[i];
			if(eStatusEffect_ == eStatusEffects.COUNT)
			{
				// A separator adds a newline to every column so later rows stay aligned across the
				// four meshes.
				v_TextMesh_StatusEffects_Ticks.text += "\n";
				v_TextMesh_StatusEffects_StatusIcons.text += "\n";
				v_TextMesh_StatusEffects_StatusNames.text += "\n";
				v_TextMesh_StatusEffects_Texts.text += "\n";
				continue;
			}

			StatusEffectData statusEffectData_ = StatusDatabase.GetEffect(eStatusEffect_);
			int ticks_ = statusEffectData_.Duration;
			// Effects with a Duration of 0 or less get an empty tick cell, but the newline below
			// is still added so the row keeps its place; a Duration of 3 writes the marker, then
			// '|' and 3.
			if(ticks_ > 0)
				v_TextMesh_StatusEffects_Ticks.text += GlyphTables.GetPrimaryMarker() + "|" + ticks_;
			v_TextMesh_StatusEffects_Ticks.text += "\n";
			v_TextMesh_StatusEffects_StatusIcons.text += GlyphTables.GetStatusEffectGlyph(eStatusEffect_) + "\n";
			v_TextMesh_StatusEffects_StatusNames.text += statusEffectData_.mName + "\n";
			v_TextMesh_StatusEffects_Texts.text += ":|" + statusEffectData_.mInfo + "\n";
		}
		// Commit runs once after all appends, so each mesh is rebuilt from the finished text.
		v_TextMesh_StatusEffects_Ticks.Commit();
		v_TextMesh_StatusEffects_StatusIcons.Commit();
		v_TextMesh_StatusEffects_StatusNames.Commit();
		v_TextMesh_StatusEffects_Texts.Commit();

		// Five attribute labels here and six derived labels below, one per line; the item damage
		// texts after them are joined by spaces into a single line.
		v_TextMesh_Attributes.SetText(
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_AttributesLIF) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_AttributesSTR) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_AttributesDEX) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_AttributesINT) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_AttributesFAI)
			);
		v_TextMesh_Derived.SetText(
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_DerivedPWR) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_DerivedACC) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_DerivedMAG) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_DerivedSPR) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_DerivedDefPhy) + "\n" +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Heroes_DerivedDefMag)
			);
		v_TextMesh_Items_Damage.SetText(
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Items_DamageText1) + " " +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Items_DamageText2) + " " +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Items_DamageText3) + " " +
			Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.GUI_HL_T_Items_DamageText4)
		);

        base.Open();
    }
}
