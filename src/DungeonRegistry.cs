/*
 * Keeps a static table of dungeon records indexed by enum value, which Load fills from an
 * EncryptedReader; the table starts null, so the accessors need Load to have run first. Load reads
 * one record per enum value in a fixed field order: name, three integers, title, four string
 * lists, images, then twelve waves of three monster names unless the dungeon is Overland. Each
 * record is stored at the slot of the dungeon name it reads, not at the loop position.
 */
using System.Collections.Generic;
using Extensions;

public class DungeonRegistry
{
	private static List<DungeonInfo> dungeons = null;

	public DungeonRegistry()
	{
	}

	/// <summary>
	/// Indexes directly by enum value, so it returns null for a slot no loaded record filled.
	/// </summary>
	public static DungeonInfo GetDungeon(eDungeons dungeon)
	{
		return dungeons[(int)dungeon];
	}

	/// <summary>
	/// Matches on each record's Dungeon field instead of the index and falls back to "Unknown" when
	/// nothing matches.
	/// </summary>
	public static string GetDungeonName(eDungeons dungeon)
	{
		foreach (DungeonInfo info in dungeons)
		{
			if (info.Dungeon == dungeon)
			{
				return info.Title;
			}
		}
		return "Unknown";
	}

	public static bool IsSpecialDungeon(eDungeons dungeon)
	{
		return dungeon == eDungeons.CyclopeanPyramid || dungeon == eDungeons.Meteorite || dungeon == eDungeons.Space;
	}

	public static void Load(EncryptedReader reader)
	{
		// Pre-filling with nulls lets records arrive in any order and be placed by their parsed
		// dungeon value.
		dungeons = new List<DungeonInfo>();
		for (int i = 0; i < (int)eDungeons.COUNT; i++)
		{
			dungeons.Add(null);
		}

		for (int i = 0; i < (int)eDungeons.COUNT; i++)
		{
			eDungeons dungeon = GameUtils.ParseEnum<eDungeons>(reader.ReadString());
			// Arguments are evaluated left to right, so the three integers are read as difficulty,
			// lower bound, upper bound.
			DungeonInfo info = new DungeonInfo(dungeon, reader.ReadInt(), reader.ReadInt(), reader.ReadInt());
			info.Title = SaveManager.ReadLocalizedString(reader);
			info.Labels = reader.ReadStringList();
			info.Descriptions = reader.ReadStringList();
			info.Hints = reader.ReadStringList();
			info.Keywords = reader.ReadStringList();
			info.Images = SaveManager.ReadLocalizedStrings(reader);

			if (dungeon != eDungeons.Overland)
			{
				// Wave names in the stream omit the dungeon prefix; in AncientTemple, a stored
				// name X parses as AncientTemple_X.
				string prefix = dungeon.ToString() + "_";
				for (int wave = 0; wave < 12; wave++)
				{
					List<string> monsterNames = reader.ReadStringList();
					info.Waves.Add(new BossSet());
					// Only the first three names of each wave list are used.
					ComponentExtensions.Last<BossSet>(info.Waves).Monsters.Add(GameUtils.ParseEnum<MonsterDatabase.MonsterId>(prefix + monsterNames[0]));
					ComponentExtensions.Last<BossSet>(info.Waves).Monsters.Add(GameUtils.ParseEnum<MonsterDatabase.MonsterId>(prefix + monsterNames[1]));
					ComponentExtensions.Last<BossSet>(info.Waves).Monsters.Add(GameUtils.ParseEnum<MonsterDatabase.MonsterId>(prefix + monsterNames[2]));
				}
			}

			dungeons[(int)dungeon] = info;
		}
	}

	public enum eDungeons : int
	{
		AncientTemple = 0,
		ArcaneArmory = 1,
		CyclopeanPyramid = 2,
		GoblinOutpost = 3,
		HauntedMansion = 4,
		OldVolcano = 5,
		TheBoneyard = 6,
		DevilsReef = 7,
		Overland = 8,
		BytingWoods = 9,
		Meteorite = 10,
		Space = 11,
		StormyPeaks = 12,
		SunkenCity = 13,
		COUNT = 14,
	}
}
