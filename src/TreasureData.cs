/*
 * Keeps the treasure rows from a packed table; a treasure is found by its category and id, or
 * picked at random within a category. Load must run before any lookup.
 */
using System.Collections.Generic;
using Extensions;

public class TreasureData
{
	private static List<TreasureEntry> s_treasures = null;

	public static TreasureEntry GetTreasure(eTreasureTypes aCategory, int aId)
	{
		foreach (TreasureEntry treasure in s_treasures)
		{
			if (treasure.mCategory == aCategory && treasure.mTreasureId == aId)
			{
				return treasure;
			}
		}
		return null;
	}

	public static TreasureEntry GetRandomTreasure(eTreasureTypes aCategory)
	{
		List<TreasureEntry> candidates = new List<TreasureEntry>();
		foreach (TreasureEntry treasure in s_treasures)
		{
			if (treasure.mCategory == aCategory)
			{
				candidates.Add(treasure);
			}
		}
		return candidates.PickRandom();
	}

	public static void Load(EncryptedReader aReader)
	{
		// Row count, then per row: category (enum int), id (int), obstacle, success and failure
		// texts (localized).
		s_treasures = new List<TreasureEntry>();
		int count = aReader.ReadInt();
		for (int i = 0; i < count; i++)
		{
			TreasureEntry treasure = new TreasureEntry(aReader.ReadEnum<eTreasureTypes>(), aReader.ReadInt());
			treasure.mObstacleText = SaveManager.ReadLocalizedString(aReader);
			treasure.mSuccessText = SaveManager.ReadLocalizedString(aReader);
			treasure.mFailureText = SaveManager.ReadLocalizedString(aReader);
			s_treasures.Add(treasure);
		}
	}

	public enum eTreasureTypes
	{
		STR,
		DEX,
		INT,
		FAI,
	}
}
