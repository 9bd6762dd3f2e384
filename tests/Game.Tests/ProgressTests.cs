// The overland journey (J16), the graveyard (J7, J23), the achievements scene and conditions (J7, J22, J9) and the
// Android ad start (J32), through the player; the achievement conditions also through the game's own classes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ProgressTests
{
	const string ToTitle = "wait 5;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 3;";

	// A run of three heroes that took the tavern's quest, saved in the inventory as the game saves it.
	static void SaveRunWithQuest()
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		for (int i = 0; i < 3; i++)
			GameState.CurrentRun.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(GameEnums.eHeroesClasses.Barbarian)));
		GameState.TakeQuest(NpcDatabase.Npc.TavernQuestGiver);
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		SaveManager.SaveStats();
		ScreenBase.CurrentScene = eScenes.COUNT;
		GameState.Reset();
	}

	static string Screen(PlayerSession session, string commands)
	{
		foreach (string command in commands.Split(';'))
			session.Execute(command);
		return string.Join("\n", session.ScreenLines());
	}

	// Closes the achievement popups on screen (those unlocked earlier in this process show in the next scene).
	static string CloseAchievements(PlayerSession session, string screen)
	{
		while (screen.Contains("v_Popup_Achievement/v_TextMesh_Title"))
			screen = Screen(session, "press EventClose v_Popup_Achievement;wait 1;show");
		return screen;
	}

	// From the title: Continue into the saved inventory, then on to the overland.
	static PlayerSession ToOverland(StringWriter output)
	{
		SaveRunWithQuest();
		var session = new PlayerSession("SceneTitleMenu") { Output = output };
		CloseAchievements(session, Screen(session, "wait 2;press EventButtonContinue;wait 2;show"));
		Assert.Contains("scene SceneOverland", CloseAchievements(session, Screen(session, "press EventButtonGo;wait 2;show")));
		return session;
	}

	[Fact]
	public void Overland_EventAnswerGivesLootThenPartyEntersTheDungeon()
	{
		var output = new StringWriter();
		var session = ToOverland(output);
		string screen;
		int goldBefore = GameState.CurrentRun.GetGold();

		// the event comes along the way and its speaker talks; after the lines the answers are offered
		screen = Screen(session, "wait 5;press EventTalkAdvance;press EventTalkAdvance");
		int loot = screen.Contains("Farmer") ? 2 : screen.Contains("Beekeeper") ? 1 : 0;
		screen = Screen(session, "press EventTalkAdvance;press EventTalkAdvance;show");
		Assert.Contains("button v_Talkbox/v_ButtonsOptions_" + loot + " enabled", screen);

		// the answer's lines, then its loot: gold rises
		screen = Screen(session, "click v_ButtonsOptions_" + loot + ";press EventTalkAdvance;press EventTalkAdvance;wait 1;show");
		Assert.True(GameState.CurrentRun.GetGold() > goldBefore, screen);
		Assert.True(BattleLog.GetAchievement(2).IsUnlocked());     // any overland event
		Assert.Single(GameState.CurrentRun.Items);               // the answer's drop
		CloseAchievements(session, screen);

		// the loot screen goes, the party walks on and enters the first room of its quest's dungeon
		screen = Screen(session, "press EventSkipLoot;wait 15;show");
		Assert.Contains("scene SceneRoomTreasure", screen);
		Assert.Equal(GameModes.Dungeon, GameState.GetGameMode());
		Assert.DoesNotContain("error", output.ToString());
	}

	// Paused (the pause popup open), the party stands still: the event does not come; closed, it comes.
	[Fact]
	public void Overland_StandsStillWhilePaused()
	{
		var session = ToOverland(new StringWriter());
		Assert.DoesNotContain("v_TalkingName", Screen(session, "press EventButtonPause;wait 8;show"));
		Assert.Contains("text v_Talkbox/v_TalkingName: ", Screen(session, "press EventClose v_Popup_Pause;wait 5;show"));
	}

	// A rest on the way: the popup offers the inventory; from there the party sets out onto the way again.
	[Fact]
	public void Overland_RestOpensTheInventoryThenTheJourneyGoesOn()
	{
		var session = ToOverland(new StringWriter());
		string screen = Screen(session, "press EventButtonInventory;wait 1;show");
		Assert.Contains("text v_Popup_Inventory/v_Objects[0]: Rest and open the inventory?", screen);
		Assert.Contains("button v_Popup_Inventory/v_Objects[1] enabled", screen);
		Assert.Contains("scene SceneInventory", Screen(session, "press EventPopupInventoryButtonBreak;wait 4;show"));
		Assert.Contains("text v_Talkbox/v_TalkingName: ", Screen(session, "press EventButtonGo;wait 7;show"));
	}

	// Save and Exit on the way, then Continue: the same event, on the way travelled (it speaks at once).
	[Fact]
	public void Overland_SaveAndExitThenContinueGivesTheSameEvent()
	{
		var session = ToOverland(new StringWriter());
		string name = Regex.Match(Screen(session, "wait 5;show"), "v_TalkingName: (\\w+)").Groups[1].Value;
		for (int i = 0; i < 2; i++)
		{
			string screen = Screen(session, "press EventButtonPause;press EventButtonSaveAndExit;wait 3;press EventButtonContinue;wait 2;show");
			Assert.Contains("scene SceneOverland\ntext v_Talkbox/v_TalkingName: " + name, screen);
		}
	}

	[Fact]
	public void Graveyard_FromTitleShowsTheRecordsAndGoesBack()
	{
		string screen = new PlayerRun().Play(ToTitle + "press EventButtonGraveyard;wait 2;show;press EventButtonBack;wait 2;show");
		Assert.Contains("scene SceneGraveyard\ntext v_TextMesh_Title: No heroes rest here yet.", screen);
		Assert.Contains("scene SceneTitleMenu", screen.Substring(screen.IndexOf("scene SceneGraveyard")));

		// a run that ends is recorded and shown
		SaveRunWithQuest();
		SaveManager.DeleteGraveyardFile();
		SaveManager.LoadGameState();
		GameState.CurrentRun.AddGold(1234, false);
		HeroProfile fallen = GameState.CurrentRun.Heroes[0];      // fallen as SaveData.RecordBattleResult records it
		fallen.DeathCount = 1;
		fallen.Dungeon = DungeonRegistry.eDungeons.GoblinOutpost;
		fallen.KilledBy = MonsterDatabase.MonsterId.GoblinOutpost_SpearGob;
		GameState.EndRun(SaveData.Difficulty.Normal);
		screen = Screen(new PlayerSession("SceneGraveyard"), "wait 2;show");
		Assert.Contains("text v_TextMesh_Title: One party rests here.", screen);
		Assert.Contains("text v_TextMesh_Tombstone: Victorious", screen);
		Assert.Contains("Gold looted: 1,234", screen);
		Assert.Contains("v_HeroStatisticsDisplays[2]", screen);
		Assert.Contains("Deaths: 1\\nKilled in battle: Goblin Outpost, Spear Gob", screen);
	}

	[Fact]
	public void Progress_FromTitleShowsTheAchievementsAndGoesBack()
	{
		string screen = new PlayerRun().Play(ToTitle + "press EventButtonAchievements;wait 2;show;press EventButtonBack;wait 2;show");
		Assert.Contains("scene SceneProgress", screen);
		Assert.Contains("text v_TextMesh_Achievements: First Steps: Start a new game.", screen);
		Assert.Contains("Fly Whisperer: Deal with three fly swarms wisely. (0/3) - Unlocks Herbalist", screen);
		Assert.Contains("scene SceneTitleMenu", screen.Substring(screen.IndexOf("scene SceneProgress")));
	}

	// Each condition kind the overland, the run's end and the game state check unlocks on its event, and what it gates.
	[Fact]
	public void AchievementConditions_UnlockOnTheirEvents()
	{
		SaveRunWithQuest();
		SaveManager.LoadGameState();
		BattleLog.Clear();
		BattleLog.Refresh();
		Assert.False(BattleLog.IsClassUnlocked(GameEnums.eHeroesClasses.Adventurer));

		BattleLog.UpdateAchievements();
		Assert.True(BattleLog.GetAchievement(1).IsUnlocked());                     // AlwaysMetCondition: a valid game
		Assert.False(BattleLog.GetAchievement(12).IsUnlocked());                   // RaceAchievement: not all dwarves
		Assert.False(BattleLog.GetAchievement(53).IsUnlocked());                   // TavernAchievement: stories not heard

		BattleLog.RecordEvent(EventData.eEvents.FlySwarmLure, 1);
		Assert.True(BattleLog.GetAchievement(2).IsUnlocked());                     // AnyEventAchievement
		Assert.True(BattleLog.IsClassUnlocked(GameEnums.eHeroesClasses.Adventurer));
		Assert.True(BattleLog.GetAchievement(14).IsUnlocked());                    // SwarmEventAchievement: that answer
		Assert.False(BattleLog.GetAchievement(13).IsUnlocked());                   // three good answers needed
		BattleLog.RecordEvent(EventData.eEvents.FlySwarmFire, 2);
		BattleLog.RecordEvent(EventData.eEvents.FlySwarmRun, 0);
		Assert.True(BattleLog.GetAchievement(13).IsUnlocked());

		BattleLog.barkeeperStoriesHeard = NpcDatabase.GetNpcData(NpcDatabase.Npc.TavernBarkeeper).dialogues.Count;
		BattleLog.UpdateAchievements();
		Assert.True(BattleLog.GetAchievement(53).IsUnlocked());                    // renaming in the tavern

		GameState.CurrentRun.PotionsUsed = 2;
		BattleLog.RecordRun(SaveData.Difficulty.Easy, GameState.CurrentRun);
		Assert.True(BattleLog.GetAchievement(10).IsUnlocked());                    // LevelAchievement at the run's end

		// HeroLevelAchievement, checked on the inventory's heroes: a hero's level counts, not its health
		SaveRunWithQuest();
		Screen(new PlayerSession("SceneTitleMenu"), "wait 2;press EventButtonContinue;wait 2");
		BattleLog.Clear();
		BattleLog.Refresh();
		BattleLog.UpdateHeroes(ScreenBase.current.heroes);
		Assert.False(BattleLog.GetAchievement(9).IsUnlocked());
		ScreenBase.current.heroes[2].GetData().Level = 5;
		BattleLog.UpdateHeroes(ScreenBase.current.heroes);
		Assert.True(BattleLog.GetAchievement(9).IsUnlocked());
		GameState.Reset();
	}

	[Fact]
	public void Android_StartsTheAdServicesOnlyThere()
	{
		var android = new PlayerRun();
		android.Play("wait 2", "--platform", "Android");
		Assert.Contains("ChartboostAndroid.init", File.ReadAllText(android.LogFile()));
		var desktop = new PlayerRun();
		desktop.Play("wait 2");
		Assert.DoesNotContain("ChartboostAndroid.init", File.ReadAllText(desktop.LogFile()));
	}
}
