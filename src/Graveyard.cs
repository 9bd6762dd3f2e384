/*
 * The graveyard scene shows the records of finished runs. For now it holds the statics the statistics display
 * and the achievements use: labels for the statistics and the best value any run reached.
 */
using System.Collections.Generic;

public abstract class Graveyard : ScreenBase
{
	// A label, with ": " appended when a value follows it.
	public static string GetText(EnumKey key, bool withSeparator)
	{
		return GetLocalizedText(key) + (withSeparator ? ": " : string.Empty);
	}

	// A label followed by its value.
	public static string GetText(EnumKey key, int value)
	{
		return GetText(key, true) + GameUtils.FormatThousands(value);
	}

	// The most potions used in one run, over the recorded runs and the current one.
	public static int GetMaxHeroMerge()
	{
		int best = GameState.IsSaveLoaded() ? GameState.Inventory2.Retreats : 0;
		List<BattleStatistics> records = null;
		SaveManager.LoadRecords(ref records);
		foreach (BattleStatistics record in records)
		{
			if (record.m_PotionsUsed > best)
			{
				best = record.m_PotionsUsed;
			}
		}
		return best;
	}
}
