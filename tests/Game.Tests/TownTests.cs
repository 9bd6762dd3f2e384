// The town (J10-J14, J33, J34) through the player: hiring in the tavern, the tavern when returning, the town's buildings,
// the temple and the library's shop, the campaign played to its end and the blacksmith; and the backpack rule the shop and
// the inventory rest on.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class TownTests
{
	const string ToTavern = "wait 5;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 1;press EventButtonNewGame;wait 1;"
		+ "press EventCampaign1;wait 3;press EventPopupWelcomeButtonOK;wait 2;";

	// Inspects the n-th candidate and hires it (the popup takes its time to close).
	static string Hire(int n)
	{
		return "click v_Prefab_Hero(Clone)/Selector#" + n + ";wait 1;press EventPopupHire;wait 1;";
	}

	// Three heroes hired, the adventure started: they walk out, the quest giver speaks, the party goes to the town.
	static readonly string NewGame = ToTavern + Hire(1) + Hire(2) + Hire(3)
		+ "press EventButtonStart;wait 20;press EventTalkAdvance;wait 1;press EventTalkAdvance;wait 4;";

	const string Continue = "wait 5;press EventButtonContinue;wait 3;";

	static void NoErrors(string output)
	{
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("error ", output);
	}

	// The screen after the last "scene" line of the output.
	static string Last(string output)
	{
		return output.Substring(output.LastIndexOf("scene "));
	}

	static int Number(string screen, string name)
	{
		return int.Parse(Regex.Match(screen, Regex.Escape(name) + @": (\d+)").Groups[1].Value);
	}

	[Fact]
	public void J10_Hiring_InspectHireDismissRerollThenStartToTown()
	{
		string screen = new PlayerRun().Play(ToTavern + "show;click v_Prefab_Hero(Clone)/Selector#1;wait 1;press EventSelectSkill2;show;"
			+ "press EventPopupChangeHeroName;wait 1;show;press EventPopupWelcomeButtonOK;wait 1;"
			+ Hire(1) + Hire(2) + Hire(3) + "show;press EventButtonUnhire1;wait 1;show;press EventButtonReroll;wait 3;show");
		NoErrors(screen);
		string[] screens = screen.Split("scene SceneTavern");
		// six candidates at the first difficulty; the inspected one with its class and two skills
		Assert.Equal(6, Regex.Matches(screens[1], "Selector enabled").Count);
		Assert.Matches(@"text v_Popup_HeroInfo/v_Popup_Textmeshs\[3\]: [^\\]+ \(\d\+\) \\n[^\\]+ \(\d\+\)", screens[2]);
		Assert.Contains("text v_Popup_HeroInfo/v_TextmeshHeroSkillNames[1]: ", screens[2]);
		Assert.Contains("text v_Popup_HeroInfo/v_DisplaySkill/v_ItemTexts[0]: " + Regex.Match(screens[2], @"v_TextmeshHeroSkillNames\[1\]: (.*)").Groups[1].Value, screens[2]);
		// renaming waits for its achievement
		Assert.Contains("text v_Popup_Welcome/v_Objects[0]: Unlock the achievement to rename heroes:\\n\\n\"Regular\"", screens[3]);
		// three hired: start; one dismissed: no start, re-roll offered; re-rolled: one re-roll less
		Assert.Contains("button v_Button_Start enabled", screens[4]);
		Assert.Equal(3, Regex.Matches(screens[4], @"text v_HeroDisplays\[\d\]: \w").Count);
		Assert.DoesNotContain("v_Button_Start", screens[5]);
		Assert.Equal(2, Regex.Matches(screens[5], @"text v_HeroDisplays\[\d\]: \w").Count);
		Assert.Contains("Rerolls left: 3x", screens[5]);
		Assert.Contains("Rerolls left: 2x", screens[6]);

		var r = new PlayerRun();
		screen = r.Play(ToTavern + Hire(1) + Hire(2) + Hire(3) + "press EventButtonStart;wait 20;show;press EventTalkAdvance;wait 1;press EventTalkAdvance;wait 4;show");
		NoErrors(screen);
		Assert.Contains("text v_Talkbox/v_TalkingName: Mayor Gilbert", screen);
		Assert.StartsWith("scene SceneTown", Last(screen));
		Assert.True(File.Exists(r.DataFile(PlayerRun.SaveFileName("RecordsFileName"))));

		// party and gold saved: Continue opens the town with three heroes, the tavern shows the starting gold
		screen = r.Play(Continue + "show;press EventButtonTavern;wait 8;show");
		NoErrors(screen);
		Assert.Equal(3, Regex.Matches(screen.Split("scene ")[1], "Selector").Count);
		Assert.Contains("text v_Textmesh_Gold: 800", Last(screen));
	}

	[Fact]
	public void J11_TavernReturning_DrinkTalkBandLeave()
	{
		var r = new PlayerRun();
		r.Play(NewGame);
		string screen = r.Play(Continue + "press EventButtonTavern;wait 8;show;press EventButtonDecisionDrink2;wait 3;show;"
			+ "press EventButtonDecisionTalk;wait 1;show;press EventTalkAdvance;wait 1;press EventBand;wait 1;show;press EventButtonDecisionLeave;wait 10;show");
		NoErrors(screen);
		string[] screens = screen.Split("scene SceneTavern");
		Assert.Contains("text v_Textmesh_Gold: 800", screens[1]);
		Assert.Contains("Drinks:\\n0", screens[1]);
		Assert.Contains("Ale\\n   ||5", screens[1]);
		Assert.Contains("text v_Textmesh_Gold: 795", screens[2]);
		Assert.Contains("Drinks:\\n1", screens[2]);
		Assert.Contains("text v_Talkbox/v_TalkingName: Bart the Barkeeper", screens[3]);
		Assert.Contains("text v_SpeechBubbleBand/Text:", screens[4]);
		Assert.StartsWith("scene SceneTown", Last(screen));
	}

	// Renaming is allowed once the "Regular" achievement is unlocked: all the barkeeper's stories heard (checked with
	// the next drink).
	[Fact]
	public void J10_Rename_AllowedAfterAllBarkeeperStories()
	{
		var r = new PlayerRun();
		r.Play(NewGame);
		const string Story = "press EventButtonDecisionTalk;wait 1;press EventTalkAdvance;wait 1;press EventTalkAdvance;wait 1;";
		string screen = r.Play(Continue + "press EventButtonTavern;wait 8;" + Story + Story + Story + "press EventButtonDecisionDrink1;wait 3;press EventButtonDecisionLeave;wait 10;"
			+ "press EventButtonSaveAndExit;wait 3;press EventButtonNewGame;wait 8;press EventPopupNewGameWarningButtonYesAbandon;wait 2;"
			+ "press EventCampaign1;wait 3;press EventPopupWelcomeButtonOK;wait 2;click v_Prefab_Hero(Clone)/Selector#1;wait 1;"
			+ "press EventPopupChangeHeroName;wait 1;show;key Backspace;key Backspace;key X;key Y;wait 1;press EventButtonOK;wait 1;"
			+ "click v_Prefab_Hero(Clone)/Selector#1;wait 1;show");
		NoErrors(screen);
		string name = Regex.Match(screen, @"text v_Popup_HeroRename/v_Objects\[3\]: (.+)").Groups[1].Value;
		Assert.True(name.Length > 2);
		Assert.Contains("text v_Popup_HeroInfo/v_Popup_Textmeshs[0]: " + name.Substring(0, name.Length - 2) + "xy\n", Last(screen));
	}

	[Fact]
	public void J12_Town_LeadsToEachBuilding()
	{
		var r = new PlayerRun();
		r.Play(NewGame);
		string screen = r.Play(Continue + "show;press EventButtonTemple;wait 6;show;press EventButtonDecisionLeave;wait 6;"
			+ "press EventButtonLibrary;wait 6;show;press EventButtonDecisionLeave;wait 6;press EventButtonInventory;wait 3;show;"
			+ "press EventButtonTown;wait 3;press EventButtonTavern;wait 3;show");
		NoErrors(screen);
		Assert.Equal(new[] { "SceneTown", "SceneTemple", "SceneLibrary", "SceneInventory", "SceneTavern" },
			Regex.Matches(screen, @"^scene (\w+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray());
	}

	// A hero of the saved party falls (as in a battle): its health in the save is set to 0.
	static void KillHero(PlayerRun r, int hero)
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		PlayerRun.CopySaves(r.DataPath, SaveManager.GetDataDirectory());
		Assert.True(SaveManager.LoadGameState());
		SaveManager.LoadCheckpoint();
		SaveManager.CloseReader();
		GameState.CurrentRun.Heroes[hero].Health = 0;
		// saved in the town, whose controller adds its message to the checkpoint
		ScreenBase.CurrentScene = eScenes.eSceneTown;
		new UnityEngine.GameObject("Town").AddComponent<Town>();
		SaveManager.SaveStats();
		PlayerRun.CopySaves(SaveManager.GetDataDirectory(), r.DataPath);
		foreach (string file in PlayerRun.SaveFiles)
			File.Delete(Path.Combine(SaveManager.GetDataDirectory(), file));
		UnityEngine.EngineHost.ResetAll();
		ScreenBase.current = null;
		ScreenBase.CurrentScene = eScenes.COUNT;
		GameState.Reset();
	}

	[Fact]
	public void J13_Temple_ReviveBuyPotionsTalkLeave_TooLittleGoldRefused()
	{
		var r = new PlayerRun();
		r.Play(NewGame);
		KillHero(r, 1);
		string screen = r.Play(Continue + "press EventButtonTemple;wait 6;press EventButtonDecisionRevive;wait 1;show;"
			+ "press EventButtonRevive1;wait 11;show");
		NoErrors(screen);
		string revive = screen.Split("scene SceneTemple")[1];
		int cost = Number(revive, "v_ReviveCosts[0]");
		Assert.Equal(800, Number(revive, "v_Textmesh_Gold"));
		Assert.Matches(@"text v_HeroDisplays\[0\]: [^\\]+\\n[^\\]+\\n0/\d+", revive);
		// revived: no hero left to revive, also after a reload; the gold paid
		Assert.Contains("button v_ButtonGoToRevive disabled", Last(screen));
		screen = r.Play(Continue + "wait 3;press EventButtonDecisionBuy;wait 1;show");
		Assert.Contains("button v_ButtonGoToRevive disabled", screen);
		Assert.Equal(800 - cost, Number(screen, "v_PotionShop_Gold"));

		// potions of both sizes (the party has none yet); then too little gold for a big one and for the revive
		r = new PlayerRun();
		r.Play(NewGame);
		KillHero(r, 1);
		screen = r.Play(Continue + "press EventButtonTemple;wait 6;press EventButtonDecisionBuy;wait 1;show;"
			+ "press EventButtonBuyPotionSmall;press EventButtonBuyPotionBig;press EventButtonBuyPotionSmall;wait 1;show;press EventButtonBuyPotionBig;wait 1;show;"
			+ "press EventButtonPotionShopBack;press EventButtonDecisionRevive;wait 1;press EventButtonRevive1;wait 1;show;"
			+ "press EventButtonReviveCancel;press EventButtonDecisionTalk;wait 1;show;press EventTalkAdvance;wait 1;press EventButtonDecisionLeave;wait 6;show");
		NoErrors(screen);
		string[] screens = screen.Split("scene SceneTemple");
		Assert.Contains("v_PotionShop_CountSmall: 0 x", screens[1]);
		Assert.Contains("v_PotionShop_CountBig: 0 x", screens[1]);
		int small = Number(screens[1], "v_PotionShop_CostSmall"), big = Number(screens[1], "v_PotionShop_CostBig");
		int gold = 800 - 2 * small - big;
		Assert.Equal(gold, Number(screens[2], "v_PotionShop_Gold"));
		Assert.Contains("v_PotionShop_CountSmall: 2 x", screens[2]);
		Assert.Contains("v_PotionShop_CountBig: 1 x", screens[2]);
		Assert.True(gold < big);
		Assert.Contains("button v_PotionShop_ButtonBig disabled", screens[3]);
		Assert.Equal(gold, Number(screens[3], "v_PotionShop_Gold"));
		Assert.Contains("v_PotionShop_CountBig: 1 x", screens[3]);
		Assert.Contains("button v_ButtonsRevive[0] disabled", screens[4]);
		Assert.Matches(@"text v_HeroDisplays\[0\]: [^\\]+\\n[^\\]+\\n0/\d+", screens[4]);
		Assert.Equal(gold, Number(screens[4], "v_Textmesh_Gold"));
		Assert.Contains("text v_Talkbox/v_TalkingName: The Goddess", screens[5]);
		Assert.StartsWith("scene SceneTown", Last(screen));
	}

	[Fact]
	public void J14_LibraryShop_BuySellTabsInventoryLeave_TooLittleGoldRefused()
	{
		var r = new PlayerRun();
		r.Play(NewGame);
		// the prices of the six items the shop shows (its stock is saved with the library): the cheapest is bought,
		// the dearest is then refused
		string Stock(int n) { return "click v_Container_ShopStock/v_Prefab_ItemActive(Clone)/Button#" + n + ";wait 1;"; }
		string screen = r.Play(Continue + "press EventButtonLibrary;wait 6;press EventButtonDecisionBuy;wait 1;"
			+ string.Concat(Enumerable.Range(1, 6).Select(n => Stock(n) + "show;")));
		int[] prices = screen.Split("scene ").Skip(1).Select(shown => Number(shown, "v_Textmesh_GoldItem")).ToArray();
		int cheapest = System.Array.IndexOf(prices, prices.Min()), dearest = System.Array.IndexOf(prices, prices.Max());
		screen = r.Play(Continue + "wait 3;press EventButtonDecisionTalk;wait 1;show;press EventTalkAdvance;wait 1;"
			+ "press EventButtonDecisionBuy;wait 1;" + Stock(cheapest + 1) + "show;press EventButtonBuySell;wait 1;show;"
			+ Stock(dearest < cheapest ? dearest + 1 : dearest) + "show;press EventButtonBuySell;wait 1;show;"
			+ "click v_Container_Backpack/v_Prefab_ItemActive(Clone)/Button;wait 1;press EventButtonBuySell;wait 1;show;"
			+ "press EventButtonTabEquipment;press EventButtonTabBackpack;press EventButtonInventory;wait 3;show;press EventButtonTown;wait 3;show;"
			+ "press EventButtonShopBack;press EventButtonDecisionLeave;wait 6;show");
		NoErrors(screen);
		string[] screens = screen.Split("scene ");
		Assert.Contains("v_Talkbox/v_TalkingName: Lydia the Librarian", screens[1]);
		Assert.Contains("In stock: 7", screens[2]);
		Assert.Contains("Backpack:\\n0/8", screens[2]);
		int price = Number(screens[2], "v_Textmesh_GoldItem");
		// bought: gold falls, the item is in the backpack, the stock falls
		Assert.Equal(800 - price, Number(screens[3], "v_Textmesh_GoldCurrent"));
		Assert.Contains("Backpack:\\n1/8", screens[3]);
		Assert.Contains("In stock: 6", screens[3]);
		Assert.Contains("v_Container_Backpack/v_Prefab_ItemActive(Clone)/Button enabled", screens[3]);
		// too little gold for the next one: its button is off and a press buys nothing
		Assert.True(Number(screens[4], "v_Textmesh_GoldItem") > 800 - price);
		Assert.Contains("button v_Shop/v_ButtonBuySell disabled: Buy", screens[4]);
		Assert.Equal(800 - price, Number(screens[5], "v_Textmesh_GoldCurrent"));
		Assert.Contains("In stock: 6", screens[5]);
		// sold back: gold rises by its value
		Assert.Equal(800, Number(screens[6], "v_Textmesh_GoldCurrent"));
		Assert.Contains("Backpack:\\n0/8", screens[6]);
		Assert.StartsWith("SceneInventory", screens[7]);
		Assert.StartsWith("SceneLibrary", screens[8]);
		Assert.Contains("In stock: 7", screens[8]);
		Assert.StartsWith("SceneTown", screens[9]);
	}

	// A campaign 1 run back from the boss room of its quest number questsDone (in the inventory, the town next), its
	// tavern's candidates six of one class; with the progress file, which holds the quest giver's story.
	static void SaveCampaignRun(PlayerRun r, int questsDone)
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		foreach (var heroClass in new[] { GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Rogue, GameEnums.eHeroesClasses.Bard })
			GameState.CurrentRun.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(heroClass)));
		for (int i = 0; i < 6; i++)
			BattleLog.AddToRoster(GameState.CreateLoadout(GameEnums.eHeroesClasses.Barbarian));
		for (int i = 0; i < questsDone; i++)
		{
			GameState.TakeQuest(NpcDatabase.Npc.TavernQuestGiver);
			GameState.CurrentRun.SetPendingEncounter(new DungeonSequence(GameState.CurrentRun.ActiveQuest.GetQuestDungeon()));
			GameState.CurrentRun.CurrentRoom = DialogSlot.Slot7;
			GameState.AdvanceRoom();
		}
		// saved in the inventory, with a scene standing as ScreenBase.current for the checkpoint
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		new UnityEngine.GameObject("Town").AddComponent<Town>();
		SaveManager.SaveStats();
		SaveManager.SaveProgress();
		string progress = PlayerRun.SaveFileName("ProgressFileName");
		foreach (string file in PlayerRun.SaveFiles.Append(progress))
		{
			File.Copy(Path.Combine(SaveManager.GetDataDirectory(), file), r.DataFile(file), true);
			File.Delete(Path.Combine(SaveManager.GetDataDirectory(), file));
		}
		BattleLog.ClearRoster();
		UnityEngine.EngineHost.ResetAll();
		ScreenBase.current = null;
		ScreenBase.CurrentScene = eScenes.COUNT;
		GameState.Reset();
	}

	[Fact]
	public void J33_Campaign_NextQuestInTown_WonThroughTheLeavePopup_RecordUnlockNewCandidates()
	{
		const string ToTown = "wait 5;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 1;press EventButtonContinue;wait 3;press EventButtonTown;wait 4;";
		// the first quest done: no quest to go to; the quest giver tells the next, accepted: the party sets out
		var r = new PlayerRun();
		Directory.CreateDirectory(r.DataPath);
		SaveCampaignRun(r, 1);
		string screen = r.Play(ToTown + "press EventButtonLeave;wait 1;show;press EventButtonPopupStay;wait 1;press EventButtonTalk;wait 1;show;"
			+ "press EventTalkAdvance;wait 1;show;press EventTalkAdvance;wait 1;show;press EventButtonQuestAccept;press EventButtonLeave;wait 1;show;"
			+ "press EventButtonPopupGo;wait 4;press EventButtonGo;wait 2;show");
		NoErrors(screen);
		string[] screens = screen.Split("scene ");
		Assert.Contains("v_Popup_Leave/v_Objects[0]: You have no quest yet.", screens[1]);
		Assert.Contains("v_Talkbox/v_TalkingName: Mayor Gilbert", screens[2]);
		Assert.Contains("v_Talkbox/v_TalkingText: The dead walk again.", screens[2]);
		Assert.Contains("v_Talkbox/v_TalkingText: Put them to rest in The Boneyard.", screens[3]);
		Assert.Contains("button v_Container_Quest/v_ButtonQuestAccept enabled", screens[4]);
		Assert.Contains("v_Popup_Leave/v_Objects[0]: Set out for your destination?", screens[5]);
		Assert.StartsWith("SceneOverland", screens[6]);

		// both quests done: the game ends won, the next campaign opens, the tavern rolls new candidates (seven in campaign 2;
		// left for campaign 1, its tavern offers six of them)
		r = new PlayerRun();
		Directory.CreateDirectory(r.DataPath);
		SaveCampaignRun(r, 2);
		screen = r.Play(ToTown + "press EventButtonLeave;wait 1;show;press EventButtonPopupGo;wait 1;show;press EventButtonPopupEndGame;wait 5;show;"
			+ "press EventButtonBack;wait 3;press EventButtonNewGame;wait 1;show;press EventCampaign2;wait 3;press EventPopupWelcomeButtonOK;wait 2;show;"
			+ "press EventButtonSaveAndExit;wait 3;press EventButtonNewGame;wait 1;press EventCampaign1;wait 3;press EventPopupWelcomeButtonOK;wait 2;"
			+ string.Concat(Enumerable.Range(1, 6).Select(n => "click v_Prefab_Hero(Clone)/Selector#" + n + ";wait 1;show;press EventPopupBack;wait 1;")));
		NoErrors(screen);
		screens = screen.Split("scene ");
		Assert.Contains("v_Popup_Leave/v_Objects[0]: Your quest is done!", screens[1]);
		Assert.Contains("v_Popup_Leave/v_Objects[0]: End the game for good?", screens[2]);
		Assert.Contains("button v_Popup_Leave/v_Objects[3] enabled", screens[2]);
		Assert.StartsWith("SceneGraveyard", screens[3]);
		Assert.Contains("v_TextMesh_Tombstone: Victorious", screens[3]);
		Assert.Contains("v_Campaigns[1]/v_Objects[2] enabled: Campaign 2", screens[4]);
		Assert.Contains("v_Campaigns[2]/v_Objects[2] disabled: Campaign 3", screens[4]);
		Assert.Equal(7, Regex.Matches(screens[5], "Selector enabled").Count);
		Assert.True(Regex.Matches(screen, @"v_Popup_Textmeshs\[2\]: Barbarian\n").Count < 6);
		Assert.Equal(6, Regex.Matches(screen, @"v_Popup_Textmeshs\[2\]: ").Count);
	}

	[Fact]
	public void J34_Blacksmith_SellsAWeaponAndBuysItBack()
	{
		var r = new PlayerRun();
		r.Play(NewGame);
		// the weapons follow the six armours of the stock; the cheapest of the first three is bought
		string Weapon(int n) { return "click v_Container_ShopStock/v_Prefab_ItemActive(Clone)/Button#" + n + ";wait 1;"; }
		string screen = r.Play(Continue + "press EventButtonBlacksmith;wait 1;show;press EventScrollArrowDown v_Container_ShopStock;wait 1;"
			+ string.Concat(Enumerable.Range(1, 3).Select(n => Weapon(n) + "show;")));
		NoErrors(screen);
		string[] screens = screen.Split("scene ");
		Assert.Contains("v_Shop/v_ShopTitle: Blacksmith", screens[1]);
		Assert.Contains("In stock: 14", screens[1]);
		int[] prices = screens.Skip(2).Select(shown => Number(shown, "v_Textmesh_GoldItem")).ToArray();
		int cheapest = System.Array.IndexOf(prices, prices.Min());
		screen = r.Play(Continue + "press EventButtonBlacksmith;wait 1;press EventScrollArrowDown v_Container_ShopStock;wait 1;" + Weapon(cheapest + 1)
			+ "press EventButtonBuySell;wait 1;show;click v_Container_Backpack/v_Prefab_ItemActive(Clone)/Button;wait 1;press EventButtonBuySell;wait 1;show");
		NoErrors(screen);
		screens = screen.Split("scene ");
		// bought: gold falls by the price, the weapon in the backpack; sold back: the gold again, the stock full
		Assert.Equal(800 - prices[cheapest], Number(screens[1], "v_Textmesh_GoldCurrent"));
		Assert.Contains("Backpack:\\n1/8", screens[1]);
		Assert.Contains("In stock: 13", screens[1]);
		Assert.Contains("button v_Shop/v_Container_Backpack/v_Prefab_ItemActive(Clone)/Button enabled", screens[1]);
		Assert.Equal(800, Number(screens[2], "v_Textmesh_GoldCurrent"));
		Assert.Contains("Backpack:\\n0/8", screens[2]);
		Assert.Contains("In stock: 14", screens[2]);
	}

	// Every campaign's run takes the quest giver's lines of its campaign one after the other until the campaign is
	// finished (its story's progress ends at NpcSpawnSlot.MaxIndex); each line names the dungeon its quest gives.
	[Fact]
	public void EachCampaignIsFinishedWithItsQuestLines_EachLineNamesItsDungeon()
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		NpcData giver = NpcDatabase.GetNpcData(NpcDatabase.Npc.TavernQuestGiver);
		for (var campaign = SaveData.eCampaigns.Campaign1; campaign < SaveData.eCampaigns.COUNT; campaign++)
		{
			GameState.CreateSaveData(campaign);
			while (!giver.HasFinishedCampaign(campaign))
			{
				Assert.True(GameState.CurrentRun.Quests.Count < giver.questLines.Count);
				GameState.TakeQuest(NpcDatabase.Npc.TavernQuestGiver);
				NpcQuestRecord quest = GameState.CurrentRun.Quests.Last();
				string lines = string.Join(" ", quest.GetQuestLine().possibleDialogueOptions);
				DebugUtil.ResolveTokens(ref lines, null, null);
				Assert.Equal(campaign, quest.GetQuestLine().campaign);
				Assert.Contains(DungeonRegistry.GetDungeonName(quest.Dungeon), lines);
				GameState.CurrentRun.ActiveQuest.MarkQuestComplete();
				GameState.CurrentRun.ActiveQuest = null;
			}
			Assert.NotEmpty(GameState.CurrentRun.Quests);
		}
		GameState.Reset();
	}

	[Fact]
	public void FullBackpack_ShownFullAndTheNextRoomRefused()
	{
		DebugUtil.LoadAll();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		string info = string.Empty;
		while (GameState.CurrentRun.Items.Count < GameState.GetBackpackCapacity())
			GameState.CurrentRun.Items.Add(ItemFactory.CreateActive(ActiveItems.eItemActiveClasses.Weapon_Sword));
		Assert.False(GameState.HasBackpackSpace());
		GameState.CurrentRun.Items.Add(ItemFactory.CreateActive(ActiveItems.eItemActiveClasses.Weapon_Sword));
		Assert.False(GameState.CanGoNextRoom(ref info));
		Assert.Equal(TextTable.GetText(EnumKey.Message_EnterImpossible_Backpack), info);
		GameState.Reset();
	}
}
