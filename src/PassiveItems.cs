/*
 * Keeps one PassiveItemData per passive class. Load fills the table from an EncryptedReader in
 * enum order, and lookups use the enum's integer value. The slot (body, head or trinket) and the
 * unique flag are both read from the underscore-separated parts of each enum name.
 */
using System;
using System.Collections.Generic;

public static class PassiveItems
{
	public enum eItemPassiveClasses
	{
		Body_Breastplate,
		Body_Leather,
		Body_Robe,
		Body_Unique_SkybornArmor,
		Body_Unique_DragonArmor,
		Body_Unique_RobeBlueWizard,
		Head_Cap,
		Head_Hat,
		Head_Helmet,
		Head_Unique_Mask,
		Head_Unique_SharkHead,
		Head_Unique_NiceHelmet,
		
		Trinket_Belt,
		Trinket_Fetish,
		Trinket_Necklace,
		Trinket_Pouch,
		Trinket_Ring,
		Trinket_Talisman,
		Trinket_Unique_RedEye,
		Trinket_Unique_ChaosRing,
		Trinket_Unique_PhoenixFeather,
		
		COUNT
	}
	
	private static List<PassiveItemData> _classes = null;
	
	public static eItemPassiveTypes GetPassiveItemType(eItemPassiveClasses a_class)
	{
		string str = a_class.ToString().Split('_')[0];
		
		if(str.StartsWith("Body"))	return eItemPassiveTypes.Body;
		if(str.StartsWith("Head"))	return eItemPassiveTypes.Head;
		
		// Any prefix other than Body or Head counts as a trinket.
		return eItemPassiveTypes.Trinket;
	}
	
	public static bool IsUnique(eItemPassiveClasses a_class)
	{
		// The second segment decides uniqueness. Body_Unique_SkybornArmor gives "Unique" and is
		// unique, while Trinket_Ring gives "Ring" and is not.
		string str = a_class.ToString().Split('_')[1];
		
		return str.StartsWith("Unique");
	}

	public static PassiveItemData GetPassiveItem(eItemPassiveClasses a_class)
	{
		return _classes[(int)a_class];
	}

	public static void Load(EncryptedReader a_reader)
	{
		_classes = new List<PassiveItemData>();
		for(int i = 0; i < (int)eItemPassiveClasses.COUNT; i++)
			_classes.Add(null);
		
		for(int i = 0; i < (int)eItemPassiveClasses.COUNT; i++)
		{
			eItemPassiveClasses passiveClass = (eItemPassiveClasses)i;
			
			// The leading string is read and dropped. The rest of each record is tier, value,
			// effects, descriptions and caption, in that order.
			a_reader.ReadString();
			
			PassiveItemData Passive = new PassiveItemData(passiveClass);
			Passive.Tier = a_reader.ReadInt();
			Passive.Value = a_reader.ReadInt();
			Passive.ReadEffects(a_reader);
			
			Passive.Descriptions = SaveManager.ReadLocalizedStrings(a_reader);
			Passive.Caption = SaveManager.ReadLocalizedString(a_reader);
			_classes[(int)passiveClass] = Passive;
		}
	}
}
