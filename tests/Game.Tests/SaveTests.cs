// Issue 3 / J20: the save files and the settings file written through SaveManager and read back as Continue and the
// start read them; a damaged or missing file handled as SaveManager says.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// A fresh data folder for one test: GAME_DATA_PATH points there and SaveManager's cached folder is taken again from
// it; both are put back afterwards.
sealed class TempData : IDisposable
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-t1-" + Guid.NewGuid().ToString("N"));
	readonly string mOld = Environment.GetEnvironmentVariable("GAME_DATA_PATH");

	public TempData()
	{
		Directory.CreateDirectory(Folder);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Folder);
		Reinitialize();
		DebugUtil.LoadAll();
	}

	static void Reinitialize()
	{
		typeof(SaveManager).GetField("dataDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
		SaveManager.Initialize();
	}

	public string File(string name) { return Path.Combine(Folder, name); }

	public void Dispose()
	{
		GameState.Reset();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", mOld);
		Reinitialize();
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}

public class SaveTests
{
	// A run in its third room with a named party, gold, potions, items, the shop's stock, saved in the inventory.
	static void SaveRun()
	{
		GameState.CreateSaveData(SaveData.eCampaigns.Campaign2);
		foreach (var heroClass in new[] { GameEnums.eHeroesClasses.Barbarian, GameEnums.eHeroesClasses.Bard, GameEnums.eHeroesClasses.Rogue })
			GameState.CurrentRun.Heroes.Add(GameState.CreateProfile(GameState.CreateLoadout(heroClass)));
		GameState.CurrentRun.Heroes[1].SetCustomName("Lute");
		GameState.CurrentRun.Heroes[0].ActiveEquipment[0] = ItemFactory.CreateFullActive(ActiveItems.eItemActiveClasses.Weapon_Axe);
		GameState.CurrentRun.AddGold(250);
		GameState.CurrentRun.AddPotions(ItemPotion.PotionSize.Big, 2);
		ItemFactory.AddToInventory(ItemFactory.CreateFullPassive(PassiveItems.eItemPassiveClasses.Body_Robe));
		ItemFactory.InitializeShop();
		GameState.CurrentRun.SetPendingEncounter(new DungeonSequence(DungeonRegistry.eDungeons.GoblinOutpost));
		GameState.CurrentRun.CurrentRoom = DialogSlot.Slot2;
		GameState.CurrentRun.TurnLog = new System.Collections.Generic.List<int> { 4, 7 };      // in the checkpoint
		ScreenBase.CurrentScene = eScenes.eSceneInventory;
		try { SaveManager.SaveStats(); }
		finally { ScreenBase.CurrentScene = eScenes.COUNT; }
	}

	static string Summary(SaveData save)
	{
		return string.Join("|", save.CurrentCampaign, save.GetGold(), save.GetPotionCount(ItemPotion.PotionSize.Big),
			save.GetPendingEncounter().Dungeon, save.CurrentRoom, save.LibraryStock.Count, save.BlacksmithStock.Count, save.UniquesLooted + save.ItemsLooted,
			string.Join(",", save.Heroes.Select(h => h.HeroClass + " " + h.GetDisplayName() + " " + (h.ActiveEquipment[0] == null ? "-" : h.ActiveEquipment[0].GetName()))),
			string.Join(",", save.Items.Select(i => i.ItemType + " " + i.GetName())),
			string.Join(",", save.BlacksmithStock.Select(i => i.GetName() + " " + i.PossessionState)));
	}

	[Fact]
	public void Game_WrittenAndReadBackAsContinueDoes()
	{
		using (var data = new TempData())
		{
			SaveRun();
			string saved = Summary(GameState.CurrentRun);
			GameState.Reset();

			Assert.True(SaveManager.HasSaveFiles());                     // Continue is offered
			Assert.True(SaveManager.LoadGameState());
			Assert.Equal(eScenes.eSceneInventory, SaveManager.GetCurrentScene());
			Assert.Equal(saved, Summary(GameState.CurrentRun));
			Assert.NotNull(SaveManager.LoadCheckpoint());                // the scene reads its checkpoint next
			SaveManager.CloseReader();
			Assert.Equal(new[] { 4, 7 }, GameState.CurrentRun.TurnLog);

			// a writer closed inside its using block: the file is written once and reads back
			using (var writer = new EncryptedWriter(data.File("closed.dat")))
			{
				writer.Write(7);
				writer.Close();
			}
			using (var reader = new EncryptedReader(data.File("closed.dat")))
				Assert.Equal(7, reader.ReadInt());
		}
	}

	static void Halve(string file)
	{
		byte[] bytes = File.ReadAllBytes(file);
		File.WriteAllBytes(file, bytes.Take(bytes.Length / 2).ToArray());
	}

	[Fact]
	public void DamagedOrMissingSave_IsNotLoaded()
	{
		using (var data = new TempData())
		{
			SaveRun();
			GameState.Reset();

			// a damaged checkpoint: the game loads, the scene gets no checkpoint to resume from
			Halve(data.File(PlayerRun.SaveFiles[2]));
			Assert.True(SaveManager.LoadGameState());
			Assert.Null(SaveManager.LoadCheckpoint());

			// a damaged records file: the load fails and leaves no game (Continue then offers to delete it)
			Halve(data.File(PlayerRun.SaveFiles[1]));
			Assert.True(SaveManager.HasSaveFiles());
			Assert.False(SaveManager.LoadGameState());
			Assert.False(GameState.IsSaveLoaded());

			// a missing file: no Continue, no game
			File.Delete(data.File(PlayerRun.SaveFiles[2]));
			Assert.False(SaveManager.HasSaveFiles());
			File.Delete(data.File(PlayerRun.SaveFiles[0]));
			Assert.False(SaveManager.LoadGameState());
			Assert.False(GameState.IsSaveLoaded());
		}
	}
}
