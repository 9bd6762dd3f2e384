using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

public class SaveData : System.Object
{
    public List<HeroProfile> Heroes;
    public List<ItemBase> Items;
    ObscuredInt gold;
    DungeonSequence pendingEncounter;
    public eCampaigns CurrentCampaign;
    public DialogSlot Region;
    public List<TreasureData.eTreasureTypes> Treasures;
    public List<NpcQuestState> Rewards, Companions;
    public NpcQuestState Leader;
    public List<ItemBase> Trinkets, Relics;
    public List<NpcQuestRecord> Quests;
    public List<EventData.eEvents> Events;
    public Overland.eTerrainTypes Terrain;
    public List<NpcDatabase.Npc> Npcs;
    int totalExperience;
    public int Turns, Rounds, Steps;
    public List<int> TurnLog;
    public StatCounter HeldItems, UsedItems, StatusesOnAllies, StatusesOnEnemies;
    public List<int> Scores;
    public int Recruits, Retreats, Deaths, Victories, Escapes, Restores;

    public SaveData()
	{
        CurrentCampaign = eCampaigns.COUNT;
        Heroes = new List<HeroProfile>();
        Items = new List<ItemBase>();
        gold = GameBalance.MaxStock;
        Quests = new List<NpcQuestRecord>();
        pendingEncounter = null;
        Region = DialogSlot.COUNT;
        Treasures = new List<TreasureData.eTreasureTypes>();
        Companions = null;
        Rewards = new List<NpcQuestState>();
        Leader = null;
        Trinkets = null;
        Relics = null;
        Events = new List<EventData.eEvents>();
        Terrain = Overland.eTerrainTypes.Default;
        Npcs = new List<NpcDatabase.Npc>();
        totalExperience = 0;
        Turns = 0;
        Rounds = 0;
        Steps = 0;
        TurnLog = new List<int>();
        HeldItems = new StatCounter();
        UsedItems = new StatCounter();
        StatusesOnAllies = new StatCounter();
        StatusesOnEnemies = new StatCounter();
        Recruits = 0;
        Retreats = 0;
        Deaths = 0;
        Victories = 0;
        Escapes = 0;
        Restores = 0;

        Scores = new List<int> { 0, 0, 0, 0 };
	}
    
    public void SaveSummary( EncryptedWriter writer)
    {
        //Casting the campaign and writing it.
        writer.Write(this.CurrentCampaign);
        //Saving the character party's data.
        for (int i = 0; i < (this.Heroes).Count; i++)
        {
            this.Heroes[i].SerializeIdentity(writer);
        }
        writer.Write(Events.Count);
        for (int m = 0; m < (Events).Count; m++)
        {
            writer.Write(Events[m]);
        }
    }

    public void ReadSummary( EncryptedReader reader)
    {
        this.CurrentCampaign = reader.ReadEnum<eCampaigns>();
        this.Heroes = new List<HeroProfile>();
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

    public void Save( EncryptedWriter writer)
    {
        writer.Write((int)this.gold);
        //Saving the character party's data.
        for (int i = 0; i < (this.Heroes).Count; i++)
        {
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
            GetPendingEncounter().Serialize(writer);
        }
        //Region and treasures
        writer.Write(this.Region);
        writer.Write(this.Treasures.Count);
        for (int l = 0; l < this.Treasures.Count; l++)
        {
            writer.Write(Treasures[l]);
        }
        //NPCs
        writer.Write(this.Rewards.Count);
        for (int l = 0; l < this.Rewards.Count; l++)
        {
            Rewards[l].Serialize(writer);
        }
        //Companions
        if (writer.WriteIsNotNull(Companions))
        {
            writer.Write(Companions.Count);
            for (int l = 0; l < this.Companions.Count; l++)
            {
                writer.Write(Companions[l].Npc);
            }
        }
        //Leader
        if (writer.WriteIsNotNull(Leader))
        {
            writer.Write(Leader.Npc);
        }
        //Quests
        writer.Write(this.Quests.Count);
        for (int l = 0; l < this.Quests.Count; l++)
        {
            Quests[l].Serialize(writer);
        }
        //Trinkets
        if (writer.WriteIsNotNull(Trinkets))
        {
            writer.Write(Trinkets.Count);
            for (int l = 0; l < this.Trinkets.Count; l++)
            {
                Trinkets[l].Save(writer);
            }
        }
        //Relics
        if (writer.WriteIsNotNull(Relics))
        {
            writer.Write(Relics.Count);
            for (int l = 0; l < this.Relics.Count; l++)
            {
                Relics[l].Save(writer);
            }
        }
        //Saving terrain data
        writer.Write(this.Terrain);
        //Progress variables
        writer.Write(this.totalExperience);
        writer.Write(this.Turns);
        writer.Write(this.Rounds);
        writer.Write(this.Steps);

        writer.Write(this.Recruits);
        writer.Write(this.Retreats);
        writer.Write(this.Deaths);
        writer.Write(this.Victories);
        writer.Write(this.Escapes);
        writer.Write(this.Restores);
        //Saves the scores list
        writer.WriteList(Scores);
    }

    public void Load( EncryptedReader reader)
    {
        if (reader.SaveVersion >= 12)
        {
            this.gold = reader.ReadObscuredInt();
        }
        else
        {
            this.gold = reader.ReadInt();
        }
        //Loading the character party's data.
        for (int i = 0; i < (this.Heroes).Count; i++)
        {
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
            SetPendingEncounter(new DungeonSequence(reader));
        }
        //Loading region and treasure data
        this.Region = reader.ReadEnum<DialogSlot>();
        var treasureCount = reader.ReadInt();
        for (int l = 0; l < treasureCount; l++)
        {
            Treasures.Add(reader.ReadEnum<TreasureData.eTreasureTypes>());
        }
        //Loading NPC Data
        var rewardCount = reader.ReadInt();
        for (int m = 0; m < rewardCount; m++)
        {
            Rewards.Add(new NpcQuestState(reader));
        }
        //Loading companions
        if (reader.ReadBool())
        {
            Companions = new List<NpcQuestState>();
            int m = reader.ReadInt();
            for (int n = 0; n < m; n++)
            {
                Companions.Add(GameState.GetNpcQuestState(reader.ReadEnum<NpcDatabase.Npc>()));
            }
        }
        //Loading the leader
        if (reader.ReadBool())
        {
            Leader = GameState.GetNpcQuestState(reader.ReadEnum<NpcDatabase.Npc>());
        }
        //Loading quests
        var questCount = reader.ReadInt();
        for (int o = 0; o < questCount; o++)
        {
            Quests.Add(new NpcQuestRecord(reader));
        }
        //Loading trinkets
        if (reader.ReadBool())
        {
            int p = reader.ReadInt();
            Trinkets = new List<ItemBase>();
            for (int o = 0; o < p; o++)
            {
                Trinkets.Add(ItemBase.Load(reader));
            }
        }
        //Loading relics
        if (reader.ReadBool())
        {
            int q = reader.ReadInt();
            Relics = new List<ItemBase>();
            for (int r = 0; r < q; r++)
            {
                Relics.Add(ItemBase.Load(reader));
            }
        }
        //Loading terrain data
        this.Terrain = reader.ReadEnum<Overland.eTerrainTypes>();
        //Load progress variables
        reader.ReadInt(ref this.totalExperience);
        reader.ReadInt(ref this.Turns);
        reader.ReadInt(ref this.Rounds);
        reader.ReadInt(ref this.Steps);
        reader.ReadInt(ref this.Recruits);
        reader.ReadInt(ref this.Retreats);
        reader.ReadInt(ref this.Deaths);
        reader.ReadInt(ref this.Victories);
        reader.ReadInt(ref this.Escapes);
        reader.ReadInt(ref this.Restores);
        this.Scores = reader.ReadIntList();
    }

    public void SaveCounters( EncryptedWriter writer)
    {
        //Saving the character party's data.
        for (int i = 0; i < (this.Heroes).Count; i++)
        {
            this.Heroes[i].SerializeSkills(writer);
        }
        writer.WriteList(TurnLog);
        this.HeldItems.Serialize(writer);
        this.UsedItems.Serialize(writer);
        this.StatusesOnAllies.Serialize(writer);
        this.StatusesOnEnemies.Serialize(writer);
    }

    public void LoadCounters( EncryptedReader reader)
    {
        //Loading the character party's data.
        for (int i = 0; i < this.Heroes.Count; i++)
        {
            this.Heroes[i].DeserializeSkills(reader);
        }
        this.TurnLog = reader.ReadIntList();
        this.HeldItems = new StatCounter(reader);
        this.UsedItems = new StatCounter(reader);
        this.StatusesOnAllies = new StatCounter(reader);
        this.StatusesOnEnemies = new StatCounter(reader);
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
        return ((int)gold);
    }

    public int GetTotalExperience()
    {
        return ((int)this.totalExperience);
    }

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
    public int GetTotalVictories()
    {
        int a = 0;
        foreach (HeroProfile item in this.Heroes)
        {
            a += (int)item.DeathCount;
        }
        return a;
    }
    public int SumScores()
    {
        int a = 0;
        foreach (int item in this.Scores)
        {
            a += item;
        }
        return a;
    }

    public void AddHeroBonus( ObscuredInt bonus)
    {
        GameUtils.ClampToZero(ref bonus);
        for (int i = 0; i < (this.Heroes).Count; i++)
        {
            if (this.Heroes[i].Health > 0)
            {
                HeroProfile f = this.Heroes[i];
                f.Experience = (ObscuredInt)((int)f.Experience + (int)bonus);
            }
        }
    }

    public void AddGold( ObscuredInt amount, bool skipTotal = false)
    {
        amount = (ObscuredInt)GameUtils.ClampToZero((int)amount);
        this.gold = (ObscuredInt)((int)this.gold + (int)amount);
        if (!skipTotal)
        {
            this.totalExperience += (int)amount;
        }
    }
    public void SpendGold( int amount)
    {
        amount = GameUtils.ClampToZero(amount);
        this.gold = (ObscuredInt)((int)this.gold - amount);
        GameUtils.ClampToZero(ref gold);
    }

    public void AddPotions( ItemPotion.PotionSize potionSize, int count)
    {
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
        Items.Add(new PotionItem(potionSize) { Count = count });
    }

    public void RecordBattleResult( List<EffectBatch> batches, int turns)
    {
        // Nothing to record without results.
        if (ComponentExtensions.IsEmpty<EffectBatch>(batches))
        {
            return;
        }
        bool hasInstigator = false;
        List<CharacterEnemy> resistedEnemies = new List<CharacterEnemy>();
        bool failed = false;
        foreach (var each in batches)
        {
            HeroProfile instigatorData = null;
            Character character = null;
            if (each.Context != null)
            {
                character = each.Context.GetLastTarget();
                hasInstigator = true;
            }
            // Handling instigator state data
            if (character != null && character.IsFriendly())
            {
                instigatorData = ((CharacterHero)each.Context.GetLastTarget()).GetData();
                if (each.Context.GetSourceItem().IsSkill())
                {
                    this.UsedItems.Add((int)each.Context.GetSourceItem().GetItemActiveClass());
                    instigatorData.SkillsUsed++;
                }
                else
                {
                    this.HeldItems.Add((int)each.Context.GetSourceItem().GetItemActiveClass());
                }
            }
            // Handling targets state data
            foreach (EffectRecord eachTarget in each.Results)
            {
                if (eachTarget.Target.IsFriendly())
                {
                    HeroProfile targetData = ((CharacterHero)eachTarget.Target).GetData();
                    // Tracking the statuses.
                    foreach (eStatusEffects eachStatusEffect in eachTarget.AddedEffects)
                    {
                        // If the instigator is a hero.
                        if (character != null && character.IsFriendly())
                        {
                            this.StatusesOnAllies.Add((int)eachStatusEffect);
                        }
                        // If the instigator is an enemy.
                        else if (character != null && character.IsHostile())
                        {
                            this.StatusesOnEnemies.Add((int)eachStatusEffect);
                        }
                    }
                    // Track positive amounts received.
                    if ((int)eachTarget.Amount > 0)
                    {
                        targetData.DamageReceived += (int)eachTarget.Amount;
                    }
                    if (eachTarget.IsResisted || (int)targetData.Health <= 0)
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
                            targetData.KilledBy = MonsterDatabase.MonsterId.None;
                        }
                        targetData.StatusEffect = eachTarget.StatusEffect;
                    }
                    // Track whether the target made the action fail.
                    if (eachTarget.Outcome == EffectRecord.eOutcomeModes.FailByTarget)
                    {
                        failed = true;
                    }
                }
                else
                {
                    if (character != null && character.IsFriendly())
                    {
                        // Tracking the statuses.
                        foreach (eStatusEffects eachStatusEffect in eachTarget.AddedEffects)
                        {
                            this.StatusesOnAllies.Add((int)eachStatusEffect);
                        }
                    }
                    // Tracking resisted enemies.
                    if (eachTarget.IsResisted)
                    {
                        resistedEnemies.Add((CharacterEnemy)eachTarget.Target);
                        if (instigatorData != null)
                        {
                            instigatorData.KillCount++;
                        }
                    }
                }
                // Track how much damage or healing was done.
                if (instigatorData != null)
                {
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
            int lastIndex = this.TurnLog.Count - 1;
            this.TurnLog[lastIndex]++;
        }
        BattleLog.Begin();
        BattleLog.AddDefeatedEnemies(resistedEnemies);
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
        COUNT
    }
    public enum Difficulty
    {
        Easy,
        Normal,
        Hard,
    }
}
