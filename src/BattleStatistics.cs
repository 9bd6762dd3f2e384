/*
 * The statistics of one run, taken from its SaveData: how it ended, loot, shop and battle counts, turn figures,
 * the favourite item and skill, the most frequent statuses, and one DeadHeroData per hero. The graveyard keeps
 * one record per finished run (SaveManager.AddRecord); the quest log shows the running one.
 */
using System.Collections.Generic;

/// <summary>
/// A snapshot of one run, built once from SaveData by the two-argument constructor, written with
/// Save and rebuilt with Load. Save and Load must handle the fields in the same order, so a new
/// field has to go into the same position in both.
/// </summary>
public class BattleStatistics
{
	public SaveData.Difficulty m_Outcome;
	public SaveData.eCampaigns m_Campaign;
	public List<DeadHeroData> Heroes;

	public int m_GoldLooted;
	public int m_ItemsBought;
	public int m_ItemsLooted;
	public int m_UniquesLooted;
	public int m_BattleCount;
	public int m_TurnTotal;
	public int m_TurnAverage;
	public int m_TurnMinimum;
	public int m_TurnMaximum;
	public ActiveItems.eItemActiveClasses m_FavoriteItemIndex;
	public int m_FavoriteItemUseCount;
	public ActiveItems.eItemActiveClasses m_FavoriteSkillIndex;
	public int m_FavoriteSkillUseCount;
	public eStatusEffects m_StatusInflictIndex;
	public int m_StatusInflictCount;
	public eStatusEffects m_StatusReceiveIndex;
	public int m_StatusReceiveCount;
	public int m_Revives;
	public int m_PotionsUsed;
	public int m_Drinks;
	public int m_TreasureSucceeded;
	public int m_TreasureFailed;
	public int m_TreasureDestroyed;
	public int m_TreasureIgnored;

	/// <summary>
	/// Leaves every counter at zero and the enums at their default values, and only creates an
	/// empty hero list; Load fills the fields in afterwards.
	/// </summary>
	public BattleStatistics()
	{
		Heroes = new List<DeadHeroData>();
	}

	/// <summary>
	/// The int counters are copied into fields, so later changes to data's counters leave this
	/// record unchanged.
	/// </summary>
	public BattleStatistics(SaveData.Difficulty outcome, SaveData data)
		: this()
	{
		m_Outcome = outcome;
		m_Campaign = data.CurrentCampaign;

		m_GoldLooted = data.GetGoldLooted();
		m_ItemsBought = data.ItemsBought;
		m_ItemsLooted = data.ItemsLooted;
		m_UniquesLooted = data.UniquesLooted;
		m_Revives = data.Revives;
		m_PotionsUsed = data.PotionsUsed;
		m_Drinks = data.SumDrinksBought();
		m_TreasureSucceeded = data.TreasuresSucceeded;
		m_TreasureFailed = data.TreasuresFailed;
		m_TreasureDestroyed = data.TreasuresDestroyed;
		m_TreasureIgnored = data.TreasuresIgnored;

		// One TurnLog entry per battle, holding the turns it took.
		m_BattleCount = data.TurnLog.Count;
		// The minimum starts at 0, but the first entry always overwrites it (i == 0), so a run
		// whose shortest battle took 3 turns reports 3 rather than 0. With an empty TurnLog, the
		// total, minimum and maximum all stay 0.
		m_TurnTotal = 0;
		m_TurnMinimum = 0;
		m_TurnMaximum = 0;
		for (int i = 0; i < data.TurnLog.Count; i++)
		{
			int turns = data.TurnLog[i];
			m_TurnTotal += turns;
			if (i == 0 || turns < m_TurnMinimum)
			{
				m_TurnMinimum = turns;
			}
			if (turns > m_TurnMaximum)
			{
				m_TurnMaximum = turns;
			}
		}
		// For example, battles of 3, 4 and 5 turns give 12 / 3 = 4. The guard avoids a division by
		// zero when no battle was fought.
		m_TurnAverage = (m_BattleCount > 0) ? GameUtils.RoundToInt((float)m_TurnTotal / m_BattleCount) : 0;

		// Items that are not skills count as held items, skills as used items; statuses the heroes put on
		// anyone count as inflicted, the ones enemies put on heroes as suffered.
		m_FavoriteItemIndex = (ActiveItems.eItemActiveClasses)data.ItemUses.GetMostFrequent(out m_FavoriteItemUseCount);
		m_FavoriteSkillIndex = (ActiveItems.eItemActiveClasses)data.SkillUses.GetMostFrequent(out m_FavoriteSkillUseCount);
		m_StatusInflictIndex = (eStatusEffects)data.StatusesInflicted.GetMostFrequent(out m_StatusInflictCount);
		m_StatusReceiveIndex = (eStatusEffects)data.StatusesSuffered.GetMostFrequent(out m_StatusReceiveCount);

		// Builds one DeadHeroData per hero, in the order of data.Heroes. Level, Experience and
		// DeathCount are cast to int to fit the record's fields.
		foreach (HeroProfile hero in data.Heroes)
		{
			DeadHeroData heroData = new DeadHeroData();
			heroData.HeroClass = hero.HeroClass;
			heroData.Level = (int)hero.Level;
			heroData.Name = hero.GetDisplayName();
			heroData.Experience = (int)hero.Experience;
			heroData.KillCount = hero.KillCount;
			heroData.TurnsSurvived = hero.TurnsSurvived;
			heroData.Dungeon = hero.Dungeon;
			heroData.KilledBy = hero.KilledBy;
			heroData.StatusEffect = hero.StatusEffect;
			heroData.DamageDealt = hero.DamageDealt;
			heroData.DamageReceived = hero.DamageReceived;
			heroData.HealDealt = hero.HealDealt;
			heroData.SkillsUsed = hero.SkillsUsed;
			heroData.DeathCount = (int)hero.DeathCount;
			Heroes.Add(heroData);
		}
	}

	/// <summary>
	/// The favourite item, skill and status enums are cast to int before writing, while Load reads
	/// all enums back with ReadEnum.
	/// </summary>
	public void Save(EncryptedWriter writer)
	{
		writer.Write(m_Outcome);
		writer.Write(m_Campaign);
		writer.Write(m_GoldLooted);
		writer.Write(m_ItemsBought);
		writer.Write(m_ItemsLooted);
		writer.Write(m_UniquesLooted);
		writer.Write(m_BattleCount);
		writer.Write(m_TurnTotal);
		writer.Write(m_TurnAverage);
		writer.Write(m_TurnMinimum);
		writer.Write(m_TurnMaximum);
		writer.Write((int)m_FavoriteItemIndex);
		writer.Write(m_FavoriteItemUseCount);
		writer.Write((int)m_FavoriteSkillIndex);
		writer.Write(m_FavoriteSkillUseCount);
		writer.Write((int)m_StatusInflictIndex);
		writer.Write(m_StatusInflictCount);
		writer.Write((int)m_StatusReceiveIndex);
		writer.Write(m_StatusReceiveCount);
		writer.Write(m_Revives);
		writer.Write(m_PotionsUsed);
		writer.Write(m_Drinks);
		writer.Write(m_TreasureSucceeded);
		writer.Write(m_TreasureFailed);
		writer.Write(m_TreasureDestroyed);
		writer.Write(m_TreasureIgnored);

		// The hero count is written before the heroes so that Load knows how many records follow.
		writer.Write(Heroes.Count);
		foreach (DeadHeroData hero in Heroes)
		{
			writer.Write(hero.HeroClass);
			writer.Write(hero.Level);
			writer.WriteString(hero.Name);
			writer.Write(hero.Experience);
			writer.Write(hero.KillCount);
			writer.Write(hero.TurnsSurvived);
			writer.Write(hero.Dungeon);
			writer.Write(hero.KilledBy);
			writer.Write(hero.StatusEffect);
			writer.Write(hero.DamageDealt);
			writer.Write(hero.DamageReceived);
			writer.Write(hero.HealDealt);
			writer.Write(hero.SkillsUsed);
			writer.Write(hero.DeathCount);
		}
	}

	/// <summary>
	/// Must mirror Save field for field. One missing or extra read shifts every later value,
	/// including the hero count.
	/// </summary>
	public void Load(EncryptedReader reader)
	{
		m_Outcome = reader.ReadEnum<SaveData.Difficulty>();
		m_Campaign = reader.ReadEnum<SaveData.eCampaigns>();
		m_GoldLooted = reader.ReadInt();
		m_ItemsBought = reader.ReadInt();
		m_ItemsLooted = reader.ReadInt();
		m_UniquesLooted = reader.ReadInt();
		m_BattleCount = reader.ReadInt();
		m_TurnTotal = reader.ReadInt();
		m_TurnAverage = reader.ReadInt();
		m_TurnMinimum = reader.ReadInt();
		m_TurnMaximum = reader.ReadInt();
		m_FavoriteItemIndex = reader.ReadEnum<ActiveItems.eItemActiveClasses>();
		m_FavoriteItemUseCount = reader.ReadInt();
		m_FavoriteSkillIndex = reader.ReadEnum<ActiveItems.eItemActiveClasses>();
		m_FavoriteSkillUseCount = reader.ReadInt();
		m_StatusInflictIndex = reader.ReadEnum<eStatusEffects>();
		m_StatusInflictCount = reader.ReadInt();
		m_StatusReceiveIndex = reader.ReadEnum<eStatusEffects>();
		m_StatusReceiveCount = reader.ReadInt();
		m_Revives = reader.ReadInt();
		m_PotionsUsed = reader.ReadInt();
		m_Drinks = reader.ReadInt();
		m_TreasureSucceeded = reader.ReadInt();
		m_TreasureFailed = reader.ReadInt();
		m_TreasureDestroyed = reader.ReadInt();
		m_TreasureIgnored = reader.ReadInt();

		// Replaces the list instead of adding to it, so loading into an instance that already
		// holds heroes does not duplicate them.
		Heroes = new List<DeadHeroData>();
		int heroCount = reader.ReadInt();
		for (int i = 0; i < heroCount; i++)
		{
			DeadHeroData hero = new DeadHeroData();
			hero.HeroClass = reader.ReadEnum<GameEnums.eHeroesClasses>();
			hero.Level = reader.ReadInt();
			hero.Name = reader.ReadString();
			hero.Experience = reader.ReadInt();
			hero.KillCount = reader.ReadInt();
			hero.TurnsSurvived = reader.ReadInt();
			hero.Dungeon = reader.ReadEnum<DungeonRegistry.eDungeons>();
			hero.KilledBy = reader.ReadEnum<MonsterDatabase.MonsterId>();
			hero.StatusEffect = reader.ReadEnum<eStatusEffects>();
			hero.DamageDealt = reader.ReadInt();
			hero.DamageReceived = reader.ReadInt();
			hero.HealDealt = reader.ReadInt();
			hero.SkillsUsed = reader.ReadInt();
			hero.DeathCount = reader.ReadInt();
			Heroes.Add(hero);
		}
	}
}
