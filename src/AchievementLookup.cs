/*
 * Keeps the achievement rows from a packed table; GetAchievement finds a row by its id and
 * returns null for an id the table lacks. Load must run before any lookup.
 */
using System.Collections.Generic;

public static class AchievementLookup
{
	private static List<AchievementState> s_achievements = null;

	public static AchievementState GetAchievement(int aId)
	{
		foreach (AchievementState state in s_achievements)
		{
			if (state.achievementID == aId)
			{
				return state;
			}
		}
		return null;
	}

	public static void Load(EncryptedReader aReader)
	{
		// Row count, then per row: id (int), title and description (localized), icon (string),
		// unlocked hero class (enum int, COUNT for none), condition kind (AchievementCondition
		// subclass name), values (string list; entries that parse as int are kept as int).
		s_achievements = new List<AchievementState>();
		int count = aReader.ReadInt();
		for (int i = 0; i < count; i++)
		{
			AchievementState state = new AchievementState(aReader.ReadInt());
			state.title = SaveManager.ReadLocalizedString(aReader);
			state.desc = SaveManager.ReadLocalizedString(aReader);
			state.smallIcon = aReader.ReadString();
			state.heroUnlocked = aReader.ReadEnum<GameEnums.eHeroesClasses>();
			state.conditionType = aReader.ReadString();
			foreach (string value in aReader.ReadStringList())
			{
				int number;
				if (int.TryParse(value, out number))
					state.achievementValues.Add(number);
				else
					state.achievementValues.Add(value);
			}
			s_achievements.Add(state);
		}
	}
}
