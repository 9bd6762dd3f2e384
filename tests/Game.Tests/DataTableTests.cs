// Issue 6 / J21, J28: the packed tables read through their own loaders, a missing table failing as DebugUtil says,
// and the text tokens and markers resolved as DebugUtil.ResolveTokens and SaveManager.ResolveText do.
using System;
using System.IO;
using Xunit;

/// <summary>
/// Tests reload the packed tables through DebugUtil.ResetLoaded and LoadAll, then read monsters,
/// dungeons and text through their own lookups. Each test runs inside a TempData scope, and tests
/// that switch the language or move a table restore them in finally, so later tests find English
/// tables loaded.
/// </summary>
public class DataTableTests
{
	[Fact]
	public void Tables_FeedTheirLoaders_GermanFallsBackToEnglish()
	{
		using (new TempData())
		{
			try
			{
				GameDefaults.CurrentLanguage = GameDefaults.eLanguages.German;
				// Reset before loading so the tables are read again under the new language.
				DebugUtil.ResetLoaded();
				DebugUtil.LoadAll();

				Monster husk = MonsterDatabase.GetMonster(MonsterDatabase.MonsterId.AncientTemple_WitheredHusk);
				Assert.Equal("Withered Husk", husk.Name);
				Assert.Equal(2, husk.Skills.Count);
				Skill breath = husk.Skills[1];
				// Name, category, damage type, element and the first part's effect are joined with
				// spaces so one comparison checks all five.
				Assert.Equal("Fire Breath OneToTwo Magical Phoenix Burning", string.Join(" ", breath.Name, breath.Category, breath.DamageType, breath.Element, breath.Parts[0].Effect));

				DungeonInfo temple = DungeonRegistry.GetDungeon(DungeonRegistry.eDungeons.AncientTemple);
				Assert.Equal("Ancient Temple", temple.Title);
				Assert.Equal(12, temple.Waves.Count);
				// The first wave holds two monsters and ends with None.
				Assert.Equal(new[] { MonsterDatabase.MonsterId.AncientTemple_WitheredHusk, MonsterDatabase.MonsterId.AncientTemple_EvilIdol, MonsterDatabase.MonsterId.None },
					temple.Waves[0].Monsters.ToArray());

				Assert.Equal("Continue", TextTable.GetText(EnumKey.GUI_TM_B_Continue));
				Assert.Equal(string.Empty, TextTable.GetText(EnumKey.MessageActionAttack_1_BeforeSource));   // µ: hidden
			}
			finally
			{
				// English is reloaded because the game's statics are shared with the tests that
				// run after this one.
				GameDefaults.CurrentLanguage = GameDefaults.eLanguages.English;
				DebugUtil.ResetLoaded();
				DebugUtil.LoadAll();
			}
		}
	}

	[Fact]
	public void MissingTable_LeavesTablesUnloaded_ALaterCallStartsOver()
	{
		string table = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Data17.bytes");
		using (new TempData())
		{
			DebugUtil.ResetLoaded();
			// The table is moved aside rather than deleted so that finally can put it back.
			File.Move(table, table + ".away");
			try
			{
				Assert.ThrowsAny<Exception>(() => DebugUtil.LoadAll());
				// The failed load leaves nothing marked as loaded, so the next LoadAll reads every
				// table again.
				Assert.False(DebugUtil.IsLoaded());
			}
			finally
			{
				File.Move(table + ".away", table);
			}
			DebugUtil.LoadAll();
			Assert.True(DebugUtil.IsLoaded());
			Assert.Equal("Continue", TextTable.GetText(EnumKey.GUI_TM_B_Continue));
		}
	}

	[Fact]
	public void TextTokens_NamesAndMarkers()
	{
		using (new TempData())
		{
			string text = "Clear *D[GoblinOutpost]* for *n[TavernBarkeeper]*, *P* and *Q*";
			DebugUtil.ResolveTokens(ref text, "Ann", delegate(string token, ref string replacement, object context)
			{
				// Only P gets a replacement, so Q comes out marked as unknown.
				if (token == "P") replacement = (string)context;
			});
			// an unknown token is marked, its lone asterisk turned into #
			Assert.Equal("Clear Goblin Outpost for Bart the Barkeeper, Ann and #Unknown Var!", text);
		}
	}
}
