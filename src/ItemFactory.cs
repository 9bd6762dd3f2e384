/*
 * Creates active and passive items for the current run, adds them to the run's inventory and fills
 * the shop's two stock lists. Every path ends in CreateActive, CreatePassive or CreateUnique,
 * which build the item, set its effectiveness and, for most items, let ItemDatabase fill its data.
 * RollActive and RollPassive first pick a random class of a given type, then hand it to those
 * creators. AppendLoot, CreateItemByName and the Stock methods pass their results to
 * AddToInventory, which appends to GameState.CurrentRun.Items and updates a loot counter.
 * InitializeShop rebuilds LibraryStock and BlacksmithStock, then resets possession states on shop
 * items, inventory items and hero equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using Extensions;

public static class ItemFactory
{
    /// <summary>
    /// Passed on to ItemDatabase when item data is set; loot and name lookups use None, and shop
    /// stock uses Shop.
    /// </summary>
    public enum ItemPool
    {
        None = 0,
        Shop = 1,
        Reward = 2
    }

    /// <summary>
    /// Applied to every item InitializeShop creates, including prayers, spells and armour, on top
    /// of GameBalance.BonusRate.
    /// </summary>
    static readonly float WeaponBonusMultiplier = 1.3f;
    public static readonly float DiscountRate = 0.25f;

    /// <summary>
    /// Maps completed dungeons to a visual tier: 0 or 1 gives Weak, 2 to 4 gives Medium, 5 or more
    /// gives Strong; for example, 3 completed gives Medium.
    /// </summary>
    private static ItemActive.eItemActiveGraphicalLevels GetCurrentItemsGraphicalLevel()
    {
        int levelPlayer = GameState.GetCompletedDungeons();
        if (levelPlayer >= 5)
        {
            return ItemActive.eItemActiveGraphicalLevels.Strong;
        }
        if (levelPlayer >= 2)
        {
            return ItemActive.eItemActiveGraphicalLevels.Medium;
        }
        return ItemActive.eItemActiveGraphicalLevels.Weak;
    }

    /// <summary>
    /// AppendLoot reads the newest entry of the run's Items back after this call, so the item must
    /// be appended to the end. A unique item counts only toward UniquesLooted, any other item only
    /// toward ItemsLooted.
    /// </summary>
    public static void AddToInventory(ItemBase itemToAdd)
    {
        GameState.CurrentRun.Items.Add(itemToAdd);
        if (itemToAdd.IsUnique())
        {
            GameState.CurrentRun.UniquesLooted++;
        }
        else
        {
            GameState.CurrentRun.ItemsLooted++;
        }
    }

    /// <summary>
    /// Rolls loot from the current dungeon's table, adds each hit to the run inventory and adds a
    /// matching Item instance to items. Dungeon loot runs 2 rounds of one active and one passive
    /// roll, so at most 4 items, and ignores maxItemToAdd. Other sources run up to 20 rounds and
    /// stop as soon as items.Count reaches maxItemToAdd. That count includes entries already in the
    /// list, so with the default of 0 the loop stops after the first active roll.
    /// </summary>
    public static void AppendLoot(ref List<Item> items, LootScreen.LootSource lootSource, int maxItemToAdd = 0)
    {
        ItemRoller backgroundDictionaries = ItemTable.GetLoot(GameState.GetCurrentDungeon().Dungeon);

        int magnitude = 2;
        if (lootSource != LootScreen.LootSource.Dungeon)
        {
            magnitude = 20;
        }
        for (int i = 0; i < magnitude; i++)
        {
            eItemActiveTypes itemActiveType = eItemActiveTypes.Weapon;
            eElements itemActiveElement = eElements.Neutral;
            bool isHolying = false;
            // The table fills in type, element and holy flag by ref; false means this roll yields
            // no active item.
            bool success = backgroundDictionaries.RollActive(ref itemActiveType, ref itemActiveElement, ref isHolying);
            if (success)
            {
                AddToInventory(RollActive(itemActiveType, ItemPool.None, itemActiveElement, isHolying, 1f, null));
                // Last returns the item AddToInventory just appended, so this Item wraps the same
                // object that is now in the inventory.
                items.Add(Item.InstantiateItemActive(ComponentExtensions.Last(GameState.CurrentRun.Items).ActiveItemRef));
            }
            // This check also runs after the active roll, so the list stops at exactly
            // maxItemToAdd when it starts below that limit.
            if (lootSource != LootScreen.LootSource.Dungeon && items.Count >= maxItemToAdd)
            {
                break;
            }

            eItemPassiveTypes itemPassiveType = eItemPassiveTypes.Body;
            // The element left by the active roll goes in by ref, and the passive roll may
            // overwrite it.
            success = backgroundDictionaries.RollPassive(ref itemPassiveType, ref itemActiveElement);
            if (success)
            {    
                // This overload never returns a unique passive and excludes nothing here, so
                // repeated rounds can yield the same class.
                AddToInventory(RollPassive(itemPassiveType, ItemPool.None, itemActiveElement, 1f, null));
                items.Add(Item.InstantiateItemPassive(ComponentExtensions.Last(GameState.CurrentRun.Items).PassiveItemRef));
            }
            if (lootSource != LootScreen.LootSource.Dungeon && items.Count >= maxItemToAdd)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Adds amountOfSameSpell copies, currently one, of every Spell and Prayer class, each with
    /// neutral element and multiplier 1.
    /// </summary>
    public static void StockSpellsAndPrayers()
    {
        int amountOfSameSpell = 1;
        for (int itemActiveClass = 0; itemActiveClass < (int)ActiveItems.eItemActiveClasses.COUNT; itemActiveClass++)
        {
            if (ActiveItems.GetActiveItemType((ActiveItems.eItemActiveClasses)itemActiveClass) == eItemActiveTypes.Spell || ActiveItems.GetActiveItemType((ActiveItems.eItemActiveClasses)itemActiveClass) == eItemActiveTypes.Prayer)
            {
                for (int i = 0; i < amountOfSameSpell; i++)
                {
                    AddToInventory(CreateActive((ActiveItems.eItemActiveClasses)itemActiveClass));
                }
            }
        }
    }

    /// <summary>
    /// Adds every Unique class except Unique_Fist and Unique_BreakStunned. CreateUnique does not
    /// apply BonusRate itself, so it is passed in here as the multiplier.
    /// </summary>
    public static void StockUniques()
    {
        for (int itemActiveClass = 0; itemActiveClass < (int)ActiveItems.eItemActiveClasses.COUNT; itemActiveClass++)
        {
            ActiveItems.eItemActiveClasses itemActiveClassPlayerSkill = (ActiveItems.eItemActiveClasses)itemActiveClass;
            if (ActiveItems.GetActiveItemType(itemActiveClassPlayerSkill) == eItemActiveTypes.Unique)
            {
                if (itemActiveClassPlayerSkill != ActiveItems.eItemActiveClasses.Unique_Fist && itemActiveClassPlayerSkill != ActiveItems.eItemActiveClasses.Unique_BreakStunned)
                {
                    AddToInventory(CreateUnique(itemActiveClassPlayerSkill, (float)GameBalance.BonusRate));
                }
            }
        }
    }

    /// <summary>
    /// Adds one of every passive class, unique ones included; CreatePassive skips database setup
    /// for the unique ones.
    /// </summary>
    public static void StockPassives()
    {
        for (int itemPassiveClass = 0; itemPassiveClass < (int)PassiveItems.eItemPassiveClasses.COUNT; itemPassiveClass++)
        {
            AddToInventory(CreatePassive((PassiveItems.eItemPassiveClasses)itemPassiveClass));
        }
    }

    /// <summary>
    /// Adds every active class whose type is not Skill. Uniques come through CreateActive here, so
    /// unlike StockUniques they are scaled by BonusRate and pass through
    /// ItemDatabase.SetItemActive.
    /// </summary>
    public static void StockNonSkillActives()
    {
        for (int itemActiveClass = 0; itemActiveClass < (int)ActiveItems.eItemActiveClasses.COUNT; itemActiveClass++)
        {
            ActiveItems.eItemActiveClasses itemActiveClassPlayerSkill = (ActiveItems.eItemActiveClasses)itemActiveClass;
            if (ActiveItems.GetActiveItemType(itemActiveClassPlayerSkill) != eItemActiveTypes.Skill)
            {
                AddToInventory(CreateActive(itemActiveClassPlayerSkill));
            }
        }
    }
    
    /// <summary>
    /// Exact, case-sensitive match against active class names first, then passive class names.
    /// </summary>
    public static bool ClassNameExists(string name)
    {
        for (int itemActiveClass = 0; itemActiveClass < (int)ActiveItems.eItemActiveClasses.COUNT; itemActiveClass++)
        {
            if (name == ((ActiveItems.eItemActiveClasses)itemActiveClass).ToString())
            {
                return true;
            }
        }

        for (int itemPassiveClass =0; itemPassiveClass < (int)PassiveItems.eItemPassiveClasses.COUNT; itemPassiveClass++)
        {
            if (name == ((PassiveItems.eItemPassiveClasses)itemPassiveClass).ToString())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A name that matches an active class is built as an active item; any other name is parsed as
    /// a passive class. Either way the item goes into the inventory before the Item instance is
    /// returned.
    /// </summary>
    public static Item CreateItemByName(string nameItem, ItemPool itemPool = ItemPool.None, float effectivenessMultiplier = 1)
    {
        ActiveItems.eItemActiveClasses itemActiveClass;
        eItemActiveTypes itemActiveType;
        for (itemActiveClass = 0; itemActiveClass < ActiveItems.eItemActiveClasses.COUNT; itemActiveClass++)
        {
            if (nameItem == itemActiveClass.ToString())
            {
                // The type comes from the text before the first underscore; for example,
                // "Unique_Fist" gives "Unique", which leads to CreateUnique.
                itemActiveType = GameUtils.ParseEnum<eItemActiveTypes>(nameItem.Split('_')[0]);
                ActiveItems.eItemActiveClasses currentItemActiveClass = GameUtils.ParseEnum<ActiveItems.eItemActiveClasses>(nameItem);
                ActiveItem itemActiveAdded = null;
                switch (itemActiveType)
                {
                    case eItemActiveTypes.Unique:
                        itemActiveAdded = CreateUnique(currentItemActiveClass, effectivenessMultiplier);
                        break;
                    default:
                        // Named non-unique actives are always neutral and not holy.
                        itemActiveAdded = CreateActive(currentItemActiveClass, itemPool, eElements.Neutral, false, effectivenessMultiplier);
                        break;
                }

                AddToInventory(itemActiveAdded);
                return Item.InstantiateItemActive(itemActiveAdded);
            }
        }

        PassiveItems.eItemPassiveClasses itemPassiveClass = GameUtils.ParseEnum<PassiveItems.eItemPassiveClasses>(nameItem);
        PassiveItem itemPassiveAdded = CreatePassive(itemPassiveClass, itemPool, eElements.Neutral, effectivenessMultiplier);
        AddToInventory(itemPassiveAdded);
        return Item.InstantiateItemPassive(itemPassiveAdded);
    }

    /// <summary>
    /// Finds the lowest and highest class index of the requested type, then draws indexes in that
    /// range until one passes the checks. The draw covers every index between those two ends, so it
    /// yields only the requested type when that type's classes sit together in the enum. Spells
    /// must also match itemElement, and any class already in excludedItems is rejected. If no class
    /// can pass, the loop does not end.
    /// </summary>
    static ActiveItem RollActive(eItemActiveTypes itemActiveType, ItemPool itemPool = ItemPool.None, eElements itemElement = eElements.Neutral, bool isHolying = false, float effectivenessMultiplier = 1, List<ItemBase> excludedItems = null)
    {
        int minClass = 99999;
        int maxClass = -1;
        for (int itemActiveClass = 0; itemActiveClass < (int)ActiveItems.eItemActiveClasses.COUNT; itemActiveClass++)
        {
            if (ActiveItems.GetActiveItemType((ActiveItems.eItemActiveClasses)itemActiveClass) == itemActiveType)
            {
                if (itemActiveClass < minClass)
                {
                    minClass = itemActiveClass;
                }
                if (itemActiveClass > maxClass)
                {
                    maxClass = itemActiveClass;
                }
            }
        }
        // COUNT only fills the variable; the loop runs at least once and overwrites it.
        ActiveItems.eItemActiveClasses itemActiveClassRandom = ActiveItems.eItemActiveClasses.COUNT;
        bool isGoodItemActive = false;
        while (!isGoodItemActive)
        {
            // minClass and maxClass + 1 are the bounds of the draw.
            itemActiveClassRandom = (ActiveItems.eItemActiveClasses)((int)RandomSource.Range(minClass, maxClass + 1));
            if (itemActiveType == eItemActiveTypes.Spell)
            {
                // Only spells are filtered by element; weapons and other types take the element
                // later in CreateActive.
                isGoodItemActive = ActiveItems.GetSpellElement(itemActiveClassRandom) == itemElement;
            }
            else
            {
                isGoodItemActive = true;
            }

            if (excludedItems != null)
            {
                foreach (ItemBase excludedItem in excludedItems)
                {
                    if (excludedItem.ActiveItemRef != null && excludedItem.ActiveItemRef.ActiveClass == itemActiveClassRandom)
                    {
                        isGoodItemActive = false;
                        break;
                    }
                }
            }
        }

        // The element and holy flag are passed on, but CreateActive uses them only for weapons.
        return CreateActive(itemActiveClassRandom, itemPool, itemElement, isHolying, effectivenessMultiplier);
    }

    /// <summary>
    /// Effectiveness is BonusRate times the multiplier; with a BonusRate of 1.2, a shop item at 1.3
    /// gets 1.56. Weapons also get a random index into their weapon data's Names list, plus the
    /// holy flag and element. Other types ignore itemElement and isHolying.
    /// </summary>
    public static ActiveItem CreateActive(ActiveItems.eItemActiveClasses itemActiveClass, ItemPool itemPool = ItemPool.None, eElements itemElement = eElements.Neutral, bool isHolying = false, float effectivenessMultiplier = 1)
    {
        ActiveItem currentItem = new ActiveItem(itemActiveClass, (float)GameBalance.BonusRate * effectivenessMultiplier, GetCurrentItemsGraphicalLevel());
        ItemDatabase.SetItemActive(currentItem, itemPool, false);
        if (currentItem.GetActiveType() == eItemActiveTypes.Weapon)
        {
            int combatInfoIndex = ComponentExtensions.RandomIndex<string>(currentItem.GetWeaponData().Names);
            currentItem.SetCombatInfo(combatInfoIndex, isHolying, itemElement);
        }
        return currentItem;
    }

    /// <summary>
    /// Uses BonusRate with no extra multiplier, passes true where CreateActive passes false to
    /// SetItemActive, and sets no weapon combat info.
    /// </summary>
    public static ActiveItem CreateFullActive(ActiveItems.eItemActiveClasses itemActiveClass)
    {
        ActiveItem currentItem = new ActiveItem(itemActiveClass, (float)GameBalance.BonusRate, GetCurrentItemsGraphicalLevel());
        ItemDatabase.SetItemActive(currentItem, ItemPool.None, true);
        return currentItem;
    }

    /// <summary>
    /// The multiplier is used as given, with no BonusRate factor and no ItemDatabase setup; the
    /// tier is always Weak, whatever the dungeon progress.
    /// </summary>
    public static ActiveItem CreateUnique(ActiveItems.eItemActiveClasses itemActiveClass, float effectivenessMultiplier)
    {
        return new ActiveItem(itemActiveClass, effectivenessMultiplier, ItemActive.eItemActiveGraphicalLevels.Weak);
    }

    /// <summary>
    /// Draws with the same index-range method as RollActive, but rejects unique passives and
    /// excluded classes instead of filtering by element. The element only goes to CreatePassive. If
    /// every class in the range is unique or excluded, the loop does not end.
    /// </summary>
    public static PassiveItem RollPassive(eItemPassiveTypes itemPassiveType, ItemPool itemPool = ItemPool.None, eElements itemElement = eElements.Neutral, float effectivenessMultiplier = 1, List<ItemBase> excludedItems = null)
    {
        int minClass = 99999;
        int maxClass = -1;
        for (int itemPassiveClass = 0; itemPassiveClass < (int)PassiveItems.eItemPassiveClasses.COUNT; itemPassiveClass++)
        {
            if (PassiveItems.GetPassiveItemType((PassiveItems.eItemPassiveClasses)itemPassiveClass) == itemPassiveType)
            {
                if (itemPassiveClass < minClass)
                {
                    minClass = itemPassiveClass;
                }
                if (itemPassiveClass > maxClass)
                {
                    maxClass = itemPassiveClass;
                }
            }
        }
        PassiveItems.eItemPassiveClasses itemPassiveClassRandom = PassiveItems.eItemPassiveClasses.COUNT;
        bool isGoodItemPassive = false;
        while (!isGoodItemPassive)
        {
            itemPassiveClassRandom = (PassiveItems.eItemPassiveClasses)((int)RandomSource.Range(minClass, maxClass + 1));
            isGoodItemPassive = !PassiveItems.IsUnique(itemPassiveClassRandom);

            if (excludedItems != null)
            {
                foreach (ItemBase excludedItem in excludedItems)
                {
                    if (excludedItem.PassiveItemRef != null && excludedItem.PassiveItemRef.PassiveClass == itemPassiveClassRandom)
                    {
                        isGoodItemPassive = false;
                        break;
                    }
                }
            }
        }

        return CreatePassive(itemPassiveClassRandom, itemPool, itemElement, effectivenessMultiplier);
    }

    /// <summary>
    /// Unique passives skip SetItemPassive, so itemElement and itemPool have no effect on them;
    /// they keep only the scaled effectiveness.
    /// </summary>
    public static PassiveItem CreatePassive(PassiveItems.eItemPassiveClasses itemPassiveClass, ItemPool itemPool = ItemPool.None, eElements itemElement = eElements.Neutral, float effectivenessMultiplier = 1)
    {
        PassiveItem currentItem = new PassiveItem(itemPassiveClass, (float)GameBalance.BonusRate * effectivenessMultiplier);
        if (!currentItem.IsUnique())
        {
            ItemDatabase.SetItemPassive(currentItem, itemElement, itemPool, false);
        }
        return currentItem;
    }

    /// <summary>
    /// Neutral and pool None, with true where CreatePassive passes false to SetItemPassive; unlike
    /// CreatePassive, it sets up unique passives too.
    /// </summary>
    public static PassiveItem CreateFullPassive(PassiveItems.eItemPassiveClasses itemPassiveClass)
    {
        PassiveItem currentItem = new PassiveItem(itemPassiveClass, (float)GameBalance.BonusRate);
        ItemDatabase.SetItemPassive(currentItem, eElements.Neutral, ItemPool.None, true);
        return currentItem;
    }

    /// <summary>
    /// Recalculate runs first so that every item created below reads the updated BonusRate.
    /// </summary>
    public static void InitializeShop()
    {
        GameBalance.Recalculate();
        // The list is passed as excludedItems while it is filled. Each argument is evaluated
        // before the Add, so every roll avoids the classes of the entries already added, and the
        // seven library items are distinct classes.
        GameState.CurrentRun.LibraryStock = new List<ItemBase>();
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Prayer, ItemPool.Shop, eElements.Neutral, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Prayer, ItemPool.Shop, eElements.Neutral, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Spell, ItemPool.Shop, eElements.Neutral, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Spell, ItemPool.Shop, eElements.Phoenix, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Spell, ItemPool.Shop, eElements.Griffon, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Spell, ItemPool.Shop, eElements.Wyrm, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));
        GameState.CurrentRun.LibraryStock.Add(RollActive(eItemActiveTypes.Spell, ItemPool.Shop, eElements.Leviathan, false, WeaponBonusMultiplier, GameState.CurrentRun.LibraryStock));

        // 0.3 is the chance per weapon of being holy.
        float magnitude = 0.3f;
        // The weights sum to 100, so index 0 is drawn about 52% of the time and each other index
        // about 12%. The drawn index is cast straight to eElements.
        int[] distributionElement = new int[] { 52, 12, 12, 12, 12 };
        GameState.CurrentRun.BlacksmithStock = new List<ItemBase>();
        // One weapon per Weapon class, each with its own holy roll and element roll.
        List<ActiveItems.eItemActiveClasses> weaponActiveItemActiveClasses = ActiveItems.GetClassesOfType(eItemActiveTypes.Weapon);
        foreach (ActiveItems.eItemActiveClasses _itemActiveClass in weaponActiveItemActiveClasses)
        {
            bool isHolyWeapon = RandomSource.RollChance(magnitude);
            eElements randomElement = (eElements)RandomSource.WeightedChoice(distributionElement);
            GameState.CurrentRun.BlacksmithStock.Add(CreateActive(_itemActiveClass, ItemPool.Shop, randomElement, isHolyWeapon, WeaponBonusMultiplier));
        }
        // Only the weapons are shuffled; the armour inserted next always stays in front.
        ComponentExtensions.Shuffle<ItemBase>(GameState.CurrentRun.BlacksmithStock);

        // Each Insert(0) goes before the previous one, so the final order is Head_Cap,
        // Head_Helmet, Head_Hat, Body_Leather, Body_Breastplate, Body_Robe, then the shuffled
        // weapons.
        GameState.CurrentRun.BlacksmithStock.Insert(0, CreatePassive(PassiveItems.eItemPassiveClasses.Body_Robe, ItemPool.Shop, eElements.Neutral, WeaponBonusMultiplier));
        GameState.CurrentRun.BlacksmithStock.Insert(0, CreatePassive(PassiveItems.eItemPassiveClasses.Body_Breastplate, ItemPool.Shop, eElements.Neutral, WeaponBonusMultiplier));
        GameState.CurrentRun.BlacksmithStock.Insert(0, CreatePassive(PassiveItems.eItemPassiveClasses.Body_Leather, ItemPool.Shop, eElements.Neutral, WeaponBonusMultiplier));
        GameState.CurrentRun.BlacksmithStock.Insert(0, CreatePassive(PassiveItems.eItemPassiveClasses.Head_Hat, ItemPool.Shop, eElements.Neutral, WeaponBonusMultiplier));
        GameState.CurrentRun.BlacksmithStock.Insert(0, CreatePassive(PassiveItems.eItemPassiveClasses.Head_Helmet, ItemPool.Shop, eElements.Neutral, WeaponBonusMultiplier));
        GameState.CurrentRun.BlacksmithStock.Insert(0, CreatePassive(PassiveItems.eItemPassiveClasses.Head_Cap, ItemPool.Shop, eElements.Neutral, WeaponBonusMultiplier));

        foreach (ItemBase itm in GameState.CurrentRun.LibraryStock)
        {
            itm.PossessionState = Item.eItemPossessionStates.OwnedByShop;
        }
        foreach (ItemBase itm in GameState.CurrentRun.BlacksmithStock)
        {
            itm.PossessionState = Item.eItemPossessionStates.OwnedByShop;
        }
        // Inventory items and equipped hero items are marked as owned by the player, apart from
        // the new shop stock.
        foreach (ItemBase itm in GameState.CurrentRun.Items)
        {
            itm.PossessionState = Item.eItemPossessionStates.OwnedByPlayer;
        }

        // Equipment and accessory slots can be null and are skipped.
        foreach (HeroProfile classData in GameState.CurrentRun.Heroes)
        {
            foreach (ItemBase itm in classData.ActiveEquipment)
            {
                if (itm != null)
                {
                    itm.PossessionState = Item.eItemPossessionStates.OwnedByPlayer;
                }
            }
            foreach (ItemBase itm in classData.Accessories)
            {
                if (itm != null)
                {
                    itm.PossessionState = Item.eItemPossessionStates.OwnedByPlayer;
                }
            }
        }
    }
}
