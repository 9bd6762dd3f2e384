// Issue 4 / J24: items rolled for a dungeon, created by class name, the shop's stock, prices, bonuses and
// descriptions, through ItemFactory and the item views as the loot screen and the shop call them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests
{
	[Fact]
	public void Items_RolledByDungeonAndName_ShopStockPricesBonuses()
	{
		using (new TempData())
		{
			// the item views come from the prefabs of a scene (its Awake hands them to PrefabManager)
			EngineHost.ResetAll();
			EngineHost.SceneBuilder = SceneFactory.Build;
			EngineHost.LoadScene("SceneLibrary");
			try
			{
				GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
				GameState.CurrentRun.SetPendingEncounter(new DungeonSequence(DungeonRegistry.eDungeons.AncientTemple));
				GameState.CurrentRun.CurrentRoom = DialogSlot.Slot0;

				// loot of a treasure: items rolled from the dungeon's table until the asked number, each in the backpack
				var items = new List<Item>();
				ItemFactory.AppendLoot(ref items, LootScreen.LootSource.Treasure, 3);
				Assert.Equal(3, items.Count);
				Assert.Equal(items.Select(i => i.GetItemData()), GameState.CurrentRun.Items);
				Assert.DoesNotContain(items, i => i.IsUnique());
				Assert.Equal(3, GameState.CurrentRun.ItemsLooted);

				// a monster's drop created by its class name: a unique, counted as one
				string drop = MonsterDatabase.GetMonster(MonsterDatabase.MonsterId.ArcaneArmory_Boss_M_CT_BigTank).Drops[0].Text;
				Item unique = ItemFactory.CreateItemByName(drop);
				Assert.True(unique.IsUnique() && unique is ItemActive);
				Assert.Equal(1, GameState.CurrentRun.UniquesLooted);
				Assert.IsType<ItemPassive>(ItemFactory.CreateItemByName("Head_Helmet"));

				// the shop: two prayers and a spell of each element, the armour, then every weapon; all the shop's
				ItemFactory.InitializeShop();
				var stock = GameState.CurrentRun.LibraryStock;
				Assert.Equal("Prayer Prayer Spell Spell Spell Spell Spell", string.Join(" ", stock.Select(i => i.ActiveItemRef.GetActiveType())));
				Assert.Equal(new[] { eElements.Neutral, eElements.Phoenix, eElements.Griffon, eElements.Wyrm, eElements.Leviathan },
					stock.Skip(2).Select(i => ActiveItems.GetSpellElement(i.ActiveItemRef.ActiveClass)));
				Assert.Equal(stock.Count, stock.Select(i => i.ActiveItemRef.ActiveClass).Distinct().Count());
				var relics = GameState.CurrentRun.BlacksmithStock;
				Assert.Equal(6 + ActiveItems.GetClassesOfType(eItemActiveTypes.Weapon).Count, relics.Count);
				Assert.Equal(PassiveItems.eItemPassiveClasses.Head_Cap, relics[0].PassiveItemRef.PassiveClass);
				Assert.All(stock.Concat(relics), i => Assert.Equal(Item.eItemPossessionStates.OwnedByShop, i.PossessionState));

				// price: the shop asks the full value, an item of the player's sells for 40 %
				foreach (Item view in new Item[] { Item.InstantiateItemActive(stock[0].ActiveItemRef), Item.InstantiateItemPassive(relics[5].PassiveItemRef) })
				{
					int price = view.CalculateValue();
					view.GetItemData().PossessionState = Item.eItemPossessionStates.OwnedByPlayer;
					Assert.Equal(GameUtils.RoundToInt(0.4f * price), (int)view.CalculateValue());
				}

				// a full armour gets the strongest affixes: its bonuses and its description show them
				ItemPassive robe = Item.InstantiateItemPassive(ItemFactory.CreateFullPassive(PassiveItems.eItemPassiveClasses.Body_Robe));
				Assert.All(new[] { eHeroAttributes.LIF, eHeroAttributes.STR, eHeroAttributes.DEX, eHeroAttributes.INT, eHeroAttributes.FAI },
					a => Assert.True(robe.GetAttributeBonus(a) >= 1));
				Assert.StartsWith("Masterwork " + robe.GetName() + " ", robe.GetDescription());
				ItemActive axe = Item.InstantiateItemActive(ItemFactory.CreateFullActive(ActiveItems.eItemActiveClasses.Weapon_Axe));
				Assert.StartsWith("Masterwork " + axe.GetName() + " ", axe.GetDescription());
			}
			finally
			{
				EngineHost.ResetAll();
				ScreenBase.current = null;
				PrefabManager.pPrefabManagerGlobalInstance = null;
			}
		}
	}
}
