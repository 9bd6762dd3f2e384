/*
 * The affix tables of the items (Data12-Data15), each a record count followed by the records, a record's id
 * being its position in the table: the first and second affix of an active item (EntryRecord, ItemData) and
 * of a passive item (HeroData, MonsterData). Records are listed from weakest to strongest.
 * SetItemActive/SetItemPassive give a new item one record of each of its two tables.
 */
using System.Collections.Generic;
using Extensions;

public static class ItemDatabase
{
	private static List<EntryRecord> gEntryRecords;
	private static List<ItemData> gItemData;
	private static List<HeroData> gHeroData;
	private static List<MonsterData> gMonsterData;

	public static EntryRecord GetEntryRecord(int aId) { return gEntryRecords[aId]; }
	public static ItemData GetItemData(int aId) { return gItemData[aId]; }
	public static HeroData GetHeroData(int aId) { return gHeroData[aId]; }
	public static MonsterData GetMonsterData(int aId) { return gMonsterData[aId]; }

	public static void LoadFirstTable(EncryptedReader aDBReader)
	{
		// Layout: count (int), per record: bonus damage (int), name (localized string)
		gEntryRecords = new List<EntryRecord>();
		int Count = aDBReader.ReadInt();
		for (int i = 0; i < Count; i++)
		{
			int Level = aDBReader.ReadInt();
			gEntryRecords.Add(new EntryRecord(i, Level, SaveManager.ReadLocalizedString(aDBReader)));
		}
	}

	public static void LoadSecondTable(EncryptedReader aDBReader)
	{
		// Layout: count (int), per record: name (localized string), primary/secondary/tertiary/quaternary scale (int percent each), status (eStatusEffects), chance (int percent)
		gItemData = new List<ItemData>();
		int Count = aDBReader.ReadInt();
		for (int i = 0; i < Count; i++)
		{
			string Name = SaveManager.ReadLocalizedString(aDBReader);
			int Attack = aDBReader.ReadInt();
			int Defense = aDBReader.ReadInt();
			int Crit = aDBReader.ReadInt();
			int Dodge = aDBReader.ReadInt();
			eStatusEffects Effect = aDBReader.ReadEnum<eStatusEffects>();
			gItemData.Add(new ItemData(i, Name, Attack, Defense, Crit, Dodge, Effect, aDBReader.ReadInt()));
		}
	}

	public static void LoadThirdTable(EncryptedReader aDBReader)
	{
		// Layout: count (int), per record: name (localized string), potency (int percent), LIF, STR, DEX, INT, FAI bonus (int each), element (eElements), resistance (int percent), status (eStatusEffects), resistance (int percent)
		gHeroData = new List<HeroData>();
		int Count = aDBReader.ReadInt();
		for (int i = 0; i < Count; i++)
		{
			string Name = SaveManager.ReadLocalizedString(aDBReader);
			int Weight = aDBReader.ReadInt();
			int[] Bonus = ReadBonus(aDBReader);
			eElements Element = aDBReader.ReadEnum<eElements>();
			int ElementValue = aDBReader.ReadInt();
			eStatusEffects Effect = aDBReader.ReadEnum<eStatusEffects>();
			gHeroData.Add(new HeroData(i, Name, Weight, Bonus[0], Bonus[1], Bonus[2], Bonus[3], Bonus[4], Element, ElementValue, Effect, aDBReader.ReadInt()));
		}
	}

	public static void LoadFourthTable(EncryptedReader aDBReader)
	{
		// Layout: count (int), per record: name (localized string), LIF, STR, DEX, INT, FAI bonus (int each), element (eElements), resistance (int percent), status (eStatusEffects), resistance (int percent)
		gMonsterData = new List<MonsterData>();
		int Count = aDBReader.ReadInt();
		for (int i = 0; i < Count; i++)
		{
			string Name = SaveManager.ReadLocalizedString(aDBReader);
			int[] Bonus = ReadBonus(aDBReader);
			eElements Element = aDBReader.ReadEnum<eElements>();
			int ElementValue = aDBReader.ReadInt();
			eStatusEffects Effect = aDBReader.ReadEnum<eStatusEffects>();
			gMonsterData.Add(new MonsterData(i, Name, 0, Bonus[0], Bonus[1], Bonus[2], Bonus[3], Bonus[4], Element, ElementValue, Effect, aDBReader.ReadInt()));
		}
	}

	private static int[] ReadBonus(EncryptedReader aDBReader)
	{
		int[] Bonus = new int[(int)eHeroAttributes.COUNT];
		for (int j = 0; j < Bonus.Length; j++) Bonus[j] = aDBReader.ReadInt();
		return Bonus;
	}

	// A full item gets the strongest affixes, any other a random one of each table.
	public static void SetItemActive(ActiveItem aItem, ItemFactory.ItemPool aPool, bool aFull)
	{
		aItem.PrimaryLink = aFull ? ComponentExtensions.Last(gEntryRecords) : ComponentExtensions.PickRandom(gEntryRecords);
		aItem.SecondaryLink = aFull ? ComponentExtensions.Last(gItemData) : ComponentExtensions.PickRandom(gItemData);
	}

	// The second affix of a passive carries the element it was rolled for, where the table has one of that element.
	public static void SetItemPassive(PassiveItem aItem, eElements aElement, ItemFactory.ItemPool aPool, bool aFull)
	{
		List<MonsterData> Candidates = gMonsterData.FindAll(delegate(MonsterData aData) { return aData.Element.Element == aElement; });
		if (ComponentExtensions.IsEmpty(Candidates))
		{
			Candidates = gMonsterData;
		}
		aItem.PrimaryPassiveLink = aFull ? ComponentExtensions.Last(gHeroData) : ComponentExtensions.PickRandom(gHeroData);
		aItem.SecondaryPassiveLink = aFull ? ComponentExtensions.Last(Candidates) : ComponentExtensions.PickRandom(Candidates);
	}
}
