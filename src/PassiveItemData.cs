/*
 * Holds one passive item class's effects as read from a packed table: element resistances, status
 * effects and attribute bonuses. ReadEffects fills them, tagging each entry with a type number.
 * The getters then answer for one element, status or attribute, giving zero for any that was not
 * read.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PassiveItemData
{
	public PassiveItems.eItemPassiveClasses PassiveClass;
	
	public List<string> Descriptions;
	
	public int Tier;
	public int Value;
	public string Caption;

	private List<eStatusEffects> m_status = null;
	private List<ElementEntry> m_element_resistance = null;

	/// <summary>
	/// One slot per hero attribute, indexed by its enum value; an attribute never read stays 0.
	/// </summary>
	private int[] m_attributes = new int[(int)eHeroAttributes.COUNT];

	public PassiveItemData(PassiveItems.eItemPassiveClasses a_class)
	{
		PassiveClass = a_class;

		Tier = 0;
		Value = 0;
		Caption = string.Empty;

		m_status = new List<eStatusEffects>();
		m_element_resistance = new List<ElementEntry>();
	}

	/// <summary>
	/// Layout: effect count (int), then per effect a type (int) and its data. Type 0 reads an
	/// element and its strength, 1 a status, 2 an attribute and its bonus; any other type reads
	/// nothing further.
	/// </summary>
	public void ReadEffects(EncryptedReader a_reader)
	{
		int effectCount = a_reader.ReadInt();

		for(int j = 0; j < effectCount; j++)
		{
			int type = a_reader.ReadInt();

			switch(type)
			{
				case 0:
						m_element_resistance.Add(new ElementEntry(a_reader.ReadEnum<eElements>(), a_reader.ReadInt()));
						break;
				case 1:
						m_status.Add(a_reader.ReadEnum<eStatusEffects>());
						break;
				case 2:
						eHeroAttributes eAttribute = a_reader.ReadEnum<eHeroAttributes>();
						// A later entry for the same attribute overwrites the earlier value
						// instead of adding to it.
						m_attributes[(int)eAttribute] = a_reader.ReadInt();
						break;
			}
		}
	}

	public int GetAttributeBonus(eHeroAttributes eAttribute)
	{
		return m_attributes[(int)eAttribute];
	}

	public float GetStatusEffectValue(eStatusEffects a_status)
	{
		// A status is either present or absent here: 1 if listed, otherwise 0.
		if(m_status.Contains(a_status))
			return 1;
		
		return 0;
	}

    public ObscuredFloat GetElementBonus(eElements a_element)
	{
		// The first entry for the element wins: with two fire entries, only the earlier strength
		// is returned.
		foreach(ElementEntry e in m_element_resistance)
			if(e.Element == a_element)
				return e.Strength;

        return (ObscuredFloat)0;
	}
}
