/*
 * Reads fourteen per-dungeon loot records into a list of ItemRoller objects indexed by dungeon
 * value, which GetLoot then returns directly; Load must run before GetLoot.
 */
using System.Collections.Generic;

public class ItemTable
{
	public enum PassiveSlotKind { None = 0, Body, Head, Trinket, COUNT, }
	public enum ActiveElement { Phoenix = 0, Griffon, Wyrm, Leviathan, Neutral, COUNT, }
	public enum eDropOptionsWeaponType { eDropPhysical = 0, eDropMagical, COUNT, }
	public enum PassiveElement { Phoenix = 0, Griffon, Wyrm, Leviathan, COUNT, }
	public enum ActiveKind { None = 0, Weapon, Spell, Prayer, COUNT, }

	#region --- access
	private static List<ItemRoller> gDatabase;
	public ItemTable() { }
	public static ItemRoller GetLoot(DungeonRegistry.eDungeons efTag) { return gDatabase[(int)efTag]; }
	#endregion

	#region --- database
	public static void Load(EncryptedReader aDBReader)
	{
		gDatabase = new List<ItemRoller>();
		for (int i = 0; i < (int)DungeonRegistry.eDungeons.COUNT; i++) gDatabase.Add(null);
		for (int i = 0; i < (int)DungeonRegistry.eDungeons.COUNT; i++)
		{
			// Each record begins with a dungeon name; storing at the parsed value means record
			// order in the file is free, but a repeated name overwrites the earlier roller and
			// leaves another slot null.
			DungeonRegistry.eDungeons Tag = GameUtils.ParseEnum<DungeonRegistry.eDungeons>(aDBReader.ReadString());
			ItemRoller LOT = new ItemRoller(Tag);
			// Array lengths come from each enum's COUNT: 4, 2, 5, 5, 4 and 4 integers, read in
			// this exact order.
			LOT.activeKinds = ReadArray(aDBReader, (int)ActiveKind.COUNT);
			LOT.activeFlags = ReadArray(aDBReader, (int)eDropOptionsWeaponType.COUNT);
			LOT.weaponElements = ReadArray(aDBReader, (int)ActiveElement.COUNT);
			LOT.spellElements = ReadArray(aDBReader, (int)ActiveElement.COUNT);
			LOT.passiveKinds = ReadArray(aDBReader, (int)PassiveSlotKind.COUNT);
			LOT.passiveElements = ReadArray(aDBReader, (int)PassiveElement.COUNT);
			gDatabase[(int)Tag] = LOT;
		}
	}
	private static int[] ReadArray(EncryptedReader aDBReader, int aCount)
	{
		int[] Array = new int[aCount];
		for (int j = 0; j < aCount; j++) Array[j] = aDBReader.ReadInt();
		return Array;
	}
	#endregion
}
