/*
 * Holds localized strings indexed by EnumKey, which Load fills in key order. GetText and
 * GetRaceName need Load to have run first.
 */
using System.Collections.Generic;

public static class TextTable
{
	private static List<string> s_texts = null;

	public static string GetText(EnumKey a_key)
	{
		return s_texts[(int)a_key];
	}

	public static string GetRaceName(GameEnums.eRaces a_race)
	{
		switch(a_race)
		{
			case GameEnums.eRaces.Human: return GetText(EnumKey.Race_Human);
			case GameEnums.eRaces.Dwarf: return GetText(EnumKey.Race_Dwarf);
			case GameEnums.eRaces.Halfling: return GetText(EnumKey.Race_Halfling);
			case GameEnums.eRaces.Skyborn: return GetText(EnumKey.Race_Skyborn);
			case GameEnums.eRaces.Xinix: return GetText(EnumKey.Race_Xinix);
			case GameEnums.eRaces.Randoom: return GetText(EnumKey.Race_Randoom);
		}
		// Races without a case above return "?" instead of a table lookup.
		return "?";
	}

	public static void Load(EncryptedReader a_reader)
	{
		// Pre-filled with empty strings so each key's slot exists before the second loop
		// overwrites it in order.
		s_texts = new List<string>();
		for(int i = 0; i < (int)EnumKey.COUNT; i++)
			s_texts.Add(string.Empty);
		
		for(int i = 0; i < (int)EnumKey.COUNT; i++)
			s_texts[i] = SaveManager.ReadLocalizedString(a_reader);
	}
}
