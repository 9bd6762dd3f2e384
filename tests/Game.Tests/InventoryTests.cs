// The inventory (J15), the treasure room (J18), the loot screen (J19), saves (J20) and the random pool of the
// checkpoint (J29) through the player; saves are made with the game's own classes and continued from the title.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class InventoryTests
{
	const string Continue = "wait 6;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 2;press EventButtonContinue;wait 3;"
		+ "press EventClose v_Popup_Achievement;wait 1;";

	// the achievement popups (a hero with 150 hit points, the hero class it unlocks) close one after the other
	const string Close = "press EventClose v_Popup_Achievement;wait 1;press EventClose v_Popup_Achievement;wait 1;";

	// A run of three heroes saved in the inventory: hero 0 hurt with two skill points and no strength, hero 1 strong;
	// in the backpack a body, head and trinket item, a weapon and two small potions. In a dungeon with a treasure
	// room next, else in town with the tavern's quest taken.
	static void SaveRun(string dataPath, bool dungeon)
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		GameBalance.Recalculate();
		foreach (var heroClass in new[] { GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Rogue, GameEnums.eHeroesClasses.Bard })
			GameState.Inventory2.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(heroClass)));
		foreach (HeroProfile hero in GameState.Inventory2.Heroes)
			hero.Defense = 60;                                  // LIF: health for many failed locks
		GameState.Inventory2.Heroes[0].Level = 20;
		GameState.Inventory2.Heroes[0].Experience = 2;
		GameState.Inventory2.Heroes[0].Speed = 0;               // STR
		GameState.Inventory2.Heroes[1].Speed = 60;
		foreach (var item in new[] { PassiveItems.eItemPassiveClasses.Body_Leather, PassiveItems.eItemPassiveClasses.Head_Cap, PassiveItems.eItemPassiveClasses.Trinket_Ring })
			ItemFactory.AddToInventory(ItemFactory.CreatePassive(item));
		ItemFactory.AddToInventory(ItemFactory.CreateActive(ActiveItems.eItemActiveClasses.Weapon_Sword));
		GameState.Inventory2.AddPotions(ItemPotion.PotionSize.Small, 2);
		if (dungeon)
		{
			GameState.Inventory2.SetPendingEncounter(new DungeonSequence(DungeonRegistry.eDungeons.GoblinOutpost));
			GameState.Inventory2.Region = DialogSlot.Slot0;
			GameState.Inventory2.Treasures.Add(TreasureData.eTreasureTypes.STR);
		}
		else
		{
			GameState.TakeQuest(NpcData2.Npc.TavernQuestGiver);
		}
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		SaveManager.SaveStats();
		Directory.CreateDirectory(dataPath);
		foreach (string file in new[] { "pixelheroesST.dat", "pixelheroesSR.dat", "pixelheroesSC.dat" })
			File.Copy(Path.Combine(SaveManager.GetDataDirectory(), file), Path.Combine(dataPath, file), true);
		ScreenBase.CurrentScene = eScenes.COUNT;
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
		return int.Parse(Regex.Match(screen, pattern).Groups[1].Value);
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
			+ "press EventLevelUp_STR;press EventButtonItemDescription;wait 0.1;show;press EventSwitchInterfaceEquipment;wait 0.1;show;"
			+ "press EventButtonSaveAndExit;wait 3;press EventButtonContinue;wait 3;show;press EventButtonGo;wait 3;show");
		File.WriteAllText("/tmp/j9-inv.txt", output);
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
		// a skill point spent on strength, the description of the potion, the skills page
		Assert.Contains("text v_HeroSkillPoints: 1", screens[5]);
		Assert.True(Value(screens[5], "v_HeroAttributes\\[3\\]: (\\d+)") > Value(screens[4], "v_HeroAttributes\\[3\\]: (\\d+)"));
		Assert.Matches("v_DisplayItemActive/v_ItemTexts\\[5\\]: .+", screens[5]);
		Assert.Matches("text v_TextmeshHeroSkillNames\\[0\\]: .+", screens[6]);
		// saved and continued: the same party order and backpack; on to the overland with the quest
		Assert.Equal(Regex.Match(screens[1], "v_HeroTexts\\[0\\]: .*").Value, Regex.Match(screens[7], "v_HeroTexts\\[0\\]: .*").Value);
		Assert.Contains("text v_BackpackCount: Backpack\\n1/8", screens[7]);
		Assert.Contains("scene SceneOverland", output);
	}
}
