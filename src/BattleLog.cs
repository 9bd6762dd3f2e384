/*
 * BattleLog is the progress kept across runs in the progress file: the achievements and
 * what they unlock, the victories per hero class and campaign, how far each NPC's story
 * has come, the tavern's candidates and re-rolls and the barkeeper's stories.
 * It also collects the result of each battle action (Begin ... Commit) and checks the
 * achievements against it; unlocked achievements are shown one after another.
 */

using System;
using System.Collections.Generic;
using UnityEngine;

public static class BattleLog
{
    public static readonly int MaxRerolls = 3;
    private static readonly int MaxAchievementId = 99;            // achievement ids are looked up from 0 to this

    public static int barkeeperReplyIndex = 0;                    // the barkeeper's next story, -1 once all are told
    public static int flySwarmCounter = 0;
    public static int barkeeperStoriesHeard = 0;                         // the barkeeper's stories heard in full
    internal static int rerollCount = MaxRerolls;                 // re-rolls of the tavern's candidates left

    private static List<AchievementCondition> achievements = null;
    private static List<ScoreTally> classRecords = new List<ScoreTally>();      // per hero class: victories and defeats
    private static List<ScoreTally> campaignRecords = new List<ScoreTally>();   // per campaign: victories and defeats
    private static List<NpcSpawnSlot> npcRecords = new List<NpcSpawnSlot>();    // per NPC: its story's progress
    private static List<HeroLoadout> roster = new List<HeroLoadout>();          // the tavern's candidates
    private static int lowestPickChance = 100;                    // the lowest chance (percent) a lock was picked with

    // unlocked achievements not yet shown, the one on screen and the popup showing it
    private static List<AchievementCondition> unlockedToShow = new List<AchievementCondition>();
    private static AchievementCondition shownAchievement = null;
    private static PopupAchievement shownOn = null;

    // the battle action being recorded between Begin and Commit
    private static List<CharacterEnemy> defeatedEnemies = new List<CharacterEnemy>();

    private delegate bool ConditionCheck(AchievementCondition achievement, object obj);

    #region Load and save

    public static void Clear()
    {
        achievements = new List<AchievementCondition>();
        classRecords = new List<ScoreTally>();
        campaignRecords = new List<ScoreTally>();
        npcRecords = new List<NpcSpawnSlot>();
        roster = new List<HeroLoadout>();
        rerollCount = MaxRerolls;
        barkeeperReplyIndex = 0;
        flySwarmCounter = 0;
        barkeeperStoriesHeard = 0;
        lowestPickChance = 100;
    }

    public static void Load(EncryptedReader reader)
    {
        LoadAchievements(reader);

        int count = reader.ReadInt();
        for (int i = 0; i < count; i++)
        {
            classRecords.Add(new ScoreTally(reader));
        }
        count = reader.ReadInt();
        for (int i = 0; i < count; i++)
        {
            campaignRecords.Add(new ScoreTally(reader));
        }
        count = reader.ReadInt();
        for (int i = 0; i < count; i++)
        {
            npcRecords.Add(new NpcSpawnSlot(reader));
        }
        count = reader.ReadInt();
        for (int i = 0; i < count; i++)
        {
            roster.Add(new HeroLoadout(reader));
        }

        rerollCount = reader.ReadInt();
        barkeeperReplyIndex = reader.ReadInt();
        flySwarmCounter = reader.ReadInt();
        barkeeperStoriesHeard = reader.ReadInt();
        lowestPickChance = reader.ReadInt();
    }

    // progress files before version 11 hold only the achievements
    public static void LoadLegacy(EncryptedReader reader)
    {
        LoadAchievements(reader);
    }

    private static void LoadAchievements(EncryptedReader reader)
    {
        int count = reader.ReadInt();
        for (int i = 0; i < count; i++)
        {
            int id = reader.ReadInt();
            AchievementState state = AchievementLookup.GetAchievement(id);
            AchievementCondition achievement = (state != null) ? CreateCondition(state, reader) : null;
            if (achievement != null)
            {
                achievements.Add(achievement);
            }
            else
            {
                reader.ReadBool(); // an achievement the table no longer has
            }
        }
    }

    public static void Save(EncryptedWriter writer)
    {
        writer.Write(achievements.Count);
        foreach (AchievementCondition achievement in achievements)
        {
            achievement.SaveProgress(writer);
        }
        writer.Write(classRecords.Count);
        foreach (ScoreTally record in classRecords)
        {
            record.WriteTo(writer);
        }
        writer.Write(campaignRecords.Count);
        foreach (ScoreTally record in campaignRecords)
        {
            record.WriteTo(writer);
        }
        writer.Write(npcRecords.Count);
        foreach (NpcSpawnSlot record in npcRecords)
        {
            record.WriteTo(writer);
        }
        writer.Write(roster.Count);
        foreach (HeroLoadout loadout in roster)
        {
            loadout.WriteTo(writer);
        }

        writer.Write(rerollCount);
        writer.Write(barkeeperReplyIndex);
        writer.Write(flySwarmCounter);
        writer.Write(barkeeperStoriesHeard);
        writer.Write(lowestPickChance);
    }

    // adds what the loaded progress lacks: the achievements of the table, a record per hero class,
    // campaign and NPC
    public static void Refresh()
    {
        if (achievements == null)
        {
            Clear();
        }
        for (int id = 0; id <= MaxAchievementId; id++)
        {
            AchievementState state = AchievementLookup.GetAchievement(id);
            if (state != null && GetAchievement(id) == null)
            {
                AchievementCondition achievement = CreateCondition(state, null);
                if (achievement != null)
                {
                    achievements.Add(achievement);
                }
            }
        }
        while (classRecords.Count < (int)GameEnums.eHeroesClasses.COUNT)
        {
            classRecords.Add(new ScoreTally());
        }
        while (campaignRecords.Count < (int)SaveData.eCampaigns.COUNT)
        {
            campaignRecords.Add(new ScoreTally());
        }
        for (NpcDatabase.Npc npc = 0; npc < NpcDatabase.Npc.COUNT; npc++)
        {
            if (FindNpcRecord(npc) == null)
            {
                npcRecords.Add(new NpcSpawnSlot(npc));
            }
        }
    }

    // the condition kind is named by the achievement's row; the reader, if any, holds whether it is unlocked
    private static AchievementCondition CreateCondition(AchievementState state, EncryptedReader reader)
    {
        Type kind = Type.GetType(state.conditionType);
        if (kind == null || !typeof(AchievementCondition).IsAssignableFrom(kind))
        {
            return null;
        }
        return (AchievementCondition)Activator.CreateInstance(kind, state.achievementID, reader);
    }

    #endregion

    #region Battle record

    public static void Begin()
    {
        defeatedEnemies.Clear();
    }

    public static void AddDefeatedEnemies(List<CharacterEnemy> enemies)
    {
        defeatedEnemies.AddRange(enemies);
    }

    // an action's failure and its turn count for no achievement (the exact count is the run's, see RecordRun)
    public static void MarkFailed()
    {
    }

    public static void SetTurns(int turns)
    {
    }

    // defeated enemies count for the enemy achievements
    public static void Commit()
    {
        if (defeatedEnemies.Count > 0)
        {
            CheckConditions((a, o) => a.CheckEnemies(a, o), new List<CharacterEnemy>(defeatedEnemies));
        }
        defeatedEnemies.Clear();
        UpdateAchievements();
    }

    // an overland event's answer counts for the event achievements
    public static void RecordEvent(EventData.eEvents gameEvent, int optionSelected)
    {
        CheckConditions((a, o) => a.CheckEvent(a, o), new List<int> { (int)gameEvent, optionSelected });
        CheckConditions((a, o) => a.CheckAnyEvent(a, o), null);
        UpdateAchievements();
    }

    public static void RecordSuccessChance(int percent)
    {
        if (percent < lowestPickChance)
        {
            lowestPickChance = percent;
            SaveManager.SaveProgress();
        }
    }

    public static void UpdateHeroes(CharacterHero[] heroes)
    {
        CheckConditions((a, o) => a.CheckHeroLevel(a, o), heroes);
        UpdateAchievements();
    }

    // a finished run counts for its heroes' classes and its campaign; Normal counts as a victory,
    // Easy as a defeat; its count of merges (potions used) for the achievements of a count reached and of an exact count
    public static void RecordRun(SaveData.Difficulty outcome, SaveData data)
    {
        if (classRecords.Count < (int)GameEnums.eHeroesClasses.COUNT)
        {
            Refresh();
        }
        foreach (HeroProfile hero in data.Heroes)
        {
            classRecords[(int)hero.HeroClass].RecordEvent(outcome);
        }
        campaignRecords[(int)data.CurrentCampaign].RecordEvent(outcome);
        CheckConditions((a, o) => a.CheckMinimumLevel(a, o), data.PotionsUsed);
        CheckConditions((a, o) => a.CheckExactLevel(a, o), data.PotionsUsed);
        SaveManager.SaveProgress();
    }

    #endregion

    #region Tavern

    public static SaveData.eCampaigns GetCurrentCampaign()
    {
        return GameState.CurrentRun.CurrentCampaign;
    }

    public static int GetRerollCount()
    {
        return rerollCount;
    }

    public static void ClearRoster()
    {
        roster.Clear();
    }

    public static void AddToRoster(HeroLoadout loadout)
    {
        roster.Add(loadout);
    }

    public static int GetRosterCount()
    {
        return roster.Count;
    }

    public static HeroLoadout GetRosterEntry(int index)
    {
        return roster[index];
    }

    // the barkeeper has told all his stories; they start over
    public static void RestartTalks()
    {
        barkeeperStoriesHeard = NpcDatabase.GetNpcData(NpcDatabase.Npc.TavernBarkeeper).dialogues.Count;
    }

    #endregion

    #region Unlocks and NPCs

    // the first campaign is open, each further one once the one before it was won
    public static bool IsCampaignUnlocked(SaveData.eCampaigns campaign)
    {
        if (campaign == SaveData.eCampaigns.Campaign1)
        {
            return true;
        }
        int before = (int)campaign - 1;
        return before < campaignRecords.Count && campaignRecords[before].GetVictories() > 0;
    }

    // a class is open unless an achievement unlocks it that is not reached yet
    public static bool IsClassUnlocked(GameEnums.eHeroesClasses heroClass)
    {
        if (achievements != null)
        {
            foreach (AchievementCondition achievement in achievements)
            {
                if (achievement.HasUnlockedHero() && achievement.GetUnlockedHero() == heroClass)
                {
                    return achievement.IsUnlocked();
                }
            }
        }
        return true;
    }

    public static ScoreTally GetClassRecord(GameEnums.eHeroesClasses heroClass)
    {
        return classRecords[(int)heroClass];
    }

    public static NpcSpawnSlot GetNpcRecord(NpcDatabase.Npc npc)
    {
        NpcSpawnSlot record = FindNpcRecord(npc);
        if (record == null)
        {
            record = new NpcSpawnSlot(npc);
            npcRecords.Add(record);
        }
        return record;
    }

    private static NpcSpawnSlot FindNpcRecord(NpcDatabase.Npc npc)
    {
        foreach (NpcSpawnSlot record in npcRecords)
        {
            if (record.GetNPCID() == npc)
            {
                return record;
            }
        }
        return null;
    }

    // a new run in the campaign: the NPC's story starts again at the campaign's first quest line
    public static void RestartNpcStory(NpcDatabase.Npc npc, SaveData.eCampaigns campaign)
    {
        npcRecords.Remove(GetNpcRecord(npc));
        foreach (QuestLine quest in NpcDatabase.GetNpcData(npc).questLines)
        {
            if (quest.campaign < campaign)
            {
                GetNpcRecord(npc).Advance();
            }
        }
    }

    // the NPC's quest line: its story's progress, counted from 0
    public static int GetNpcDialogIndex(NpcDatabase.Npc npc)
    {
        return GetNpcRecord(npc).GetSpawnIndex() - NpcSpawnSlot.MinIndex;
    }

    #endregion

    #region Achievements

    public static bool AreAchievementsLoaded()
    {
        return achievements != null && achievements.Count > 0;
    }

    public static List<AchievementCondition> GetAchievements()
    {
        return achievements;
    }

    public static AchievementCondition GetAchievement(int id)
    {
        if (achievements != null)
        {
            foreach (AchievementCondition achievement in achievements)
            {
                if (achievement.GetId() == id)
                {
                    return achievement;
                }
            }
        }
        return null;
    }

    // checks the achievements that depend on the running game alone, then shows the next unlocked
    // achievement that was not shown yet
    public static void UpdateAchievements()
    {
        if (achievements == null)
        {
            return;
        }
        if (GameState.IsValid())
        {
            CheckConditions((a, o) => a.CheckUnconditional(a, o), null);
            CheckConditions((a, o) => a.CheckHeroCondition(a, o), null);
            CheckConditions((a, o) => a.CheckLevelReached(a, o), null);
            CheckConditions((a, o) => a.CheckPlayerState(a, o), null);
            CheckConditions((a, o) => a.CheckGameState(a, o), null);
            CheckConditions((a, o) => a.CheckComplete(a, o), null);
            CheckConditions((a, o) => a.CheckRepeatable(a, o), null);
        }

        ScreenBase screen = ScreenBase.current;
        if (screen == null || screen.v_Popup_Achievement == null || screen.v_Popup_Achievement.IsOpen())
        {
            return;
        }
        // the one shown on this popup has been closed; one shown in an earlier scene is shown again
        if (shownAchievement != null && shownOn == screen.v_Popup_Achievement)
        {
            unlockedToShow.Remove(shownAchievement);
        }
        shownAchievement = null;
        if (unlockedToShow.Count > 0)
        {
            shownAchievement = unlockedToShow[0];
            shownOn = screen.v_Popup_Achievement;
            shownOn.Open(shownAchievement);
        }
    }

    // unlocks the achievements the check accepts; a multi-stage one also needs its target value
    private static void CheckConditions(ConditionCheck check, object obj)
    {
        if (achievements == null)
        {
            return;
        }
        bool unlocked = false;
        foreach (AchievementCondition achievement in achievements)
        {
            if (!achievement.IsUnlocked() && check(achievement, obj)
                && (!achievement.IsMultiStage() || achievement.GetCurrentValue() >= achievement.GetTargetValue()))
            {
                achievement.Unlock();
                unlockedToShow.Add(achievement);
                unlocked = true;
            }
        }
        if (unlocked)
        {
            SaveManager.SaveProgress();
        }
    }

    #endregion
}
