/*
 * Describes one dungeon. Percent inputs become clamped fractions through GameUtils. The
 * constructor fills a three-slot boss list by scanning every monster id whose enum name starts
 * with the dungeon's name and contains "_Boss_".
 */
using System.Collections.Generic;

public class DungeonInfo
{
	public DungeonRegistry.eDungeons Dungeon;
	public string Title;
	public List<string> Labels;
	public List<string> Descriptions;
	public List<string> Hints;
	public List<string> Keywords;
	public float Difficulty;
	public List<BossSet> Waves;
	public BossSet Bosses;
	public List<string> Images;
	/// <summary>
	/// Index 0 holds the lower bound and index 1 the upper, both already converted by
	/// PercentToFloatClamped.
	/// </summary>
	public float[] Bounds = new float[2];

	public DungeonInfo(DungeonRegistry.eDungeons dungeon, int difficulty, int lowerBound, int upperBound)
	{
		Dungeon = dungeon;
		Title = string.Empty;
		Difficulty = GameUtils.PercentToFloatClamped(difficulty);
		Bounds[0] = GameUtils.PercentToFloatClamped(lowerBound);
		Bounds[1] = GameUtils.PercentToFloatClamped(upperBound);
		Waves = new List<BossSet>();
		Labels = new List<string>();
		Descriptions = new List<string>();
		Hints = new List<string>();
		Keywords = new List<string>();
		Bosses = new BossSet();

		// Pre-filling three None entries lets the scan below assign by index; a slot that no boss
		// name matches stays None.
		for (int i = 0; i < 3; i++)
		{
			Bosses.Monsters.Add(MonsterDatabase.MonsterId.None);
		}

		for (int id = 0; id < (int)MonsterDatabase.MonsterId.COUNT; id++)
		{
			string monsterName = ((MonsterDatabase.MonsterId)id).ToString();
			if (monsterName.StartsWith(Dungeon.ToString()) && monsterName.Contains("_Boss_"))
			{
				int slot = 0;
				// Slot 0 is the default. A name with both markers lands in slot 2 because that
				// test runs last, and a later id for the same slot overwrites an earlier one.
				if (monsterName.Contains("_CT_"))
				{
					slot = 1;
				}
				if (monsterName.Contains("_BK_"))
				{
					slot = 2;
				}
				Bosses.Monsters[slot] = (MonsterDatabase.MonsterId)id;
			}
		}
	}
}
