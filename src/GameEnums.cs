/*
 * Holds the hero classes and races and the per-class hero data read from a packed table into a
 * list indexed by class value; Load must run before GetHeroStats.
 */
using System.Collections.Generic;

public class GameEnums
{
	private static List<HeroStats> s_heroes = null;

	public static HeroStats GetHeroStats(eHeroesClasses a_class)
	{
		return s_heroes[(int)a_class];
	}

	public static void Load(EncryptedReader a_reader)
	{
		// Per class in enum order: race, gender (enum ints), title (localized), names (string list),
		// text group count then each group (localized string list), stats LIF STR DEX INT FAI (ints).
		s_heroes = new List<HeroStats>();
		for (int i = 0; i < (int)eHeroesClasses.COUNT; i++)
		{
			HeroStats stats = new HeroStats((eHeroesClasses)i, a_reader.ReadEnum<eRaces>(), a_reader.ReadEnum<eGender>());
			stats.Title = SaveManager.ReadLocalizedString(a_reader);
			stats.Names = a_reader.ReadStringList();

			int textCount = a_reader.ReadInt();
			for (int j = 0; j < textCount; j++)
				stats.TextGroups[j] = SaveManager.ReadLocalizedStrings(a_reader);

			stats.Life = a_reader.ReadInt();
			stats.Strength = a_reader.ReadInt();
			stats.Dexterity = a_reader.ReadInt();
			stats.Intelligence = a_reader.ReadInt();
			stats.Faith = a_reader.ReadInt();
			s_heroes.Add(stats);
		}
	}

	public enum eHeroesClasses
	{
		Alchemist,
		Adventurer,
		Aeromancer,
		Rogue,
		Barbarian,
		Bard,
		Brewmaster,
		Assassin,
		DwarfWarrior,
		Enchantress,
		Gadgeteer,
		Halfling,
		Herbalist,
		Huntsman,
		Paladin,
		Geomancer,
		Hammerphant,
		Lich,
		Skyguardian,
		Undying,
		Wolfrider,
		Warmage,
		Psionic,
		Pirate,
		Plaguebringer,
		Priest,
		Shadowmancer,
		Warrioress,
		Witch,
		Shapeshifter, // last, so a random pick below it never chooses the shapeshifter itself
		COUNT
	}

	public enum eRaces
	{
		Human,
		Dwarf,
		Halfling,
		Skyborn,
		Xinix,
		Randoom,
	}

	// Indexes HeroStats.TextGroups; the table holds one text group per kind.
	public enum eHeroTexts
	{
	}
}
