/*
 * BattleLogic is the battle scene (SceneBattle): the party fights the room's
 * wave of enemies. On the party's turn the player picks an item or skill of a
 * hero that has not acted yet (a stunned hero only breaks the stun) and, where
 * its range leaves a choice, a target; then one enemy acts (EnemyTargetTracker).
 * Each side's statuses tick when its turn begins; every action goes to the log.
 */

using System.Collections.Generic;
using UnityEngine;
using ComponentExtensions = Extensions.ComponentExtensions;

public class BattleLogic : ScreenBase
{
    private enum BattleState
    {
        PartyTurn,
        ChoosingTarget,
        Looting,
        Falling,
        Finished
    }

    public LogScreen v_LogScreen = null;
    public LootScreen v_Lootscreen = null;
    public HeroDisplay[] v_HeroDisplays = null;
    public Transform[] v_HeroPositions = null;
    public Transform[] v_EnemyPositions = null;
    public Transform[] v_ItemSlots = null;       // per hero 4 slots: the two items, then the two skills (CharacterHero.GetItemAt)

    private BattleState mState;
    private List<CharacterEnemy> mEnemies = new List<CharacterEnemy>();
    private EnemyTargetTracker mTracker = new EnemyTargetTracker();
    private CharacterHero mActingHero = null;
    private ItemActive mChosenItem = null;
    private List<Character> mCandidates = null;
    private Dictionary<ItemActive, int> mCooldowns = new Dictionary<ItemActive, int>();   // per skill: its hero's turns until it can be used again
    private Timer mTimer_Fall = new Timer(Timer.eTimerModes.Once, 1f, false);

    // the monsters of this fight: outside a dungeon an overland event's group, else the dungeon room's wave
    private BossSet Wave { get { return GameState.GetDungeon() == null ? Overland.EventBattle : GameState.GetDungeon().GetDialogEntry(GameState.CurrentRun.CurrentRoom); } }

    protected override void SetupScreen()
    {
        InitializeHeroes();

        for (int i = 0; i < heroes.Length; ++i)
        {
            ComponentExtensions.SetParent(heroes[i], v_HeroPositions[i]);
            ComponentExtensions.SetLocalPosition(heroes[i], 0f, 0f);
            for (int slot = 0; slot < 4; ++slot)
            {
                ComponentExtensions.SetParent(heroes[i].GetItemAt(slot), v_ItemSlots[i * 4 + slot]);
                ComponentExtensions.SetLocalPosition(heroes[i].GetItemAt(slot), 0f, 0f);
            }
            v_HeroDisplays[i].SetHero(heroes[i], string.Empty);
            foreach (ItemActiveSkill skill in heroes[i].ActiveSkills)
            {
                mCooldowns[skill] = 0;
            }
        }
        audioControl.PlayDungeonMusic();

        v_Lootscreen.Initialize(heroes);

        if (checkpoint != null)
        {
            ReadCheckpoint(checkpoint);
            mState = BattleState.PartyTurn;
            ShowParty(true);
        }
        else
        {
            foreach (MonsterDatabase.MonsterId id in Wave.Monsters)
            {
                if (id != MonsterDatabase.MonsterId.None)
                {
                    SpawnEnemy().SetUpEnemy(id);
                }
            }
            v_LogScreen.ResetLog(false, true);
            GameState.CurrentRun.TurnLog.Add(0);
            BeginPartyTurn();
        }
    }

    protected override void RunScreen()
    {
        if (mState == BattleState.Looting && v_Lootscreen.IsClosing())
        {
            mState = BattleState.Finished;
            if (GameState.GetDungeon() == null)
            {
                // the party goes on with its journey
                FadeToScene(eScenes.eSceneOverland, false, Fading.eFadingColors.Black, 0f);
                return;
            }
            GameState.AdvanceRoom();
        }
        if (mState == BattleState.Falling && mTimer_Fall.IsFinished())
        {
            mState = BattleState.Finished;
            GameState.EndRun(SaveData.Difficulty.Easy);
        }
    }

    // the checkpoint holds the battle while the party is to act
    public override void WriteCheckpoint(EncryptedWriter writer)
    {
        if (mState != BattleState.PartyTurn && mState != BattleState.ChoosingTarget)
        {
            return;
        }

        for (int i = 0; i < heroes.Length; ++i)
        {
            heroes[i].Save(writer);
        }
        writer.Write(mEnemies.Count);
        for (int i = 0; i < mEnemies.Count; ++i)
        {
            mEnemies[i].Serialize(writer);
        }
        mTracker.WriteTarget(writer, mEnemies);
        v_LogScreen.SaveTurnCount(writer);
        foreach (CharacterHero hero in heroes)
        {
            foreach (ItemActiveSkill skill in hero.ActiveSkills)
            {
                writer.Write(mCooldowns[skill]);
            }
        }
    }

    public override void ReadCheckpoint(EncryptedReader reader)
    {
        for (int i = 0; i < heroes.Length; ++i)
        {
            heroes[i].Load(reader);
        }
        for (int count = reader.ReadInt(), i = 0; i < count; ++i)
        {
            SpawnEnemy().SetUpEnemy(reader);
        }
        mTracker.ReadTarget(reader, mEnemies);
        v_LogScreen.LoadState(reader);
        foreach (CharacterHero hero in heroes)
        {
            foreach (ItemActiveSkill skill in hero.ActiveSkills)
            {
                mCooldowns[skill] = reader.ReadInt();
            }
        }
    }

    private CharacterEnemy SpawnEnemy()
    {
        CharacterEnemy enemy = PrefabManager.Spawn(v_PrefabManager.v_Prefab_Enemy).GetComponent<CharacterEnemy>();
        ComponentExtensions.SetParent(enemy, v_EnemyPositions[mEnemies.Count]);
        ComponentExtensions.SetLocalPosition(enemy, 0f, 0f);
        enemy.transform.FindChild("Selector").GetComponent<tk2dButton>().ButtonDownEvent += EventSelectEnemy;
        mEnemies.Add(enemy);
        return enemy;
    }

    private void BeginPartyTurn()
    {
        TickStatuses(new List<Character>(GetLivingHeroes()));
        bool allActed = true;
        foreach (CharacterHero hero in GetLivingHeroes())
        {
            allActed &= hero.IsDefeated;
        }
        for (int i = 0; i < heroes.Length; ++i)
        {
            heroes[i].IsDefeated &= !allActed;
        }

        if (!IsBattleOver())
        {
            mState = BattleState.PartyTurn;
            ShowParty(true);
            SaveManager.SaveCheckpoints();
        }
    }

    private void ShowParty(bool partyTurn)
    {
        for (int i = 0; i < heroes.Length; ++i)
        {
            heroes[i].SetItemsVisible(partyTurn && heroes[i].CanSelect());
            v_HeroDisplays[i].SetHero(heroes[i], partyTurn && heroes[i].CanSelect() ? GetLocalizedText(EnumKey.MessageSelectHand) : string.Empty);
        }
        ShowSelectors(new List<Character>());
        RefreshHeroMaterials();
    }

    // the target choice: the candidates' selectors take a click, the others are hidden
    private void ShowSelectors(List<Character> candidates)
    {
        for (int i = 0; i < heroes.Length; ++i)
        {
            heroes[i].SetSelectorVisible(candidates.Contains(heroes[i]));
        }
        foreach (CharacterEnemy enemy in mEnemies)
        {
            ComponentExtensions.SetEnabled(enemy.transform.FindChild("Selector").GetComponent<tk2dButton>(), candidates.Contains(enemy), false);
        }
    }

    // a prompt or a refusal, shown on the display of the hero it concerns
    private void ShowMessage(CharacterHero hero, EnumKey key)
    {
        v_HeroDisplays[System.Array.IndexOf(heroes, hero)].SetHero(hero, GetLocalizedText(key));
    }

    // an item or skill of a hero that may act: its range gives the targets, or those the player picks from
    protected override void EventSelectItem(Item pItem)
    {
        CharacterHero owner = null;
        for (int i = 0; i < heroes.Length; ++i)
        {
            if (pItem is ItemActive && heroes[i].GetItemSlot((ItemActive)pItem) >= 0)
            {
                owner = heroes[i];
            }
        }
        if (mState != BattleState.PartyTurn || owner == null || !owner.CanSelect())
        {
            return;
        }

        if (owner.HasStatusEffect(eStatusEffects.Stunned))
        {
            v_LogScreen.AddCharacterEntry(owner);
            HeroActs(owner, owner.BreakStunItem, new List<Character> { owner }, false);
            return;
        }
        if (mCooldowns.ContainsKey((ItemActive)pItem) && mCooldowns[(ItemActive)pItem] > 0)
        {
            ShowMessage(owner, EnumKey.MessageSelectedCoolingDown);
            return;
        }

        // a Shapeshifter's placeholder turns into the rolled skill now, so that the rolled skill's range gives the targets
        ((ItemActive)pItem).OnActivated();
        bool choose = true;
        List<Character> targets = TargetsInRange(((ItemActive)pItem).GetRange(), owner, ref choose);
        if (targets.Count == 0)
        {
            return;
        }
        if (!choose || targets.Count == 1)
        {
            HeroActs(owner, (ItemActive)pItem, targets, true);
            return;
        }

        mState = BattleState.ChoosingTarget;
        mActingHero = owner;
        mChosenItem = (ItemActive)pItem;
        mCandidates = targets;
        ShowSelectors(targets);
        ShowMessage(owner, EnumKey.MessageSelectTarget);
    }

    protected override void EventSelectHero(CharacterHero aHero)
    {
        ChooseTarget(aHero);
    }

    private void EventSelectEnemy(tk2dButton button)
    {
        ChooseTarget(button.transform.parent.GetComponent<CharacterEnemy>());
    }

    private void ChooseTarget(Character target)
    {
        if (mState == BattleState.ChoosingTarget && mCandidates.Contains(target))
        {
            HeroActs(mActingHero, mChosenItem, new List<Character> { target }, true);
        }
    }

    // the ranges as the enemies read them (EnemyTargetTracker), seen from the party: the first of the
    // other side, the first two, one of the first two or three, one of the second and third, all of them;
    // the hero itself, one of the party or the whole party
    private List<Character> TargetsInRange(ActivationInfo range, CharacterHero hero, ref bool choose)
    {
        List<Character> side = new List<Character>();
        if (GameState.IsOffensiveRange(range))
        {
            side.AddRange(mEnemies);
        }
        else
        {
            side.AddRange(GetLivingHeroes());
        }

        int first = 0;
        int last = side.Count;
        switch (range)
        {
            case ActivationInfo.One: last = 1; break;
            case ActivationInfo.OneAndTwo: last = 2; choose = false; break;
            case ActivationInfo.OneToTwo: last = 2; break;
            case ActivationInfo.OneToThree: last = 3; break;
            case ActivationInfo.TwoToThree: first = 1; last = 3; break;
            case ActivationInfo.All:
            case ActivationInfo.Beam: choose = false; break;
            case ActivationInfo.Self: return new List<Character> { hero };
        }
        last = GameUtils.ClampInt(last, 0, side.Count);
        first = GameUtils.ClampInt(first, 0, last);
        return side.GetRange(first, last - first);
    }

    private void HeroActs(CharacterHero hero, ItemActive item, List<Character> targets, bool logged)
    {
        foreach (ItemActiveSkill skill in hero.ActiveSkills)
        {
            mCooldowns[skill] = Mathf.Max(0, mCooldowns[skill] - 1);
        }
        EffectBatch batch = item.GetEffect().Execute(hero, targets);
        if (item.IsSkill())
        {
            mCooldowns[item] = ((ItemActiveSkill)item).GetCooldown();
        }
        if (logged)
        {
            v_LogScreen.AddActionEntry(batch);
        }
        Record(batch);
        hero.IsDefeated = true;

        if (!IsBattleOver())
        {
            EnemiesAct();
            if (!IsBattleOver())
            {
                BeginPartyTurn();
            }
        }
    }

    private void EnemiesAct()
    {
        TickStatuses(new List<Character>(mEnemies));
        RemoveDeadEnemies();
        if (mEnemies.Count == 0)
        {
            return;
        }

        CharacterEnemy foe = null;
        CombatAction action = null;
        List<Character> targets = null;
        mTracker.ChooseTargets(GetLivingHeroes(), mEnemies, ref foe, ref action, ref targets);
        if (action == null)
        {
            v_LogScreen.AddCharacterEntry(foe);
        }
        else
        {
            EffectBatch batch = action.Execute(foe, targets);
            v_LogScreen.AddActionEntry(batch);
            Record(batch);
        }
    }

    // each tick is recorded as it comes, so that only the tick that kills a hero counts its death
    private void TickStatuses(List<Character> characters)
    {
        foreach (Character character in characters)
        {
            foreach (StatusEffect status in character.StatusEffects.ToArray())
            {
                if (!character.IsAlive())
                {
                    break;      // killed by an earlier tick
                }
                EffectBatch tick = new EffectBatch(null);
                EffectRecord record = status.Tick();
                if (record != null)
                {
                    tick.Results.Add(record);
                }
                Record(tick);
            }
        }
    }

    private void Record(EffectBatch batch)
    {
        if (batch.Results.Count == 0)
        {
            return;
        }
        int turn = ComponentExtensions.Last(GameState.CurrentRun.TurnLog) + 1;
        GameState.CurrentRun.RecordBattleResult(new List<EffectBatch> { batch }, turn);
    }

    private void RemoveDeadEnemies()
    {
        foreach (CharacterEnemy enemy in mEnemies.ToArray())
        {
            if (!enemy.IsAlive())
            {
                ComponentExtensions.Hide(enemy);
                mEnemies.Remove(enemy);
            }
        }
    }

    // victory: the loot screen, then the next room; defeat: the run is over
    private bool IsBattleOver()
    {
        RemoveDeadEnemies();
        if (mEnemies.Count > 0 && GetLivingHeroes().Count > 0)
        {
            return false;
        }

        mState = BattleState.Finished;
        ShowParty(false);
        if (mEnemies.Count == 0)
        {
            mState = BattleState.Looting;
            v_Lootscreen.RollLoot(LootScreen.LootSource.Dungeon, Wave, 0);
            v_Lootscreen.Show(true);
        }
        else
        {
            mState = BattleState.Falling;
            mTimer_Fall.Start();
        }
        return true;
    }
}
