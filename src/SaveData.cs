/*
 * Holds one run's saved state: party, inventory, gold, shop stock, quests, NPC states and play
 * statistics. The state is written in three separate sections: a summary (campaign, hero
 * identities, events), the main state (gold, hero stats, inventory, encounter, stock, counters)
 * and a counters section (hero skills, turn log, usage tallies). Each Read/Load method consumes
 * exactly the field order its Save method writes, so the two must change together. ReadSummary
 * builds the hero list, and Load and LoadCounters then fill those same heroes, so ReadSummary must
 * run first. Gold methods, AddPotions and RecordBattleResult update this state between saves.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

public class SaveData
{
    public List<HeroProfile> Heroes;
    public List<ItemBase> Items;
    /// <summary>
    /// Kept as an ObscuredInt and only exposed as a plain int through GetGold, AddGold and
    /// SpendGold.
    /// </summary>
    ObscuredInt gold;
    /// <summary>
    /// Null when no encounter is pending; Save writes a presence flag before it.
    /// </summary>
    DungeonSequence pendingEncounter;
    /// <summary>
    /// The constructor sets this to COUNT, which is not a real campaign.
    /// </summary>
    public eCampaigns CurrentCampaign;
    public DialogSlot CurrentRoom;
    public List<TreasureData.eTreasureTypes> Treasures;
    /// <summary>
    /// Companions stays null until assigned. Only each companion's Npc id is saved, and on load the
    /// id is resolved back through GameState.GetNpcQuestState.
    /// </summary>
    public List<NpcQuestState> NpcStates, Companions;
    public NpcQuestState ActiveQuest;
    public List<ItemBase> LibraryStock, BlacksmithStock;
    public List<NpcQuestRecord> Quests;
    public List<EventData.eEvents> Events;
    public Overland.eTerrainTypes Terrain;
    public List<NpcDatabase.Npc> Npcs;
    /// <summary>
    /// Running total of gold gained through AddGold, except calls made with skipTotal set.
    /// </summary>
    int goldLooted;
    public int ItemsBought, ItemsLooted, UniquesLooted;
    /// <summary>
    /// RecordBattleResult adds to the last entry, and a hero's TurnsSurvived is taken from this
    /// list's length.
    /// </summary>
    public List<int> TurnLog;
    public StatCounter ItemUses, SkillUses, StatusesInflicted, StatusesSuffered;
    public List<int> DrinksBought;
    public int Revives, PotionsUsed, TreasuresSucceeded, TreasuresFailed, TreasuresDestroyed, TreasuresIgnored;

    public SaveData()
	{
        // COUNT marks that no campaign has been chosen yet.
        CurrentCampaign = eCampaigns.COUNT;
        Heroes = new List<HeroProfile>();
        Items = new List<ItemBase>();
        gold = GameBalance.StartingGold;
        Quests = new List<NpcQuestRecord>();
        pendingEncounter = null;
        CurrentRoom = DialogSlot.COUNT;
        Treasures = new List<TreasureData.eTreasureTypes>();
        // These three start null, and Save writes a null flag for each of them. After a save and
        // load they stay null unless they were set.
        Companions = null;
        NpcStates = new List<NpcQuestState>();
        ActiveQuest = null;
        LibraryStock = null;
        BlacksmithStock = null;
        Events = new List<EventData.eEvents>();
        Terrain = Overland.eTerrainTypes.Default;
        Npcs = new List<NpcDatabase.Npc>();
        goldLooted = 0;
        ItemsBought = 0;
        ItemsLooted = 0;
        UniquesLooted = 0;
        TurnLog = new List<int>();
        ItemUses = new StatCounter();
        SkillUses = new StatCounter();
        StatusesInflicted = new StatCounter();
        StatusesSuffered = new StatCounter();
        Revives = 0;
        PotionsUsed = 0;
        TreasuresSucceeded = 0;
        TreasuresFailed = 0;
        TreasuresDestroyed = 0;
        TreasuresIgnored = 0;

        // Starts with four zero entries, which SumDrinksBought adds up. Load replaces the list
        // with whatever list was saved.
        DrinksBought = new List<int> { 0, 0, 0, 0 };
	}
    
    /// <summary>
    /// No hero count is written, so ReadSummary has to know the party size in advance.
    /// </summary>
    public void SaveSummary( EncryptedWriter writer)
    {
        //Writing the campaign.
        writer.Write(this.CurrentCampaign);
        //Saving the character party's data.
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            this.Heroes[i].SerializeIdentity(writer);
        }
        writer.Write(Events.Count);
        for (int m = 0; m < Events.Count; m++)
        {
            writer.Write(Events[m]);
        }
    }

    public void ReadSummary( EncryptedReader reader)
    {
        // Reads fields in the order SaveSummary wrote them: campaign, hero identities, then a
        // count followed by that many events.
        this.CurrentCampaign = reader.ReadEnum<eCampaigns>();
        this.Heroes = new List<HeroProfile>();
        // Always reads exactly three heroes, so the stream lines up only if the saved party had
        // three.
        for (int i = 0; i < 3; i++)
        {
            this.Heroes.Add(new HeroProfile(reader));
        }
        //Reading each event.
        var j = reader.ReadInt();
        Events = new List<EventData.eEvents>();
        for (int k = 0; k < j; k++)
        {
            Events.Add(reader.ReadEnum<EventData.eEvents>());
        }
    }

    /// <summary>
    /// Writes the main state section. Load reads it back in the same order: gold, hero stats,
    /// items, encounter flag, room, treasures, NPC states, companions, active quest, quests,
    /// library and blacksmith stock, terrain, ten counters, drinks list.
    /// </summary>
    public void Save( EncryptedWriter writer)
    {
        // Written as a plain int; Load picks the matching read by SaveVersion.
        writer.Write((int)this.gold);
        //Saving the character party's data.
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            // Hero stats are written by party index, so Load can only read them into a hero list
            // already built in the same order.
            this.Heroes[i].SerializeStats(writer);
        }
        //Saving inventory data
        writer.Write(Items.Count);
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].Save(writer);
        }
        //Saving the pending encounter
        if (writer.WriteIsNotNull(GetPendingEncounter()))
        {
            // WriteIsNotNull writes the flag that Load reads with ReadBool, and the body is
            // written only when the value exists.
            GetPendingEncounter().Serialize(writer);
        }
        //Current room and treasures
        writer.Write(this.CurrentRoom);
        writer.Write(this.Treasures.Count);
        for (int l = 0; l < this.Treasures.Count; l++)
        {
            writer.Write(Treasures[l]);
        }
        //NPCs
        writer.Write(this.NpcStates.Count);
        for (int l = 0; l < this.NpcStates.Count; l++)
        {
            NpcStates[l].Serialize(writer);
        }
        //Companions
        if (writer.WriteIsNotNull(Companions))
        {
            writer.Write(Companions.Count);
            for (int l = 0; l < this.Companions.Count; l++)
            {
                // Only the Npc id is stored, not the full quest state.
                writer.Write(Companions[l].Npc);
            }
        }
        //Active quest
        if (writer.WriteIsNotNull(ActiveQuest))
        {
            writer.Write(ActiveQuest.Npc);
        }
        //Quests
        writer.Write(this.Quests.Count);
        for (int l = 0; l < this.Quests.Count; l++)
        {
            Quests[l].Serialize(writer);
        }
        //Library stock
        if (writer.WriteIsNotNull(LibraryStock))
        {
            writer.Write(LibraryStock.Count);
            for (int l = 0; l < this.LibraryStock.Count; l++)
            {
                LibraryStock[l].Save(writer);
            }
        }
        //Blacksmith stock
        if (writer.WriteIsNotNull(BlacksmithStock))
        {
            writer.Write(BlacksmithStock.Count);
            for (int l = 0; l < this.BlacksmithStock.Count; l++)
            {
                BlacksmithStock[l].Save(writer);
            }
        }
        //Saving terrain data
        writer.Write(this.Terrain);
        //Progress variables
        writer.Write(this.goldLooted);
        // These ten counters must stay in the same order as the ReadInt(ref) calls in Load.
        writer.Write(this.ItemsBought);
        writer.Write(this.ItemsLooted);
        writer.Write(this.UniquesLooted);

        writer.Write(this.Revives);
        writer.Write(this.PotionsUsed);
        writer.Write(this.TreasuresSucceeded);
        writer.Write(this.TreasuresFailed);
        writer.Write(this.TreasuresDestroyed);
        writer.Write(this.TreasuresIgnored);
        //Saves the drinks bought
        writer.WriteList(DrinksBought);
    }

    /// <summary>
    /// Appends to Items, Treasures, NpcStates and Quests without clearing them first, so call it on
    /// a freshly constructed instance after ReadSummary.
    /// </summary>
    public void Load( EncryptedReader reader)
    {
        // Saves from version 12 onward are read with ReadObscuredInt; older saves store a plain
        // int, which is converted into the obscured field.
        if (reader.SaveVersion >= 12)
        {
            this.gold = reader.ReadObscuredInt();
        }
        else
        {
            this.gold = reader.ReadInt();
        }
        //Loading the character party's data.
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            // Reads stats into heroes created by ReadSummary. With an empty Heroes list, no stats
            // are read and every later field would be read from the wrong place.
            this.Heroes[i].DeserializeStats(reader);
        }

        //Loading inventory data
        var itemCount = reader.ReadInt();
        for (int k = 0; k < itemCount; k++)
        {
            Items.Add(ItemBase.Load(reader));
        }
        //Loading the pending encounter
        if (reader.ReadBool())
        {
            // Only built when the presence flag written by Save is true; otherwise the encounter
            // stays null.
            SetPendingEncounter(new DungeonSequence(reader));
        }
        //Loading the current room and treasure data
        this.CurrentRoom = reader.ReadEnum<DialogSlot>();
        var treasureCount = reader.ReadInt();
        for (int l = 0; l < treasureCount; l++)
        {
            Treasures.Add(reader.ReadEnum<TreasureData.eTreasureTypes>());
        }
        //Loading NPC Data
        var rewardCount = reader.ReadInt();
        for (int m = 0; m < rewardCount; m++)
        {
            NpcStates.Add(new NpcQuestState(reader));
        }
        //Loading companions
        if (reader.ReadBool())
        {
            Companions = new List<NpcQuestState>();
            int m = reader.ReadInt();
            for (int n = 0; n < m; n++)
            {
                // Looks up the existing state for each saved Npc id instead of building a new one.
                Companions.Add(GameState.GetNpcQuestState(reader.ReadEnum<NpcDatabase.Npc>()));
            }
        }
        //Loading the active quest
        if (reader.ReadBool())
        {
            ActiveQuest = GameState.GetNpcQuestState(reader.ReadEnum<NpcDatabase.Npc>());
        }
        //Loading quests
        var questCount = reader.ReadInt();
        for (int o = 0; o < questCount; o++)
        {
            Quests.Add(new NpcQuestRecord(reader));
        }
        //Loading the library stock
        if (reader.ReadBool())
        {
            int p = reader.ReadInt();
            // The list is created only when the saved flag is true, so a stock that was null when
            // saved stays null.
            LibraryStock = new List<ItemBase>();
            for (int o = 0; o < p; o++)
            {
                LibraryStock.Add(ItemBase.Load(reader));
            }
        }
        //Loading the blacksmith stock
        if (reader.ReadBool())
        {
            int q = reader.ReadInt();
            BlacksmithStock = new List<ItemBase>();
            for (int r = 0; r < q; r++)
            {
                BlacksmithStock.Add(ItemBase.Load(reader));
            }
        }
        //Loading terrain data
        this.Terrain = reader.ReadEnum<Overland.eTerrainTypes>();
        //Load progress variables
        reader.ReadInt(ref this.goldLooted);
        reader.ReadInt(ref this.ItemsBought);
        reader.ReadInt(ref this.ItemsLooted);
        reader.ReadInt(ref this.UniquesLooted);
        reader.ReadInt(ref this.Revives);
        reader.ReadInt(ref this.PotionsUsed);
        reader.ReadInt(ref this.TreasuresSucceeded);
        reader.ReadInt(ref this.TreasuresFailed);
        reader.ReadInt(ref this.TreasuresDestroyed);
        reader.ReadInt(ref this.TreasuresIgnored);
        // Replaces the constructor's four-slot default with the saved list.
        this.DrinksBought = reader.ReadIntList();
    }

    /// <summary>
    /// A separate section from Save. LoadCounters must read it with the same hero order and the
    /// same counter order.
    /// </summary>
    public void SaveCounters( EncryptedWriter writer)
    {
        //Saving the character party's data.
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            this.Heroes[i].SerializeSkills(writer);
        }
        writer.WriteList(TurnLog);
        this.ItemUses.Serialize(writer);
        this.SkillUses.Serialize(writer);
        this.StatusesInflicted.Serialize(writer);
        this.StatusesSuffered.Serialize(writer);
    }

    /// <summary>
    /// Hero skills go into the existing heroes. The four counters are replaced with new instances
    /// read from the stream, in the order they were saved.
    /// </summary>
    public void LoadCounters( EncryptedReader reader)
    {
        //Loading the character party's data.
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            this.Heroes[i].DeserializeSkills(reader);
        }
        this.TurnLog = reader.ReadIntList();
        this.ItemUses = new StatCounter(reader);
        this.SkillUses = new StatCounter(reader);
        this.StatusesInflicted = new StatCounter(reader);
        this.StatusesSuffered = new StatCounter(reader);
    }

    public DungeonSequence GetPendingEncounter()
    {
        return this.pendingEncounter;
    }

    public void SetPendingEncounter( DungeonSequence encounter)
    {
        this.pendingEncounter = encounter;
    }
    
    public int GetGold()
    {
        // Converts the obscured value to a plain int for callers.
        return ((int)gold);
    }

    public int GetGoldLooted()
    {
        return goldLooted;
    }

    /// <summary>
    /// Returns the count of the first potion stack of the given size. For example, a stack of 3
    /// small potions returns 3, and no matching stack returns 0. AddPotions keeps each size in one
    /// stack.
    /// </summary>
    public int GetPotionCount( ItemPotion.PotionSize potionSize)
    {
        // Loop through the inventory until finding a potion of desired type
        foreach (ItemBase item in this.Items)
        {
            if (item.ItemType == eItemTypes.Potion
                && item.PotionItemRef.Data == potionSize)
            {
                return item.PotionItemRef.Count;
            }
        }
        return 0;
    }
    public int GetTotalDeaths()
    {
        // Adds up DeathCount across all heroes; RecordBattleResult increments it.
        int a = 0;
        foreach (HeroProfile item in this.Heroes)
        {
            a += (int)item.DeathCount;
        }
        return a;
    }
    public int SumDrinksBought()
    {
        int a = 0;
        foreach (int item in this.DrinksBought)
        {
            a += item;
        }
        return a;
    }

    /// <summary>
    /// A negative bonus is clamped to zero first. Only heroes with Health above zero gain it: with
    /// bonus 50 and heroes at health 10, 0 and 5, the first and third each gain 50.
    /// </summary>
    public void AddExperience( ObscuredInt bonus)
    {
        GameUtils.ClampToZero(ref bonus);
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            if (this.Heroes[i].Health > 0)
            {
                HeroProfile f = this.Heroes[i];
                f.Experience = (ObscuredInt)((int)f.Experience + (int)bonus);
            }
        }
    }

    /// <summary>
    /// Negative amounts are clamped to zero, so AddGold(-20) changes nothing. skipTotal adds gold
    /// without counting it in goldLooted.
    /// </summary>
    public void AddGold( ObscuredInt amount, bool skipTotal = false)
    {
        amount = (ObscuredInt)GameUtils.ClampToZero((int)amount);
        this.gold = (ObscuredInt)((int)this.gold + (int)amount);
        if (!skipTotal)
        {
            this.goldLooted += (int)amount;
        }
    }
    /// <summary>
    /// Both the amount and the result are clamped to zero: with 30 gold, spending 50 leaves 0
    /// rather than -20.
    /// </summary>
    public void SpendGold( int amount)
    {
        amount = GameUtils.ClampToZero(amount);
        this.gold = (ObscuredInt)((int)this.gold - amount);
        GameUtils.ClampToZero(ref gold);
    }

    public void AddPotions( ItemPotion.PotionSize potionSize, int count)
    {
        // Zero or negative counts are ignored, so a stack is never reduced or created empty.
        if (count <= 0)
        {
            return;
        }
        foreach (ItemBase item in this.Items)
        {
            if (item.ItemType == eItemTypes.Potion
                && item.PotionItemRef.Data == potionSize)
            {
                item.PotionItemRef.Count += count;
                return;
            }
        }
        // No stack of this size exists yet, so a new one is added holding the whole count.
        Items.Add(new PotionItem(potionSize) { Count = count });
    }

    /// <summary>
    /// Folds one battle step's effect batches into hero statistics and the usage counters, then
    /// writes a battle log entry. Hero statistics are updated in place on the HeroProfile objects
    /// taken from the characters.
    /// </summary>
    public void RecordBattleResult( List<EffectBatch> batches, int turns)
    {
        // Nothing to record without results.
        if (ComponentExtensions.IsEmpty<EffectBatch>(batches))
        {
            return;
        }
        // Set once any batch carries a context, which decides whether the turn log is bumped.
        bool hasInstigator = false;
        List<CharacterEnemy> killedEnemies = new List<CharacterEnemy>();
        bool failed = false;
        foreach (var each in batches)
        {
            // instigatorData is only set when the source is friendly; in that case the source is
            // cast to CharacterHero.
            HeroProfile instigatorData = null;
            Character character = null;
            if (each.Context != null)
            {
                character = each.Context.GetSourceCharacter();
                hasInstigator = true;
            }
            // Handling instigator state data
            if (character != null && character.IsFriendly())
            {
                instigatorData = ((CharacterHero)each.Context.GetSourceCharacter()).GetData();
                // Skills and items are tallied in separate counters, keyed by active class; only
                // skills raise the hero's SkillsUsed.
                if (each.Context.GetSourceItem().IsSkill())
                {
                    this.SkillUses.Add((int)each.Context.GetSourceItem().GetItemActiveClass());
                    instigatorData.SkillsUsed++;
                }
                else
                {
                    this.ItemUses.Add((int)each.Context.GetSourceItem().GetItemActiveClass());
                }
            }
            // Handling targets state data
            foreach (EffectRecord eachTarget in each.Results)
            {
                // Friendly targets are treated as heroes and cast to CharacterHero to reach their
                // profile.
                if (eachTarget.Target.IsFriendly())
                {
                    HeroProfile targetData = ((CharacterHero)eachTarget.Target).GetData();
                    // Tracking the statuses.
                    foreach (eStatusEffects eachStatusEffect in eachTarget.AddedEffects)
                    {
                        // If the instigator is a hero.
                        if (character != null && character.IsFriendly())
                        {
                            // A status added to a hero by a friendly source counts as inflicted,
                            // and one from a hostile source counts as suffered. A status with no
                            // source is not counted.
                            this.StatusesInflicted.Add((int)eachStatusEffect);
                        }
                        // If the instigator is an enemy.
                        else if (character != null && character.IsHostile())
                        {
                            this.StatusesSuffered.Add((int)eachStatusEffect);
                        }
                    }
                    // Track positive amounts received.
                    if ((int)eachTarget.Amount > 0)
                    {
                        // Only positive amounts count as damage received; negative amounts, which
                        // the tally treats as healing, are not recorded here.
                        targetData.DamageReceived += (int)eachTarget.Amount;
                    }
                    // A hero counts as dead if the record says killed or its health is at or below
                    // zero. Its turns survived, dungeon, killer and status effect are stored at
                    // that moment.
                    if (eachTarget.WasKilled || (int)targetData.Health <= 0)
                    {
                        targetData.DeathCount++;
                        targetData.TurnsSurvived = this.TurnLog.Count;
                        targetData.Dungeon = GameState.GetCurrentDungeon().Dungeon;
                        if (character != null && character.IsHostile())
                        {
                            targetData.KilledBy = ((CharacterEnemy)character).Id;
                        }
                        else
                        {
                            // Deaths with no hostile source record None as the killer.
                            targetData.KilledBy = MonsterDatabase.MonsterId.None;
                        }
                        targetData.StatusEffect = eachTarget.StatusEffect;
                    }
                    // Track whether the target made the action fail.
                    if (eachTarget.Outcome == EffectRecord.eOutcomeModes.FailByTarget)
                    {
                        // Any target-caused failure marks the whole battle entry as failed.
                        failed = true;
                    }
                }
                else
                {
                    // Statuses added to enemies are counted only when a friendly character caused
                    // them.
                    if (character != null && character.IsFriendly())
                    {
                        // Tracking the statuses.
                        foreach (eStatusEffects eachStatusEffect in eachTarget.AddedEffects)
                        {
                            this.StatusesInflicted.Add((int)eachStatusEffect);
                        }
                    }
                    // Tracking killed enemies.
                    if (eachTarget.WasKilled)
                    {
                        // Non-friendly targets are cast to CharacterEnemy. Only hero instigators
                        // get KillCount credit.
                        killedEnemies.Add((CharacterEnemy)eachTarget.Target);
                        if (instigatorData != null)
                        {
                            instigatorData.KillCount++;
                        }
                    }
                }
                // Track how much damage or healing was done.
                if (instigatorData != null)
                {
                    // Non-negative amounts count as damage and negative ones as healing by
                    // absolute value: -15 adds 15 to HealDealt. This applies to friendly targets
                    // too.
                    if ((int)eachTarget.Amount >= 0)
                    {
                        instigatorData.DamageDealt += (int)eachTarget.Amount;
                    }
                    else
                    {
                        instigatorData.HealDealt += -(int)eachTarget.Amount;
                    }
                }
            }
        }
        if (hasInstigator)
        {
            // Bumps the last turn entry once per call, not once per batch, and assumes TurnLog has
            // at least one entry.
            int lastIndex = this.TurnLog.Count - 1;
            this.TurnLog[lastIndex]++;
        }
        // The log entry is opened, filled with kills, failure and turn count, then committed in
        // that order.
        BattleLog.Begin();
        BattleLog.AddDefeatedEnemies(killedEnemies);
        if (failed)
        {
            BattleLog.MarkFailed();
        }
        BattleLog.SetTurns(turns);
        BattleLog.Commit();
    }
   
    public enum eCampaigns
    {
        Campaign1,
        Campaign2,
        Campaign3,
        /// <summary>
        /// Used as the "no campaign" value, not as a playable campaign.
        /// </summary>
        COUNT
    }
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
    }
}
