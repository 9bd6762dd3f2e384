/*
 * GameState holds the running game: the save data of the current run (CurrentRun),
 * the party, the dungeon and its rooms, and the rules the scenes share about them
 * (backpack size, element relations, target ranges).
 */

using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Extensions;

public static class GameState
{
    public static readonly int saveVersion = 100;                 // shown as "Version 1.00"
    public static readonly string versionText = "Version " + saveVersion.ToString().Substring(0, 1) + "." + saveVersion.ToString().Substring(1);

    // the save data of the current run, null when no run is loaded
    public static SaveData CurrentRun = null;

    private static readonly int BackpackCapacity = 8;             // the backpack shows 2 rows of 4 items
    private static readonly int HeroesPerParty = 3;
    private static readonly string BackupFolderName = "Backup";

    // damage factors of the element relations: the attacking element against the enemy's element
    private static readonly float StrongMultiplier = 1.5f;
    private static readonly float WeakMultiplier = 0.5f;
    private static readonly float AbsorbMultiplier = 0f;

    #region Save data

    public static void Reset()
    {
        CurrentRun = null;
    }

    public static bool IsSaveLoaded()
    {
        return CurrentRun != null;
    }

    // a run with a campaign and a full party, the only kind that is saved
    public static bool IsValid()
    {
        return CurrentRun != null && CurrentRun.CurrentCampaign != SaveData.eCampaigns.COUNT && CurrentRun.Heroes.Count == HeroesPerParty;
    }

    // starts a new run in the given campaign; the party is hired in the tavern
    public static void CreateSaveData(SaveData.eCampaigns campaign)
    {
        CurrentRun = new SaveData();
        CurrentRun.CurrentCampaign = campaign;
        BattleLog.rerollCount = BattleLog.MaxRerolls;
        BattleLog.RestartNpcStory(NpcDatabase.Npc.TavernQuestGiver, campaign);
    }

    // the saved run is given up for a new one: its files are copied to the backup folder, it is
    // recorded in the graveyard as abandoned and deleted; false when there is no readable run
    public static bool BackupSaveGameIfAbandoned()
    {
        if (!SaveManager.LoadGameState())
        {
            return false;
        }

        string backupDirectory = Path.Combine(SaveManager.GetDataDirectory(), BackupFolderName) + Path.DirectorySeparatorChar;
        try
        {
            Directory.CreateDirectory(backupDirectory);
        }
        catch (System.Exception)
        {
        }
        SaveManager.CopyAllSaves(backupDirectory);

        RecordRun(SaveData.Difficulty.Hard);
        SaveManager.DeleteStatsRecordsAndCheckpoints();
        Reset();
        return true;
    }

    // the run is over (Easy: the party fell, Normal: the campaign is won, Hard: abandoned):
    // it is recorded, its save files are deleted and the graveyard shows the records
    public static void EndRun(SaveData.Difficulty outcome)
    {
        RecordRun(outcome);
        SaveManager.DeleteStatsRecordsAndCheckpoints();
        Reset();

        if (ScreenBase.current != null)
        {
            ScreenBase.current.FadeToScene(eScenes.eSceneGraveyard, false, Fading.eFadingColors.Black, 0f);
        }
    }

    private static void RecordRun(SaveData.Difficulty outcome)
    {
        SaveManager.AddRecord(new BattleStatistics(outcome, CurrentRun));
        BattleLog.ClearRoster();                                  // the next run's tavern rolls new candidates
        BattleLog.RecordRun(outcome, CurrentRun);
    }

    public static GameModes GetGameMode()
    {
        if (CurrentRun == null || CurrentRun.GetPendingEncounter() == null)
        {
            return GameModes.Town;
        }
        if (CurrentRun.CurrentRoom == DialogSlot.COUNT)
        {
            return GameModes.DungeonFinished;
        }
        return GameModes.Dungeon;
    }

    // the dungeons whose quests are done; the quest of the current leader is still running
    public static int GetCompletedDungeons()
    {
        if (CurrentRun == null)
        {
            return 0;
        }
        return CurrentRun.Quests.Count - (CurrentRun.ActiveQuest != null ? 1 : 0);
    }

    #endregion

    #region Party

    public static HeroLoadout CreateLoadout(GameEnums.eHeroesClasses heroClass)
    {
        HeroLoadout loadout = new HeroLoadout(heroClass);

        // the name the hero is known by
        int nameCount = (heroClass == GameEnums.eHeroesClasses.Shapeshifter)
            ? ClassDataTable.HeroOrigins[4].Count
            : GameEnums.GetHeroStats(heroClass).Names.Count;
        loadout.nameIndex = RandomSource.RangeInt(0, nameCount);

        // per skill slot: the attribute the hero's training raises and the level the skill is learnt at
        for (int i = 0; i < 2; i++)
        {
            loadout.skillAttributes.Add(RandomSource.RangeInt(0, (int)eHeroAttributes.COUNT));
            loadout.skillLevels.Add(new List<int> { RandomSource.RangeIntInclusive(1, 3) });
        }
        return loadout;
    }

    public static HeroProfile CreateProfile(HeroLoadout loadout)
    {
        HeroProfile profile = new HeroProfile(loadout.heroClass, loadout.nameIndex);

        profile.Level = 1;
        profile.Experience = loadout.experience;
        profile.AttributePoints = 0;
        profile.Life = profile.GetAttribute(eHeroAttributes.LIF);
        profile.Strength = profile.GetAttribute(eHeroAttributes.STR);
        profile.Dexterity = profile.GetAttribute(eHeroAttributes.DEX);
        profile.Intelligence = profile.GetAttribute(eHeroAttributes.INT);
        profile.Faith = profile.GetAttribute(eHeroAttributes.FAI);
        profile.Health = -1;                                        // full health once the stats are known

        profile.ClassBonuses = new Equipment[loadout.skillAttributes.Count];
        for (int i = 0; i < loadout.skillAttributes.Count; i++)
        {
            profile.ClassBonuses[i] = new Equipment((eHeroAttributes)loadout.skillAttributes[i], profile.SkillSlots[i].ActiveClass, loadout.skillLevels[i][0]);
        }
        profile.Notes = new string[0];
        return profile;
    }

    public static CharacterHero SpawnHero(HeroProfile profile, int slotIndex, bool battleReady)
    {
        CharacterHero hero = PrefabManager.Spawn(PrefabManager.pPrefabManagerGlobalInstance.v_Prefab_Hero).GetComponent<CharacterHero>();
        hero.Initialize(profile, slotIndex, battleReady);
        return hero;
    }

    // the party of the current run, in battle with fists for empty hands and the break-stun item
    public static void LoadHeroesForScene(ref CharacterHero[] heroes, bool battle)
    {
        heroes = new CharacterHero[CurrentRun.Heroes.Count];
        for (int i = 0; i < heroes.Length; i++)
        {
            heroes[i] = SpawnHero(CurrentRun.Heroes[i], i, battle);
        }
    }

    public static void SetParty(List<CharacterHero> party)
    {
        CurrentRun.Heroes = new List<HeroProfile>();
        for (int i = 0; i < party.Count; i++)
        {
            CurrentRun.Heroes.Add(party[i].GetData());
        }
        BattleLog.UpdateAchievements();
    }

    public static bool TryReroll()
    {
        if (BattleLog.rerollCount <= 0)
        {
            return false;
        }
        BattleLog.rerollCount--;
        BattleLog.ClearRoster();
        SaveManager.SaveProgress();
        return true;
    }

    #endregion

    #region Dungeon and rooms

    // the dungeon the party is in; outside of one it is the overland
    public static DungeonInfo GetCurrentDungeon()
    {
        if (GetDungeon() == null)
        {
            return DungeonRegistry.GetDungeon(DungeonRegistry.eDungeons.Overland);
        }
        return GetDungeon().GetDungeonData();
    }

    public static DungeonSequence GetDungeon()
    {
        return (CurrentRun == null) ? null : CurrentRun.GetPendingEncounter();
    }

    // the quest the party follows: the latest one taken, before any the quest giver's next one
    public static NpcQuestRecord GetCurrentQuest()
    {
        if (!ComponentExtensions.IsEmpty<NpcQuestRecord>(CurrentRun.Quests))
        {
            return ComponentExtensions.Last<NpcQuestRecord>(CurrentRun.Quests);
        }
        NpcDatabase.Npc questGiver = NpcDatabase.Npc.TavernQuestGiver;
        return new NpcQuestRecord(NpcDatabase.GetNpcData(questGiver), BattleLog.GetNpcDialogIndex(questGiver), DungeonRegistry.eDungeons.Overland);
    }

    public static bool IsBossMap()
    {
        return GetGameMode() == GameModes.Dungeon && CurrentRun.CurrentRoom == DialogSlot.Slot7;
    }

    public static bool CanGoNextRoom(ref string info)
    {
        if (CurrentRun.Items.Count > GetBackpackCapacity())
        {
            info = TextTable.GetText(EnumKey.Message_EnterImpossible_Backpack);
            return false;
        }
        if (GetGameMode() == GameModes.Town && CurrentRun.ActiveQuest == null)
        {
            info = TextTable.GetText(EnumKey.Town_PopupLeave_NoQuest);
            return false;
        }
        return true;
    }

    // the NPC gives its quest (after a completed one, its next): a dungeon is rolled for it and the party follows
    // it (the Overland leads there); the NPC's story goes on to its next quest line
    public static void TakeQuest(NpcDatabase.Npc npc)
    {
        NpcQuestState quest = GetNpcQuestState(npc);
        if (quest.GetQuestState() == NPC.NpcState.QuestCompleted)
        {
            quest.ResetQuest();
        }
        if (quest.TryStartQuest())
        {
            CurrentRun.Quests.Add(new NpcQuestRecord(quest.GetNpcData(), quest.GetDialogIndex(), quest.GetQuestDungeon()));
            CurrentRun.ActiveQuest = quest;
            quest.BeginQuest();
            SaveManager.SaveProgress();
        }
    }

    // a treasure of the run waits in the next room unless it is the boss room
    public static void EnterNextRoom(ScreenBase screen)
    {
        if (CurrentRun.CurrentRoom != DialogSlot.Slot7 && !ComponentExtensions.IsEmpty<TreasureData.eTreasureTypes>(CurrentRun.Treasures))
        {
            screen.FadeToScene(eScenes.eSceneRoomTreasure, false, Fading.eFadingColors.Black, 0f);
        }
        else
        {
            screen.FadeToScene(eScenes.eSceneBattle, false, Fading.eFadingColors.Black, 0f);
        }
    }

    // the room is cleared; after the boss room the dungeon's quest is done
    public static void AdvanceRoom()
    {
        CurrentRun.CurrentRoom = CurrentRun.CurrentRoom + 1;
        if (CurrentRun.CurrentRoom > DialogSlot.Slot7)
        {
            CurrentRun.CurrentRoom = DialogSlot.COUNT;
            if (CurrentRun.ActiveQuest != null)
            {
                CurrentRun.ActiveQuest.MarkQuestComplete();
                CurrentRun.ActiveQuest = null;
            }
        }
        SaveManager.SaveRecords();

        if (ScreenBase.current != null)
        {
            ScreenBase.current.FadeToScene(eScenes.eSceneInventory, false, Fading.eFadingColors.Black, 0f);
        }
    }

    // back from a finished dungeon in town: the dungeon is left and the vendors restock
    public static void ClearVendors()
    {
        if (GetGameMode() == GameModes.DungeonFinished && ScreenBase.CurrentScene != eScenes.eSceneInventory)
        {
            CurrentRun.SetPendingEncounter(null);
            CurrentRun.LibraryStock = null;
            CurrentRun.BlacksmithStock = null;
        }
    }

    #endregion

    #region Backpack

    public static int GetBackpackCapacity()
    {
        return BackpackCapacity;
    }

    public static bool HasBackpackSpace()
    {
        return CurrentRun.Items.Count < GetBackpackCapacity();
    }

    #endregion

    #region NPCs

    public static NpcData GetNpcData(string npcKey)
    {
        return NpcDatabase.GetNpcData(GameUtils.ParseEnum<NpcDatabase.Npc>(npcKey));
    }

    // the quest state of an NPC in this run, created on first use
    public static NpcQuestState GetNpcQuestState(NpcDatabase.Npc npc)
    {
        foreach (NpcQuestState state in CurrentRun.NpcStates)
        {
            if (state.Npc == npc)
            {
                return state;
            }
        }
        NpcQuestState newState = new NpcQuestState(npc);
        CurrentRun.NpcStates.Add(newState);
        return newState;
    }

    #endregion

    #region Combat rules

    // Phoenix beats Griffon beats Wyrm beats Leviathan beats Phoenix; the same element is absorbed,
    // opposite elements and the neutral element do nothing special
    public static eElementRelations GetElementRelation(eElements attack, eElements defense)
    {
        if (attack == eElements.Neutral || defense == eElements.Neutral)
        {
            return eElementRelations.Neutral;
        }
        if (attack == defense)
        {
            return eElementRelations.Absorb;
        }

        int elementCount = 4;
        int step = ((int)defense - (int)attack + elementCount) % elementCount;
        if (step == 1)
        {
            return eElementRelations.Strong;
        }
        if (step == elementCount - 1)
        {
            return eElementRelations.Weak;
        }
        return eElementRelations.Neutral;
    }

    public static float GetElementMultiplier(eElementRelations relation)
    {
        switch (relation)
        {
            case eElementRelations.Strong: return StrongMultiplier;
            case eElementRelations.Weak: return WeakMultiplier;
            case eElementRelations.Absorb: return AbsorbMultiplier;
        }
        return 1f;
    }

    // ranges that reach the other side (and so carry the element): all but the user, one of its
    // own side or its whole side
    public static bool IsOffensiveRange(ActivationInfo range)
    {
        return range != ActivationInfo.Self && range != ActivationInfo.Single && range != ActivationInfo.Beam;
    }

    #endregion
}
