// The inventory (J15), the treasure room (J18), the loot screen (J19), saves (J20) and the random pool of the
// checkpoint (J29) through the player; saves are made with the game's own classes and continued from the title.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class InventoryTests
{
	// achievement popups (a new game, and any unlocked on the way) close one after the other; a press with none open does nothing
	static readonly string Close = string.Concat(Enumerable.Repeat("press EventClose v_Popup_Achievement;wait 1;", 4));

	static readonly string Continue = "wait 6;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 2;press EventButtonContinue;wait 3;"
		+ Close;

	// A run of three heroes saved in the inventory (or another scene) and copied into a player's data folder: hero 0
	// with two skill points and no strength, hero 1 strong. In town with the tavern's quest taken, hero 0 hurt, in the
	// backpack a body, head and trinket item, a weapon and two small potions; or in a dungeon with three treasure
	// rooms next (the heroes at 1 hit point when nearly dead).
	static void SaveRun(string dataPath, bool dungeon, bool nearlyDead = false, eScenes scene = eScenes.eSceneInventory)
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		GameBalance.Recalculate();
		foreach (var heroClass in new[] { GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Rogue, GameEnums.eHeroesClasses.Bard })
			GameState.CurrentRun.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(heroClass)));
		foreach (HeroProfile hero in GameState.CurrentRun.Heroes)
			hero.Life = 60;                                  // LIF: health for many failed locks
		GameState.CurrentRun.Heroes[0].Health = dungeon ? -1 : 20;
		GameState.CurrentRun.Heroes[0].AttributePoints = 2;
		GameState.CurrentRun.Heroes[0].Strength = 0;               // STR
		GameState.CurrentRun.Heroes[1].Strength = 60;
		if (nearlyDead)
			foreach (HeroProfile hero in GameState.CurrentRun.Heroes)
				hero.Health = 1;
		foreach (var item in dungeon ? new PassiveItems.eItemPassiveClasses[0] : new[] { PassiveItems.eItemPassiveClasses.Body_Leather, PassiveItems.eItemPassiveClasses.Head_Cap, PassiveItems.eItemPassiveClasses.Trinket_Ring })
			ItemFactory.AddToInventory(ItemFactory.CreatePassive(item));
		if (dungeon)
		{
			GameState.CurrentRun.SetPendingEncounter(new DungeonSequence(DungeonRegistry.eDungeons.GoblinOutpost));
			GameState.CurrentRun.CurrentRoom = DialogSlot.Slot0;
			GameState.CurrentRun.Treasures.AddRange(Enumerable.Repeat(TreasureData.eTreasureTypes.STR, 3));
		}
		else
		{
			ItemFactory.AddToInventory(ItemFactory.CreateActive(ActiveItems.eItemActiveClasses.Weapon_Sword));
			GameState.CurrentRun.AddPotions(ItemPotion.PotionSize.Small, 2);
			GameState.TakeQuest(NpcDatabase.Npc.TavernQuestGiver);
		}
		ScreenBase.CurrentScene = scene;
		SaveManager.SaveStats();
		ScreenBase.CurrentScene = eScenes.COUNT;
		if (dataPath == null)
			return;
		PlayerRun.CopySaves(SaveManager.GetDataDirectory(), dataPath);
		GameState.Reset();
	}

	// Drags with the mouse (screen points are three times the scene's units): press at one point, move, release.
	static string Drag(float x, float y, float toX, float toY)
	{
		return FormattableString.Invariant($"mouse {x} {y};down;mouse {toX} {toY};wait 0.1;up;wait 0.1;");
	}

	static string Last(string output, string scene)
	{
		int i = output.LastIndexOf("scene " + scene);
		Assert.True(i >= 0, output);
		return output.Substring(i);
	}

	static int Value(string screen, string pattern)
	{
		return int.Parse(Regex.Match(screen, pattern).Groups[1].Value.Replace(",", ""));
	}

	[Fact]
	public void InventoryEquipsTrashesUsesPotionsLevelsAndGoesOn()
	{
		var r = new PlayerRun();
		SaveRun(r.DataPath, false);
		// backpack slot n of row 0 at (35n, 0); body (62, 69), head (62, 104), trinket (27, 104), hands (27, 69) and
		// (97, 69); the heroes at (22, 200), (22, 165), (22, 130); the bin at (290, 16)
		string output = r.Play(Continue + "show;" + Drag(66, 600, 66, 450) + Close + "mouse 66 600;down;up;wait 0.1;show;mouse 66 495;down;up;"
			+ Drag(0, 0, 186, 207) + Drag(0, 0, 186, 312) + Drag(0, 0, 81, 312) + Drag(0, 0, 81, 207)
			+ Drag(81, 207, 291, 207) + "show;" + Drag(291, 207, 0, 0) + Drag(105, 0, 0, 0) + "show;"
			+ Drag(105, 0, 870, 48) + Drag(0, 0, 66, 495) + "show;"
			+ "press EventButtonUsePotion;press EventLevelUp_STR;press EventButtonItemDescription;wait 0.1;show;press EventSwitchInterfaceEquipment;wait 0.1;show;"
			+ "press EventButtonSaveAndExit;wait 3;press EventButtonContinue;wait 3;show;press EventButtonGo;wait 3;show");
		Assert.DoesNotContain("error ", output);
		string[] screens = Regex.Split(output, "(?=scene )").Where(s => s.StartsWith("scene SceneInventory")).ToArray();
		string hero = Regex.Match(screens[0], "v_HeroTexts\\[0\\]: (.*)").Groups[1].Value;
		int health = Value(screens[0], "v_HeroTexts\\[4\\]: (\\d+) /");
		// the first hero dropped on the second: the first place now holds the other hero
		Assert.DoesNotContain("v_HeroTexts[0]: " + hero + "\n", screens[1]);
		// body, head and trinket on the hurt hero, the weapon moved from the first hand to the second
		Assert.Contains("text v_BackpackCount: Backpack\\n1/8", screens[2]);
		Assert.Equal(4, Regex.Matches(screens[2], "button v_Container_Equipment/v_Prefab_Item(Passive|Active)\\(Clone\\)/Button").Count);
		Assert.True(Value(screens[2], "v_HeroTexts\\[4\\]: \\d+ / (\\d+)") > Value(screens[0], "v_HeroTexts\\[4\\]: \\d+ / (\\d+)"));
		// the weapon back in the backpack, the potions moved before it, then the weapon in the bin
		Assert.Contains("text v_BackpackCount: Backpack\\n2/8", screens[3]);
		Assert.Contains("text v_BackpackCount: Backpack\\n1/8", screens[4]);
		// a potion dropped on the hurt hero heals it
		Assert.Contains("IndicatorCount: 1", screens[4]);
		Assert.True(Value(screens[4], "v_HeroTexts\\[4\\]: (\\d+) /") > health);
		// the other potion used with the button; a skill point spent on strength, the potion's description, the skills page
		Assert.Contains("IndicatorCount: 0", screens[5]);
		Assert.True(Value(screens[5], "v_HeroTexts\\[4\\]: (\\d+) /") > Value(screens[4], "v_HeroTexts\\[4\\]: (\\d+) /"));
		Assert.Contains("text v_HeroSkillPoints: 1", screens[5]);
		Assert.True(Value(screens[5], "v_HeroAttributes\\[3\\]: (\\d+)") > Value(screens[4], "v_HeroAttributes\\[3\\]: (\\d+)"));
		Assert.Matches("v_DisplayItemActive/v_ItemTexts\\[5\\]: .+", screens[5]);
		Assert.Matches("text v_TextmeshHeroSkillNames\\[0\\]: .+", screens[6]);
		// saved and continued: the same party order and backpack; on to the overland with the quest
		Assert.Equal(Regex.Match(screens[1], "v_HeroTexts\\[0\\]: .*").Value, Regex.Match(screens[7], "v_HeroTexts\\[0\\]: .*").Value);
		Assert.Contains("text v_BackpackCount: Backpack\\n1/8", screens[7]);
		Assert.Contains("scene SceneOverland", output);

		// from the library's shop to the inventory and back to the library
		var library = new PlayerRun();
		SaveRun(library.DataPath, false, false, eScenes.eSceneTown);
		output = library.Play(Continue + "press EventButtonLibrary;wait 6;press EventButtonDecisionBuy;wait 3;press EventButtonInventory;wait 3;show;"
			+ "press EventButtonTown;wait 4;show");
		Assert.DoesNotContain("error ", output);
		Assert.Contains("button v_ButtonShop enabled", Last(output, "SceneInventory"));
		Assert.StartsWith("scene SceneLibrary", output.Substring(output.LastIndexOf("scene ")));
	}

	static string First(string output, string scene)
	{
		return Regex.Split(output, "(?=scene )").First(s => s.StartsWith("scene " + scene));
	}

	// the heroes, the loot screen and the message after a hero tried the lock
	static string Outcome(string output)
	{
		string screen = First(output, "SceneRoomTreasure");
		return string.Join("\n", screen.Split('\n').Where(l => Regex.IsMatch(l, "v_HeroDisplays|v_Textmesh_Message|v_TextmeshEXP|v_TextmeshGold")));
	}

	[Fact]
	public void TreasureRoomTriesTheLockLootsLeavesSmashesAndResumes()
	{
		var r = new PlayerRun();
		SaveRun(r.DataPath, true);
		string Room = "press EventButtonGo;wait 1;press EventButtonRoomOverviewEnterRoom;wait 8;show;";
		string output = r.Play(Continue + "press EventButtonGo;wait 1;show;" + Room);
		Assert.DoesNotContain("error ", output);
		Assert.Contains("text v_Textmesh_RoomOverviewDungeon: Goblin Outpost", output);
		Assert.Matches("text v_HeroAttributes\\[1\\]: STR: 60\\\\n\\d+% Chance", Last(output, "SceneRoomTreasure"));
		Assert.Contains("button v_HeroButtons[1] enabled", output);

		// left while the resumed room still waits to go on, it resumes again
		Assert.DoesNotContain("error ", r.Play("wait 6;press EventButtonContinue;wait 1"));

		// the weaker hero tries the lock twice from the same save (the room resumes where it was left): the same rolls
		string saved = r.DataPath + "-saved";
		Directory.CreateDirectory(saved);
		foreach (string file in Directory.GetFiles(r.DataPath, "*.dat"))
			File.Copy(file, Path.Combine(saved, Path.GetFileName(file)), true);
		string Try(int hero) => Continue + "press EventSelectHero" + hero + ";wait 12;show;press EventSkipLoot;wait 3;show";
		string first = r.Play(Try(1));
		foreach (string file in Directory.GetFiles(saved))
			File.Copy(file, Path.Combine(r.DataPath, Path.GetFileName(file)), true);
		string again = r.Play(Try(1));
		Assert.DoesNotContain("error ", first + again);
		Assert.Equal(Outcome(first), Outcome(again));

		// a failure hurts the hero and lets the party try again; the stronger hero tries until the lock opens
		for (int i = 0; i < 8 && !output.Contains("v_Lootscreen/v_TextmeshEXP"); i++)
		{
			output = i == 0 ? again : r.Play(Try(2));
			if (!output.Contains("v_Lootscreen/v_TextmeshEXP"))
			{
				Assert.Matches("v_HeroDisplays\\[0\\]: [^\\\\]*\\\\n[^\\\\]*\\\\n(\\d+)/(?!\\1\\n)\\d+", First(output, "SceneRoomTreasure"));
				Assert.Contains("button v_HeroButtons[1] enabled", First(output, "SceneRoomTreasure"));
			}
		}
		// the loot screen: experience and gold counted up, then skipped; saved in the inventory with the gold and items
		string loot = First(output, "SceneRoomTreasure");
		int gold = Value(loot, "v_TextmeshGold: \\+ (\\d+)");
		Assert.True(Value(loot, "v_TextmeshEXP: \\+ (\\d+)") > 0 && gold > 0, loot);
		string inventory = Last(r.Play(Continue + "show"), "SceneInventory");
		Assert.Equal(800 + gold, Value(inventory, "v_Textmesh_Gold: ([\\d,]+)"));
		int items = Value(inventory, "v_BackpackCount: Backpack\\\\n(\\d+)/8");

		// the next treasure is left (the party walks out), the third one smashed: damage to all, then its loot
		output = r.Play(Continue + Room + "press EventButtonLeave;wait 6;show;" + Room + "press EventButtonDestroy;wait 15;show;press EventSkipLoot;wait 3;show");
		Assert.DoesNotContain("error ", output);
		Assert.Equal("SceneRoomTreasure SceneInventory SceneRoomTreasure SceneRoomTreasure SceneInventory",
			string.Join(" ", Regex.Matches(output, "scene (\\w+)").Select(m => m.Groups[1].Value)));
		Assert.Contains("v_Lootscreen/v_TextmeshEXP", output);
		Assert.True(Value(Last(output, "SceneInventory"), "v_BackpackCount: Backpack\\\\n(\\d+)/8") >= items);

		// a party at one hit point smashing the treasure falls: the run ends in the graveyard
		var wipe = new PlayerRun();
		SaveRun(wipe.DataPath, true, true);
		output = wipe.Play(Continue + Room + "press EventButtonDestroy;wait 15;show");
		Assert.Contains("text v_TextMesh_Tombstone: Defeated", output);
		Assert.False(File.Exists(wipe.DataFile(PlayerRun.SaveFileName("RecordsFileName"))));
	}

	// A missing checkpoint gives a scene no checkpoint to resume from (not the reader of the file read before it).
	[Fact]
	public void MissingCheckpointResumesNothing()
	{
		SaveRun(null, true);
		Assert.True(SaveManager.LoadGameState());
		File.Delete(Path.Combine(SaveManager.GetDataDirectory(), PlayerRun.SaveFileName("CheckpointsFileName")));
		Assert.Null(SaveManager.LoadCheckpoint());
		GameState.Reset();
	}
}
