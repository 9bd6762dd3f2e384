// The battle (J17) through the player, and its rules (J25 combat actions, J26 status effects, J27 enemy AI) through
// the game's own classes.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// A run of three heroes in the first room of a dungeon, saved as the game saves it in the inventory (room
	// overview), into the data folder of a player run: the party enters the battle room from there after Continue.
	static void SaveDungeonRun(string dataPath, params GameEnums.eHeroesClasses[] classes)
	{
		DebugUtil.LoadAll();
		SaveManager.Initialize();
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
		foreach (GameEnums.eHeroesClasses heroClass in classes)
			GameState.Inventory2.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(heroClass)));
		GameState.Inventory2.SetPendingEncounter(new DungeonSequence(DungeonRegistry.eDungeons.AncientTemple));
		GameState.Inventory2.Region = DialogSlot.Slot0;
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		SaveManager.SaveStats();
		foreach (string file in new[] { "pixelheroesST.dat", "pixelheroesSR.dat", "pixelheroesSC.dat" })
			File.Copy(Path.Combine(SaveManager.GetDataDirectory(), file), Path.Combine(dataPath, file), true);
		ScreenBase.CurrentScene = eScenes.COUNT;
		GameState.Reset();
	}

	[Fact]
	public void Scratch()
	{
		Directory.CreateDirectory("/tmp/data-j10");
		SaveDungeonRun("/tmp/data-j10", GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Barbarian);
	}
}
