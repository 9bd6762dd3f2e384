/*
 * Runs a treasure room as a per-frame state machine: the party walks in, and the player sends one
 * living hero at the obstacle, has the whole party destroy it, or leaves. After that the room
 * awards loot and calls GameState.AdvanceRoom. SetupScreen either draws a new treasure and
 * difficulty or restores them from a checkpoint. RunScreen then moves mState forward each frame,
 * waiting on timers, hero movement, animations and effect spawners. A single-hero attempt rolls
 * its result and saves a checkpoint before the attack plays, so a resumed room replays that result
 * instead of rolling again. WriteCheckpoint and ResumeFromCheckpoint must keep the same field
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using ComponentExtensions = Extensions.ComponentExtensions;

/// <summary>
/// Hero slots come from the inherited heroes array. RefreshGUI and BlinkHeroes loop over exactly
/// three slots, which matches the three entries in each per-slot array and in the attack positions
/// 227, 211 and 196.
/// </summary>
public class RoomTreasure : ScreenBase
{
    // ========================================================================
    #region PROPERTIES

    // ------------------------------------------------------------------------
    // Enums
    // ------------------------------------------------------------------------

    private enum TreasureChoice
    {
        /// <summary>
        /// With SingleHero, the one chosen hero's prerolled mSuccessStateWon decides the attack.
        /// With DestroyChoice, every living hero attacks, all take damage, and the obstacle is then
        /// blown up unless the whole party has died.
        /// </summary>
        SingleHero,
        DestroyChoice
    }

    /// <summary>
    /// RunScreen has a case for each state except Finished, so a Finished room does nothing more.
    /// Only ResumeFromCheckpoint sets Inactive; it holds the room until the fade timer ends and
    /// then dispatches on mLoadedState. These enums are written into checkpoints and read back with
    /// ReadEnum, so reordering them may change how existing checkpoints load.
    /// </summary>
    private enum TreasureRoomState
    {
        Entering,
        Retry,
        AwaitingChoice,
        ResolvingAttack,
        ShowingDamage,
        HeroDying,
        HeroesRetreating,
        Succeeding,
        Looting,
        ShowingLoot,
        Leaving,
        Finished,
        Inactive
    }

    /// <summary>
    /// CalculateSuccessProbability adds mRootProbabilityDifficultyOffset on Easy, subtracts it on
    /// Hard, and leaves Normal alone. The enum order also maps to the weight array in
    /// InitializeTreasureOutcome.
    /// </summary>
    private enum eDifficulties
    {
        Easy,
        Normal,
        Hard
    }

    /// <summary>
    /// LootTreasureRoom picks which run counter to increment from this value. Destroyed also takes
    /// mItemsLostWhenDestroyed off the loot count.
    /// </summary>
    private enum eTreasureRoomOutcomes
    {
        Succeeded,
        Destroyed,
        Ignored
    }

    // ------------------------------------------------------------------------
    // Members
    // ------------------------------------------------------------------------

    private static readonly float[] ATTACK_POSITIONS_X = new float[] { 227f, 211f, 196f };
    public static readonly ObscuredFloat TreasureExpFactor = 1.1f;
    public static readonly ObscuredFloat EventExpFactor = 0.3f;
    public static readonly ObscuredFloat GoldVariance = 0.1f;

    #region PUBLIC

    public DungeonDecoration v_DungeonDecoration = null;
    public LootScreen v_Lootscreen = null;
    public DeathAnimation v_DeathAnimation = null;
    /// <summary>
    /// Per-slot x positions: off-screen before the intro, the standing spot, and off-screen after
    /// leaving. Entering and Leaving interpolate between them, and SendHeroesBack returns heroes to
    /// v_HeroX by SlotIndex.
    /// </summary>
    public float[] v_HeroXBeforeIntro = null;
    public float[] v_HeroX = null;
    public float[] v_HeroXAfterLeaving = null;
    public tk2dTextMesh v_Textmesh_Obstacle = null;
    public tk2dTextMesh v_Textmesh_Difficulty = null;
    public tk2dTextMesh v_Textmesh_Message = null;
    public GameObject v_Container_Decision = null;
    public tk2dSprite v_TreasureChest = null;
    public Animation2D v_Obstacle = null;
    /// <summary>
    /// These three arrays are indexed by hero slot, 0 to 2. In the Retry state, each button is
    /// shown only if its hero is alive.
    /// </summary>
    public HeroDisplay[] v_HeroDisplays = null;
    public tk2dTextMesh[] v_HeroAttributes = null;
    public tk2dButton[] v_HeroButtons = null;

    #endregion

    #region PRIVATE

    /// <summary>
    /// RunScreen dispatches on this state, and RefreshGUI uses it to choose which panels are
    /// visible.
    /// </summary>
    private TreasureRoomState mState;
    /// <summary>
    /// Toggle timer with two uses: it alternates walking and idle frames while heroes walk, and it
    /// blinks the heroes while the player decides. It is restarted with different intervals for
    /// each use.
    /// </summary>
    private Timer mTimer_Blink = null;
    /// <summary>
    /// One timer serves the walk-in, the wait for the resume fade, the explosion predelay and the
    /// walk-out. Each use belongs to a different state, so no two overlap.
    /// </summary>
    private Timer mTimer_Intro = null;
    private TreasureEntry mTreasureInfo = null;
    private eHeroAttributes mAttribute = eHeroAttributes.STR;
    private EffectSpawner mSpawner_Nova = null;
    private EffectSpawner mSpawner_Explosion = null;
    private PixelEffect mEffect_Damage = null;
    private EffectSpawner mSpawner_Attack = null;
    private EffectSet mEffect_Nova = null;
    private EffectSet mEffect_Explosion = null;
    private EffectSet[] mEffects_Attack = null;
    /// <summary>
    /// Holds the state read from a checkpoint while mState is Inactive. WriteCheckpoint saves this
    /// value if a save happens before the dispatch, so the room resumes in the same place.
    /// </summary>
    private TreasureRoomState mLoadedState;
    /// <summary>
    /// Incremented at roll time for each failed single-hero attempt. It lowers the loot count and
    /// is added to the run's TreasuresFailed whatever the final outcome.
    /// </summary>
    private int mFailedAttempts = 0;
    private eTreasureRoomOutcomes mOutCome = eTreasureRoomOutcomes.Succeeded;
    private eDifficulties mDifficulty = eDifficulties.Easy;
    /// <summary>
    /// The heroes currently acting: one for SingleHero, every living hero for DestroyChoice.
    /// ResolveDamage removes dead heroes from it, and it is cleared once a retreat finishes.
    /// </summary>
    private List<CharacterHero> mActiveHeroes = null;
    private TreasureChoice mChoice = TreasureChoice.SingleHero;
    /// <summary>
    /// Rolled in StartHeroAttempt before the attack starts and stored in the checkpoint, so
    /// reloading mid-attack cannot change the result.
    /// </summary>
    private bool mSuccessStateWon = false;
    private readonly float mWalkInDuration = 4.2f;
    private readonly float mWalkOutDuration = 4.2f;
    private readonly float mHeroMoveDuration = 1f;
    private readonly float mPredelayExplosion = 2f;

    #endregion

    #region CONSTANTS

    /// <summary>
    /// Sets the blink interval in the Retry state. Doubled to 1 second, it also sets the attack
    /// spawner's second Initialize argument.
    /// </summary>
    private readonly float mTimeNoHeroSelected = 0.5f;
    /// <summary>
    /// Used both as the number of attack-animation repeats per hero and as the attack spawner's
    /// count argument.
    /// </summary>
    private readonly int mAttackRepeats = 2;
    /// <summary>
    /// Base damage before variation and BonusRate scaling: 50 to the single hero on a failed
    /// attempt, and 25 to each hero when destroying.
    /// </summary>
    private readonly ObscuredFloat mDamageFailed = 50f;
    private readonly ObscuredFloat mDamageDestroy = 25f;
    private readonly ObscuredFloat mDamageVariation = 0.05f;
    /// <summary>
    /// Loot starts at 8 items, loses 2 per failed attempt, and loses 4 more when destroyed, with
    /// the Looting state clamping the result to zero.
    /// </summary>
    private readonly ObscuredInt mLootItems = 8;
    private readonly ObscuredInt mItemsLostPerFailure = 2;
    private readonly ObscuredInt mItemsLostWhenDestroyed = 4;
    /// <summary>
    /// The success chance runs linearly from 0.2 at the base-cost tier to 0.8 at the hero's
    /// upgrade-cost tier. Difficulty then shifts it by 0.15 either way before it is clamped.
    /// </summary>
    private readonly ObscuredFloat mProbabilityAtLowAttribute = 0.2f;
    private readonly ObscuredFloat mProbabilityAtHighAttribute = 0.8f;
    private readonly ObscuredFloat mRootProbabilityDifficultyOffset = 0.15f;

    #endregion
    #endregion
    // ========================================================================
    #region FUNCTIONS
    #region PUBLIC

    public override void WriteCheckpoint(EncryptedWriter p_writer)
    {
        // If the first hero slot is not set (Unity's object truth test), nothing is written at
        // all.
        if (!heroes[0])
        {
            return;
        }
        // a resumed room, still waiting to go on, keeps the state it resumes
        TreasureRoomState state = (mState == TreasureRoomState.Inactive) ? mLoadedState : mState;

        // Heroes are written first, in slot order. ResumeFromCheckpoint loads them back in that
        // same order before reading anything else.
        for (int iii = 0; iii < heroes.Length; ++iii)
        {
            heroes[iii].Save(p_writer);
        }
        // ----------------------------------------------------------------
        p_writer.Write(mTreasureInfo.mCategory);
        // After the category, the id, difficulty, outcome, failed attempts and state follow in the
        // exact order ResumeFromCheckpoint reads them. The extra string read there applies only
        // when SaveVersion is below 11.
        p_writer.Write(mTreasureInfo.mTreasureId);
        p_writer.Write(mDifficulty);
        p_writer.Write(mOutCome);
        p_writer.Write(mFailedAttempts);
        p_writer.Write(state);

        // Only AwaitingChoice carries extra data. SingleHero stores the hero's slot index and its
        // prerolled result; DestroyChoice needs nothing more because StartDestroy rebuilds its
        // hero list from the living heroes.
        if (state == TreasureRoomState.AwaitingChoice)
        {
            p_writer.Write(mChoice);
            if (mChoice == TreasureChoice.SingleHero)
            {
                p_writer.Write(ComponentExtensions.First(mActiveHeroes).SlotIndex);
                p_writer.Write(mSuccessStateWon);
            }
        }
    }

    /// <summary>
    /// Starts or restarts the walk-in. SetupScreen calls it for a new room, and the Inactive state
    /// calls it when the loaded state was Entering. mTimer_Intro and mTimer_Blink must already
    /// exist.
    /// </summary>
    public void BeginApproach()
    {
        ComponentExtensions.Hide(v_Container_Decision);

        // ------------------------------------------------------------
        // Give the heroes time to walk in.
        // ------------------------------------------------------------

        if (Application.isEditor)
        {
            // In the editor, the walk-in is halved to 2.1 seconds instead of 4.2.
            mTimer_Intro.StartNew(mWalkInDuration * 0.5f, 0f);
        }
        else
        {
            mTimer_Intro.StartNew(mWalkInDuration, 0f);
        }

        // ------------------------------------------------------------
        // Position the heroes outside the play area.
        // ------------------------------------------------------------

        for (int iii = 0; iii < heroes.Length; ++iii)
        {
            // The Entering state interpolates from these positions toward v_HeroX, so they must be
            // set before the state switches.
            ComponentExtensions.SetLocalX(heroes[iii], v_HeroXBeforeIntro[iii]);
        }

        mState = TreasureRoomState.Entering;
        mTimer_Blink.Randomize();
        // In the Entering state, RefreshGUI hides the decision container, hero displays and all
        // three text meshes.
        RefreshGUI();
        v_Textmesh_Message.SetText(string.Empty);
    }

    #endregion

    #region PROTECTED

    /// <summary>
    /// Prepares heroes first, so a checkpoint load can then overwrite hero data and x positions.
    /// Either branch sets mTreasureInfo before the category switch reads it. Timers are created
    /// only after that, so BeginApproach and RefreshGUI run last.
    /// </summary>
    protected override void SetupScreen()
    {
        mActiveHeroes = new List<CharacterHero>();
        InitializeHeroes();

        for (int iii = 0; iii < heroes.Length; ++iii)
        {
            CharacterHero characterHero = heroes[iii];
            characterHero.RecalculateStats();
            // Every hero starts at its pre-intro x with y 170 and z 50. Dead heroes stay in their
            // slot but are hidden.
            ComponentExtensions.SetLocalPosition(characterHero, v_HeroXBeforeIntro[iii], 170f, 50f);
            if (!characterHero.IsAlive())
            {
                ComponentExtensions.Hide(characterHero);
            }
            v_HeroDisplays[iii].SetHero(characterHero, string.Empty);
            characterHero.AddAnimationBehavior();
            characterHero.AddMoveBehavior();
            characterHero.HitAnimation.Initialize(characterHero);
        }

        // A non-null inherited checkpoint means the room is being resumed rather than entered
        // fresh.
        bool engaged = !(checkpoint == null);
        if (engaged) ResumeFromCheckpoint(checkpoint);
        else InitializeTreasureOutcome();

        string text_setting_outcome = string.Empty;
        // Maps the treasure category to the attribute shown in RefreshGUI and to the category word
        // in the difficulty line. CalculateSuccessProbability switches on the category separately.
        switch (mTreasureInfo.mCategory)
        {
            case TreasureData.eTreasureTypes.STR:
                mAttribute = eHeroAttributes.STR;
                text_setting_outcome = GetLocalizedText(EnumKey.TreasureRoom_Difficulty_STR);
                break;
            case TreasureData.eTreasureTypes.DEX:
                mAttribute = eHeroAttributes.DEX;
                text_setting_outcome = GetLocalizedText(EnumKey.TreasureRoom_Difficulty_DEX);
                break;
            case TreasureData.eTreasureTypes.INT:
                mAttribute = eHeroAttributes.INT;
                text_setting_outcome = GetLocalizedText(EnumKey.TreasureRoom_Difficulty_INT);
                break;
            case TreasureData.eTreasureTypes.FAI:
                mAttribute = eHeroAttributes.FAI;
                text_setting_outcome = GetLocalizedText(EnumKey.TreasureRoom_Difficulty_FAI);
                break;
        }

        // The difficulty line reads intro, difficulty word, category word, then "!", each
        // separated by a space.
        string text = GetLocalizedText(EnumKey.TreasureRoom_Difficulty_Intro) + " ";
        switch (mDifficulty)
        {
            case eDifficulties.Easy:
                text += GetLocalizedText(EnumKey.TreasureRoom_Difficulty_Easy);
                break;
            case eDifficulties.Normal:
                text += GetLocalizedText(EnumKey.TreasureRoom_Difficulty_Medium);
                break;
            case eDifficulties.Hard:
                text += GetLocalizedText(EnumKey.TreasureRoom_Difficulty_Hard);
                break;
        }

        text = text + " " + text_setting_outcome + "!";
        v_Textmesh_Difficulty.SetText(text);

        v_TreasureChest.SetRandomFrame("Treasure_Chest_");

        // Builds the obstacle sprite name from the enum name and id; for example, STR with id 3
        // gives "Treasure_Obstacle_STR_3_1".
        v_Obstacle.Initialize(true, "Treasure_Obstacle_" + mTreasureInfo.mCategory.ToString() + "_" + mTreasureInfo.mTreasureId.ToString() + "_1", true);
        v_Obstacle.PickRandomFrame();

        v_DungeonDecoration.InitDungeonDecorations();
        v_Lootscreen.Initialize(heroes);

        // Created here, after ResumeFromCheckpoint and before BeginApproach, which starts
        // mTimer_Intro.
        mTimer_Intro = new Timer(Timer.eTimerModes.Once, 1f, false);
        mTimer_Blink = new Timer(Timer.eTimerModes.Toggle, LootScreen.FlashInterval, false);

        v_DeathAnimation.Initialize();

        InitializeProjectileAttacks();
        audioControl.MuteMusic();
        RefreshGUI();

        if (engaged)
        {
            // A resumed room waits DefaultFadeTime in the Inactive state. RefreshGUI leaves the
            // obstacle text alone while Inactive, so the resume message stays visible.
            mTimer_Intro.StartNew(DefaultFadeTime, 0f);
            v_Textmesh_Obstacle.SetText(GetLocalizedText(EnumKey.MessageBattleResume));
        }
        else
        {
            v_Textmesh_Message.SetText(string.Empty);
            BeginApproach();
            // Records are saved after InitializeTreasureOutcome has already taken this room's
            // treasure off the run's queue.
            SaveManager.SaveRecords();
        }
    }

    protected override void RunScreen()
    {
        // Nothing advances while GameUtils.pPause is set.
        if (GameUtils.pPause)
            return;

        switch (mState)
        {
            #region Inactive
            case TreasureRoomState.Inactive:
                {
                    if (mTimer_Intro.IsFinished())
                    {
                        // Only Entering, Retry and AwaitingChoice are dispatched. These are the
                        // states this class sets just before each of its SaveCheckpoints calls.
                        switch (mLoadedState)
                        {
                            case TreasureRoomState.Entering:
                                BeginApproach();
                                break;
                            case TreasureRoomState.Retry:
                                ShowDecision();
                                break;
                            case TreasureRoomState.AwaitingChoice:
                                switch (mChoice)
                                {
                                    case TreasureChoice.SingleHero:
                                        // Passes p_resuming true, so the stored mSuccessStateWon
                                        // is reused and neither a new roll nor a save happens.
                                        StartHeroAttempt(ComponentExtensions.First(mActiveHeroes).SlotIndex, true);
                                        break;
                                    case TreasureChoice.DestroyChoice:
                                        StartDestroy();
                                        break;
                                }
                                break;
                        } // switch (mLoadedState)
                    }
                }
                break;
            #endregion

            #region Entering
            case TreasureRoomState.Entering:
                {
                    for (int iii = 0; iii < heroes.Length; ++iii)
                    {
                        // Linear walk: x = start + progress × (target − start). For example, start
                        // −40, target 100 and progress 0.5 give 30.
                        ComponentExtensions.SetLocalX(heroes[iii], v_HeroXBeforeIntro[iii] + mTimer_Intro.GetProgress() * (v_HeroX[iii] - v_HeroXBeforeIntro[iii]));
                        // Switching between idle and walking frames on the toggle timer produces
                        // the walking look.
                        if (mTimer_Blink.CalculateToggled() == true)
                        {
                            heroes[iii].SetIdleFrame(true);
                        }
                        else
                        {
                            heroes[iii].SetFrame(Character.eAnimationFrames.Walking, false);
                        }
                    }

                    if (mTimer_Intro.IsFinished() == true)
                    {
                        OnHeroesArrived();
                    }
                }
                break;
            #endregion

            #region Retry
            case TreasureRoomState.Retry:
                {
                    BlinkHeroes();
                }
                break;
            #endregion

            #region AwaitingChoice
            case TreasureRoomState.AwaitingChoice:
                {
                    // The attack starts only once every active hero has stopped moving.
                    bool arrived = true;
                    for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                    {
                        if (mActiveHeroes[iii].MoveBehavior.IsMoving())
                        {
                            arrived = false;
                            break;
                        }
                    }

                    if (arrived == true)
                    {
                        for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                        {
                            if (mChoice == TreasureChoice.DestroyChoice)
                            {
                                // When destroying, the first active hero faces right and all
                                // others face left.
                                mActiveHeroes[iii].AnimationBehavior.SetDirection(iii > 0 ? eDirections.Left : eDirections.Right);
                            }
                        }

                        AttackObstacle();
                    }
                }
                break;
            #endregion

            #region ResolvingAttack
            case TreasureRoomState.ResolvingAttack:
                {
                    // Waits until every active hero's attack animation has stopped.
                    bool attackFinished = true;
                    for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                    {
                        if (mActiveHeroes[iii].AnimationBehavior.IsPlaying())
                        {
                            attackFinished = false;
                            break;
                        }
                    }

                    if (attackFinished == true)
                    {
                        // A single attempt branches on the prerolled result. Destroying always
                        // leads to damage, then to the explosion.
                        if (mChoice == TreasureChoice.SingleHero)
                        {
                            if (mSuccessStateWon)
                            {
                                OnAttackSucceeded();
                            }
                            else
                            {
                                OnAttackFailed();
                            }
                        }
                        else
                        {
                            DamageDestroyingHeroes();
                        }
                    }
                }
                break;
            #endregion

            #region ShowingDamage
            case TreasureRoomState.ShowingDamage:
                {
                    for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                    {
                        // Hit animations are advanced here by hand. mRefreshPending asks for one
                        // GUI refresh and is cleared straight after, so each request refreshes
                        // once.
                        mActiveHeroes[iii].HitAnimation.UpdateHit();
                        if (mActiveHeroes[iii].HitAnimation.mRefreshPending)
                        {
                            RefreshGUI();
                            mActiveHeroes[iii].HitAnimation.mRefreshPending = false;
                        }
                    }

                    bool damageShown = true;
                    for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                    {
                        if (mActiveHeroes[iii].HitAnimation.IsPlaying())
                        {
                            damageShown = false;
                            break;
                        }
                    }

                    if (damageShown == true)
                    {
                        // Runs only after every hit animation has finished.
                        ResolveDamage();
                    }
                }
                break;
            #endregion

            #region HeroDying
            case TreasureRoomState.HeroDying:
                {
                    v_DeathAnimation.HandleOutput();
                    if (v_DeathAnimation.IsFinished())
                    {
                        // ResolveDamage runs again after each death animation, so dead heroes are
                        // handled one per pass.
                        ResolveDamage();
                    }
                }
                break;
            #endregion

            #region HeroesRetreating
            case TreasureRoomState.HeroesRetreating:
                {
                    bool hasBeenReset = true;
                    for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                    {
                        if (mActiveHeroes[iii].MoveBehavior.IsMoving())
                        {
                            hasBeenReset = false;
                            break;
                        }
                    }
                    // Once back in place, heroes stop animating, face right, and leave the active
                    // list; ShowDecision then reopens the choice.
                    if (hasBeenReset == true)
                    {
                        for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
                        {
                            mActiveHeroes[iii].AnimationBehavior.Stop();
                            mActiveHeroes[iii].AnimationBehavior.SetDirection(eDirections.Right);
                        }
                        mActiveHeroes.Clear();
                        ShowDecision();
                    }
                }
                break;
            #endregion

            #region Succeeding
            case TreasureRoomState.Succeeding:
                {
                    // The obstacle fades over the 2-second predelay; halfway through, its alpha is
                    // 0.5.
                    v_Obstacle.SetAlpha(1f - mTimer_Intro.GetProgress());
                    if (mTimer_Intro.IsFinished() && mSpawner_Nova.IsFinished() && mSpawner_Explosion.IsFinished())
                    {
                        mState = TreasureRoomState.Looting;
                        // Records the first active hero's chance. On the destroy path, that is the
                        // first survivor.
                        if (!ComponentExtensions.IsEmpty(mActiveHeroes))
                        {
                            CharacterHero heroTarget = ComponentExtensions.First(mActiveHeroes);
                            float chance = CalculateSuccessProbability(heroTarget);
                            BattleLog.RecordSuccessChance(GameUtils.RoundToInt(GameUtils.FloatToPercent(chance)));
                        }
                    }
                }
                break;
            #endregion

            #region Looting
            case TreasureRoomState.Looting:
                {
                    // Loot waits until the achievement popup is closed.
                    if (!v_Popup_Achievement.IsOpen())
                    {
                        mState = TreasureRoomState.ShowingLoot;
                        RefreshGUI();

                        // For example, 2 failures give 8 − 4 = 4 items; if destroyed, 4 − 4 = 0.
                        // Five failures give −2, which clamps to 0.
                        int maxItems = GameUtils.ClampToZero((int)mLootItems - mFailedAttempts * (int)mItemsLostPerFailure);
                        LootScreen.LootSource source = LootScreen.LootSource.Treasure;
                        if (mOutCome == eTreasureRoomOutcomes.Destroyed)
                        {
                            source = LootScreen.LootSource.TreasureDestroyed;
                            maxItems = GameUtils.ClampToZero(maxItems - (int)mItemsLostWhenDestroyed);
                        }

                        v_Lootscreen.RollLoot(source, null, maxItems);
                        v_Lootscreen.Show(true);
                    }
                }
                break;
            #endregion

            #region ShowingLoot
            case TreasureRoomState.ShowingLoot:
                {
                    if (v_Lootscreen.IsClosing())
                    {
                        // Once the loot screen starts closing, the run statistics are updated and
                        // the room advances.
                        LootTreasureRoom();
                    }
                }
                break;
            #endregion

            #region Leaving
            case TreasureRoomState.Leaving:
                {
                    for (int iii = 0; iii < heroes.Length; ++iii)
                    {
                        // Same interpolation as Entering, from v_HeroX to v_HeroXAfterLeaving,
                        // timed by the 4.2-second walk-out.
                        ComponentExtensions.SetLocalX(heroes[iii], v_HeroX[iii] + mTimer_Intro.GetProgress() * (v_HeroXAfterLeaving[iii] - v_HeroX[iii]));
                        if (mTimer_Blink.CalculateToggled() == true)
                        {
                            heroes[iii].SetIdleFrame(true);
                        }
                        else
                        {
                            heroes[iii].SetFrame(Character.eAnimationFrames.Walking, false);
                        }
                    }

                    if (mTimer_Intro.IsFinished() == true)
                    {
                        // Leaving also ends through LootTreasureRoom, with the outcome Ignored,
                        // but failures counted earlier in the room still go into TreasuresFailed.
                        LootTreasureRoom();
                    }
                }
                break;
            #endregion
        } // switch (mState)
    } // protected override void RunScreen ( )

    #endregion

    #region PRIVATE

    /// <summary>
    /// Takes the head of the run's treasure queue and removes it, so every new room uses up one
    /// entry. The queue must not be empty here.
    /// </summary>
    private void InitializeTreasureOutcome()
    {
        TreasureData.eTreasureTypes treasureType = ComponentExtensions.First(GameState.CurrentRun.Treasures);
        GameState.CurrentRun.Treasures.RemoveAt(0);

        mTreasureInfo = TreasureData.GetRandomTreasure(treasureType);
        int[] difficulties = { 34, 33, 33 };
        // The weights 34, 33 and 33 map to Easy, Normal and Hard in enum order through the cast.
        mDifficulty = (eDifficulties)RandomSource.WeightedChoice(difficulties);
        mFailedAttempts = 0;
    }

    private void ResumeFromCheckpoint(EncryptedReader p_loading)
    {
        // The intro message is set first; the later RefreshGUI calls in SetupScreen do not
        // overwrite v_Textmesh_Message.
        v_Textmesh_Message.SetText(GetLocalizedText(EnumKey.TreasureRoom_Intro));

        for (int iii = 0; iii < heroes.Length; ++iii)
        {
            heroes[iii].Load(p_loading);
        }

        var treasureType = p_loading.ReadEnum<TreasureData.eTreasureTypes>();
        int treasureInt = p_loading.ReadInt();
        mDifficulty = p_loading.ReadEnum<eDifficulties>();
        mOutCome = p_loading.ReadEnum<eTreasureRoomOutcomes>();
        mFailedAttempts = p_loading.ReadInt();

        // Save versions below 11 store an extra string at this point, which is read and discarded
        // to keep later reads aligned.
        if (p_loading.SaveVersion < 11)
        {
            p_loading.ReadString();
        }

        mTreasureInfo = TreasureData.GetTreasure(treasureType, treasureInt);

        mLoadedState = p_loading.ReadEnum<TreasureRoomState>();
        // The room waits Inactive until SetupScreen's fade timer ends; RunScreen then acts on
        // mLoadedState.
        mState = TreasureRoomState.Inactive;
        if (mLoadedState == TreasureRoomState.AwaitingChoice)
        {
            mChoice = p_loading.ReadEnum<TreasureChoice>();
            if (mChoice == TreasureChoice.SingleHero)
            {
                mActiveHeroes = new List<CharacterHero>();
                // Resolves the saved slot index back to that hero. mActiveHeroes is replaced here,
                // so the list SetupScreen created is dropped.
                mActiveHeroes.Add(heroes[p_loading.ReadInt()]);
                mSuccessStateWon = p_loading.ReadBool();
            }
        }

        // Any state past Entering puts heroes at their standing spots; Entering is left to
        // BeginApproach, which repositions them.
        if (mLoadedState != TreasureRoomState.Entering)
        {
            for (int iii = 0; iii < heroes.Length; ++iii)
            {
                ComponentExtensions.SetLocalX(heroes[iii], v_HeroX[iii]);
            }
        }
    }

    /// <summary>
    /// Builds the effect sets and spawners. Nova plays on a single-hero success, Explosion after
    /// destroying, and the attack spawner plays at the chest during each attack.
    /// </summary>
    private void InitializeProjectileAttacks()
    {
        // --------------------------------------------------------------------
        // Setup the effects.
        // --------------------------------------------------------------------

        mEffect_Nova =
            new EffectSet
                (EffectTypes.eEffectTypesImpact.IceNova
                , EffectTypes.eEffectSounds.Heal
                , EffectTypes.eEffectTypesProjectile.None
                , EffectTypes.eEffectSounds.None
                , -1f);

        mEffect_Explosion =
            new EffectSet
                (EffectTypes.eEffectTypesImpact.Explosion
                , EffectTypes.eEffectSounds.SpellExplosion_1
                , EffectTypes.eEffectTypesProjectile.None
                , EffectTypes.eEffectSounds.None
                , -1f);

        // AttackObstacle indexes this array by the category's integer value, so the category enum
        // must map STR, DEX, INT and FAI to 0 through 3 in this order: Blunt, Pierce,
        // MagicExplosion, ThunderboltExplosion.
        mEffects_Attack = new EffectSet[4];
        mEffects_Attack[0] =
            new EffectSet
                (EffectTypes.eEffectTypesImpact.Blunt
                , EffectTypes.eEffectSounds.Blunt
                , EffectTypes.eEffectTypesProjectile.None
                , EffectTypes.eEffectSounds.None
                , -1f);
        mEffects_Attack[1] =
            new EffectSet
                (EffectTypes.eEffectTypesImpact.Pierce
                , EffectTypes.eEffectSounds.Arrow
                , EffectTypes.eEffectTypesProjectile.None
                , EffectTypes.eEffectSounds.None
                , -1f);
        mEffects_Attack[2] =
            new EffectSet
                (EffectTypes.eEffectTypesImpact.MagicExplosion
                , EffectTypes.eEffectSounds.Electrocute
                , EffectTypes.eEffectTypesProjectile.None
                , EffectTypes.eEffectSounds.None
                , -1f);
        mEffects_Attack[3] =
            new EffectSet
                (EffectTypes.eEffectTypesImpact.ThunderboltExplosion
                , EffectTypes.eEffectSounds.Wail
                , EffectTypes.eEffectTypesProjectile.None
                , EffectTypes.eEffectSounds.None
                , -1f);

        mEffect_Damage =
            PrefabManager.Spawn(v_PrefabManager.v_Prefab_Effect).GetComponent<PixelEffect>();

        mSpawner_Nova = new EffectSpawner();
        // Spawn x ranges over the chest's local x ± 50, and y ranges from 5 to 45 above
        // BattleGUI.cFrame_Hero_Spawn.
        mSpawner_Nova.Initialize
                (mEffect_Nova
                , 15
                , 0.2f
                , ComponentExtensions.GetLocalPosition(v_TreasureChest).x - 50f
                , ComponentExtensions.GetLocalPosition(v_TreasureChest).x + 50f
                , BattleGUI.cFrame_Hero_Spawn + 5f
                , BattleGUI.cFrame_Hero_Spawn + 45f
                , 9f
            );

        mSpawner_Explosion = new EffectSpawner();
        mSpawner_Explosion.Initialize
                (mEffect_Explosion
                , 15
                , 0.2f
                , ComponentExtensions.GetLocalPosition(v_TreasureChest).x - 50f
                , ComponentExtensions.GetLocalPosition(v_TreasureChest).x + 50f
                , BattleGUI.cFrame_Hero_Spawn + 5f
                , BattleGUI.cFrame_Hero_Spawn + 45f
                , 9f
            );

        mSpawner_Attack = new EffectSpawner();
        // The x range and y range are each a single point, so every attack effect lands at the
        // chest's x, 16 above cFrame_Hero_Spawn.
        mSpawner_Attack.Initialize
                (ComponentExtensions.First(mEffects_Attack)
                , mAttackRepeats
                , mTimeNoHeroSelected * 2f
                , ComponentExtensions.GetLocalPosition(v_TreasureChest).x
                , ComponentExtensions.GetLocalPosition(v_TreasureChest).x
                , BattleGUI.cFrame_Hero_Spawn + 16f
                , BattleGUI.cFrame_Hero_Spawn + 16f
                , 9f
            );
    }

    /// <summary>
    /// Does nothing for a dead hero. When p_resuming is false, it rolls the result, sets the
    /// outcome or counts a failure, and saves a checkpoint before the walk starts, so a reload
    /// replays this exact attempt.
    /// </summary>
    private void StartHeroAttempt(int heroIndex, bool p_resuming = false)
    {
        if (!heroes[heroIndex].IsAlive())
        {
            return;
        }

        mState = TreasureRoomState.AwaitingChoice;
        mChoice = TreasureChoice.SingleHero;
        mActiveHeroes.Clear();
        mActiveHeroes.Add(heroes[heroIndex]);
        mTimer_Blink.Start();
        v_Textmesh_Message.SetText(ComponentExtensions.First(mActiveHeroes).GetName() + " " + GetLocalizedText(EnumKey.TreasureRoom_Try));
        if (p_resuming == false)
        {
            RollSuccess();
            if (mSuccessStateWon)
            {
                mOutCome = eTreasureRoomOutcomes.Succeeded;
            }
            else
            {
                mFailedAttempts++;
            }

            SaveManager.SaveCheckpoints();
        }
        // A single hero always walks to the middle attack position, x = 211.
        ComponentExtensions.First(mActiveHeroes).MoveBehavior.MoveTo(ATTACK_POSITIONS_X[1], mHeroMoveDuration);
        ComponentExtensions.First(mActiveHeroes).AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 1, -1f);

        RefreshGUI();
    }

    /// <summary>
    /// The Destroyed outcome is set and checkpointed before anyone moves, so a reload after
    /// choosing destroy resumes the destroy.
    /// </summary>
    private void StartDestroy()
    {
        mState = TreasureRoomState.AwaitingChoice;
        mChoice = TreasureChoice.DestroyChoice;
        mOutCome = eTreasureRoomOutcomes.Destroyed;
        SaveManager.SaveCheckpoints();
        mActiveHeroes.Clear();
        mTimer_Blink.Start();
        v_Textmesh_Message.SetText(GetLocalizedText(EnumKey.TreasureRoom_Destroy_Intro));

        for (int iii = 0; iii < heroes.Length; ++iii)
        {
            CharacterHero characterHero = heroes[iii];
            if (characterHero.IsAlive())
            {
                // Positions follow the hero's slot, not the order in the list: slot 0 goes to 227,
                // slot 1 to 211, slot 2 to 196. Dead slots are skipped.
                characterHero.MoveBehavior.MoveTo(ATTACK_POSITIONS_X[iii], mHeroMoveDuration);
                characterHero.AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 1, -1f);
                mActiveHeroes.Add(characterHero);
            }
        }

        RefreshGUI();
    }

    /// <summary>
    /// Enters the Retry choice state and blinks heroes every 0.5 seconds. The checkpoint saved here
    /// resumes straight into the choice.
    /// </summary>
    private void ShowDecision()
    {
        mState = TreasureRoomState.Retry;
        RefreshGUI();
        mTimer_Blink.StartNew(mTimeNoHeroSelected, 0f);
        SaveManager.SaveCheckpoints();
    }

    /// <summary>
    /// A single hero's animation and effect follow the treasure category; destroying always uses
    /// the melee animation and the Blunt effect. Each hero repeats the animation mAttackRepeats
    /// times.
    /// </summary>
    private void AttackObstacle()
    {
        mTimer_Blink.StartNew(LootScreen.FlashInterval, 0f);

        BehaviorAnimation.eAnimations attackAnimation = BehaviorAnimation.eAnimations.OnceMelee;
        if (mChoice == TreasureChoice.SingleHero)
        {
            switch (mTreasureInfo.mCategory)
            {
                case TreasureData.eTreasureTypes.STR:
                    attackAnimation = BehaviorAnimation.eAnimations.OnceMelee;
                    break;
                case TreasureData.eTreasureTypes.DEX:
                    attackAnimation = BehaviorAnimation.eAnimations.OnceRanged;
                    break;
                case TreasureData.eTreasureTypes.INT:
                    attackAnimation = BehaviorAnimation.eAnimations.OnceMagic;
                    break;
                case TreasureData.eTreasureTypes.FAI:
                    attackAnimation = BehaviorAnimation.eAnimations.OncePray;
                    break;
            }
            mSpawner_Attack.SetEffect(mEffects_Attack[(int)mTreasureInfo.mCategory]);
            mSpawner_Attack.Play();
        }
        else
        {
            mSpawner_Attack.SetEffect(mEffects_Attack[0]);
            mSpawner_Attack.Play();
        }

        for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
        {
            mActiveHeroes[iii].AnimationBehavior.PlayAnimation(attackAnimation, mAttackRepeats, -1f);
        }

        mState = TreasureRoomState.ResolvingAttack;
    }

    /// <summary>
    /// Shows the success text and starts the nova, then waits the 2-second predelay in the
    /// Succeeding state before looting.
    /// </summary>
    private void OnAttackSucceeded()
    {
        ShowHeroMessage(mTreasureInfo.mSuccessText);
        RefreshGUI();
        mSpawner_Nova.Play();
        mState = TreasureRoomState.Succeeding;
        mTimer_Intro.StartNew(mPredelayExplosion, 0f);
    }

    /// <summary>
    /// For example, if BonusRate is 1.0 and Vary returns 51.3, the hero takes 51 damage. TakeDamage
    /// happens before the hit is shown, so a hero can be dead once ShowingDamage ends.
    /// </summary>
    private void OnAttackFailed()
    {
        EffectRecord damage
            = new EffectRecord(ComponentExtensions.First(mActiveHeroes));
        damage.DisplayMode = EffectRecord.eNumberDisplayModes.Damage;
        damage.Amount
            = GameUtils.RoundToInt(RandomSource.Vary((float)mDamageFailed,
                                                     (float)mDamageVariation)
            * (float)GameBalance.BonusRate);

        ComponentExtensions.First(mActiveHeroes).TakeDamage(damage.Amount);
        ComponentExtensions.First(mActiveHeroes).HitAnimation.ShowHit(damage, mEffect_Damage);

        mState = TreasureRoomState.ShowingDamage;
        ShowHeroMessage(mTreasureInfo.mFailureText);
    }

    /// <summary>
    /// Each living participant is hit for the 25 base, varied and scaled like a failed attempt,
    /// before ResolveDamage checks for deaths.
    /// </summary>
    private void DamageDestroyingHeroes()
    {
        for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
        {
            EffectRecord damage
                = new EffectRecord(mActiveHeroes[iii]);
            damage.DisplayMode = EffectRecord.eNumberDisplayModes.Damage;
            damage.Amount
                = GameUtils.RoundToInt(RandomSource.Vary((float)mDamageDestroy,
                                                         (float)mDamageVariation)
                * (float)GameBalance.BonusRate);

            mActiveHeroes[iii].TakeDamage(damage.Amount);
            mActiveHeroes[iii].HitAnimation.ShowHit(damage, mEffect_Damage);
        }

        mState = TreasureRoomState.ShowingDamage;
        v_Textmesh_Message.SetText(GetLocalizedText(EnumKey.TreasureRoom_Destroy_Damage));
    }

    /// <summary>
    /// Each call handles at most one dead hero; it removes that hero and returns, so the changed
    /// list is never iterated further. Only when no dead hero is left does it check for a wipe,
    /// then retreat or explode.
    /// </summary>
    private void ResolveDamage()
    {
        // ------------------------------------------------------------
        // Play the death animation of one fallen hero at a time.
        // ------------------------------------------------------------

        for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
        {
            if (!mActiveHeroes[iii].IsAlive())
            {
                v_DeathAnimation.EnableUpdatingHeroOnDeath(mActiveHeroes[iii]);
                mState = TreasureRoomState.HeroDying;
                mActiveHeroes.RemoveAt(iii);
                return;
            }
        }

        // ------------------------------------------------------------
        // If all the heroes are dead, the run is over.
        // ------------------------------------------------------------

        bool allDead = true;
        for (int iii = 0; iii < heroes.Length; ++iii)
        {
            if (heroes[iii].IsAlive())
            {
                allDead = false;
                break;
            }
        }

        if (allDead == true)
        {
            mState = TreasureRoomState.Finished;
            // The run ends when every slot, not just the active ones, is dead.
            GameState.EndRun(SaveData.Difficulty.Easy);
            return;
        }

        if (mChoice == TreasureChoice.SingleHero)
        {
            // If the single hero died and was removed, the list is empty, so the retreat finishes
            // on the next frame and the choice is shown again.
            SendHeroesBack();
        }
        else
        {
            v_Textmesh_Message.SetText(GetLocalizedText(EnumKey.TreasureRoom_Destroy_Finished));
            RefreshGUI();
            mSpawner_Explosion.Play();
            mState = TreasureRoomState.Succeeding;
            mTimer_Intro.StartNew(mPredelayExplosion, 0f);
        }
    }

    /// <summary>
    /// Walks each remaining active hero back to its standing x by SlotIndex; the HeroesRetreating
    /// state waits for them to arrive.
    /// </summary>
    private void SendHeroesBack()
    {
        for (int iii = 0; iii < mActiveHeroes.Count; ++iii)
        {
            mActiveHeroes[iii].MoveBehavior.MoveTo(v_HeroX[mActiveHeroes[iii].SlotIndex], mHeroMoveDuration);
            mActiveHeroes[iii].AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 1, -1f);
        }

        mState = TreasureRoomState.HeroesRetreating;
    }

    /// <summary>
    /// Used both for the actual roll and for the percentage shown on each hero, so the displayed
    /// chance matches the roll.
    /// </summary>
    private float CalculateSuccessProbability
        (
        CharacterHero p_heroTarget
        )
    {
        int tierLow = GameBalance.GetBaseCost();
        int tierHigh = GameBalance.GetUpgradeCost((int)p_heroTarget.GetLevel());
        int tierCurrent = 0;
        switch (mTreasureInfo.mCategory)
        {
            case TreasureData.eTreasureTypes.STR:
                tierCurrent = p_heroTarget.GetAttributeValue(eHeroAttributes.STR);
                break;
            case TreasureData.eTreasureTypes.DEX:
                tierCurrent = p_heroTarget.GetAttributeValue(eHeroAttributes.DEX);
                break;
            case TreasureData.eTreasureTypes.INT:
                tierCurrent = p_heroTarget.GetAttributeValue(eHeroAttributes.INT);
                break;
            case TreasureData.eTreasureTypes.FAI:
                tierCurrent = p_heroTarget.GetAttributeValue(eHeroAttributes.FAI);
                break;
        }

        // The float cast avoids integer division. For example, base cost 10, upgrade cost 30 and
        // attribute 20 give 0.5, so 0.2 + 0.6 × 0.5 = 0.5; Easy raises that to 0.65.
        float fraction = (tierCurrent - tierLow) / (tierHigh - (float)tierLow);
        float finalValue = (float)mProbabilityAtLowAttribute + ((float)mProbabilityAtHighAttribute - (float)mProbabilityAtLowAttribute) * fraction;
        switch (mDifficulty)
        {
            case eDifficulties.Easy:
                {
                    finalValue += (float)mRootProbabilityDifficultyOffset;
                }
                break;

            case eDifficulties.Hard:
                {
                    finalValue -= (float)mRootProbabilityDifficultyOffset;
                }
                break;
        }
        // Values above 0.8 or below 0.2 are possible when the attribute lies outside the tier
        // range. The clamp keeps the result between 0 and 0.9, so no attempt is certain.
        return GameUtils.Clamp(finalValue, 0f, 0.9f);
    }

    /// <summary>
    /// Expects mActiveHeroes to already hold the attempting hero.
    /// </summary>
    private void RollSuccess()
    {
        CharacterHero heroTarget = ComponentExtensions.First(mActiveHeroes);
        float chance = CalculateSuccessProbability(heroTarget);
        mSuccessStateWon = RandomSource.RollChance(chance);
    }

    /// <summary>
    /// Toggles idle frames for all three slots on the Retry blink timer.
    /// </summary>
    private void BlinkHeroes()
    {
        for (int iii = 0; iii < 3; ++iii)
        {
            if (mTimer_Blink.CalculateToggled() == true)
            {
                heroes[iii].SetIdleFrame(true);
            }
            else
            {
                heroes[iii].SetIdleFrame(false);
            }
        }
    }

    /// <summary>
    /// Refreshes the three hero panels with attribute and chance text, then shows or hides elements
    /// based on mState. For example, "STR: 20" over "50% Chance".
    /// </summary>
    private void RefreshGUI()
    {
        for (int iii = 0; iii < 3; ++iii)
        {
            v_HeroDisplays[iii].Refresh();
            string text = mAttribute.ToString() + ": " + heroes[iii].GetAttributeValue(mAttribute).ToString();
            text = text + "\n" + GameUtils.RoundToInt(GameUtils.FloatToPercent(CalculateSuccessProbability(heroes[iii]))) + "% Chance";
            v_HeroAttributes[iii].SetText(text);
        }

        // Skipped while Inactive so the resume message set in SetupScreen stays on the obstacle
        // text mesh.
        if (mState != TreasureRoomState.Inactive)
        {
            v_Textmesh_Obstacle.SetText(mTreasureInfo.mObstacleText);
        }

        switch (mState)
        {
            case TreasureRoomState.Entering:
                ComponentExtensions.Hide(v_Container_Decision);
                for (int iii = 0; iii < 3; ++iii)
                {
                    ComponentExtensions.Hide(v_HeroDisplays[iii]);
                }
                ComponentExtensions.Hide(v_Textmesh_Obstacle);
                ComponentExtensions.Hide(v_Textmesh_Difficulty);
                ComponentExtensions.Hide(v_Textmesh_Message);
                break;

            case TreasureRoomState.Inactive:
                ComponentExtensions.Hide(v_Container_Decision);
                for (int iii = 0; iii < 3; ++iii)
                {
                    ComponentExtensions.Hide(v_HeroDisplays[iii]);
                }
                ComponentExtensions.Show(v_Textmesh_Obstacle);
                ComponentExtensions.Hide(v_Textmesh_Difficulty);
                ComponentExtensions.Hide(v_Textmesh_Message);
                break;

            case TreasureRoomState.ShowingLoot:
            case TreasureRoomState.Leaving:
            case TreasureRoomState.Finished:
                ComponentExtensions.Hide(v_Container_Decision);
                for (int iii = 0; iii < 3; ++iii)
                {
                    ComponentExtensions.Hide(v_HeroDisplays[iii]);
                }
                ComponentExtensions.Hide(v_Textmesh_Obstacle);
                ComponentExtensions.Hide(v_Textmesh_Difficulty);
                ComponentExtensions.Hide(v_Textmesh_Message);
                break;

            case TreasureRoomState.Retry:
                ComponentExtensions.Show(v_Container_Decision);
                ComponentExtensions.Show(v_Textmesh_Obstacle);
                ComponentExtensions.Show(v_Textmesh_Difficulty);
                ComponentExtensions.Show(v_Textmesh_Message);
                for (int iii = 0; iii < 3; ++iii)
                {
                    ComponentExtensions.Show(v_HeroButtons[iii]);
                    ComponentExtensions.Show(v_HeroDisplays[iii]);
                    // Buttons are shown in pale yellow, but only for living heroes.
                    ComponentExtensions.SetVisible(v_HeroButtons[iii], heroes[iii].IsAlive());
                    ComponentExtensions.SetColor(v_HeroButtons[iii], GameUtils.PaleYellow);
                }
                break;

            case TreasureRoomState.AwaitingChoice:
            case TreasureRoomState.ResolvingAttack:
            case TreasureRoomState.ShowingDamage:
            case TreasureRoomState.HeroDying:
            case TreasureRoomState.HeroesRetreating:
            case TreasureRoomState.Succeeding:
                ComponentExtensions.Hide(v_Container_Decision);
                ComponentExtensions.Show(v_Textmesh_Obstacle);
                ComponentExtensions.Show(v_Textmesh_Difficulty);
                ComponentExtensions.Show(v_Textmesh_Message);
                for (int iii = 0; iii < 3; ++iii)
                {
                    ComponentExtensions.Hide(v_HeroButtons[iii]);
                }
                break;
        }
    }

    /// <summary>
    /// ShowDecision saves a checkpoint first, and the intro message is then set on top of it.
    /// </summary>
    private void OnHeroesArrived()
    {
        ShowDecision();
        v_Textmesh_Message.SetText(GetLocalizedText(EnumKey.TreasureRoom_Intro));
    }

    private void ShowHeroMessage(string p_text)
    {
        // Applies the active hero's gender to the text, then replaces every "*H*" with that hero's
        // name.
        v_Textmesh_Message.SetText(NameFormatter.ApplyGender(p_text, ComponentExtensions.First(mActiveHeroes).GetGender()).Replace("*H*", ComponentExtensions.First(mActiveHeroes).GetName()));
    }

    private void LootTreasureRoom()
    {
        // Failures count toward the run even when the room was later destroyed or left.
        GameState.CurrentRun.TreasuresFailed += mFailedAttempts;

        switch (mOutCome)
        {
            case eTreasureRoomOutcomes.Succeeded:
                {
                    GameState.CurrentRun.TreasuresSucceeded++;
                }
                break;

            case eTreasureRoomOutcomes.Destroyed:
                {
                    GameState.CurrentRun.TreasuresDestroyed++;
                }
                break;

            case eTreasureRoomOutcomes.Ignored:
                {
                    GameState.CurrentRun.TreasuresIgnored++;
                }
                break;
        }
        // Advancing the room is the final step of both the ShowingLoot and Leaving states.
        GameState.AdvanceRoom();
    }

    #endregion
    #endregion FUNCTIONS

    // ========================================================================
    #region GUI
    // ------------------------------------------------------------------------
    // Buttons
    // ------------------------------------------------------------------------

    public void EventSelectHero1()
    {
        // Button hooks pass the fixed slot index; StartHeroAttempt ignores slots whose hero is
        // dead.
        StartHeroAttempt(0, false);
    }

    public void EventSelectHero2()
    {
        StartHeroAttempt(1, false);
    }

    public void EventSelectHero3()
    {
        StartHeroAttempt(2, false);
    }

    public void EventButtonDestroy()
    {
        // Every living hero joins the destroy attempt.
        StartDestroy();
    }

    public void EventButtonLeave()
    {
        // Leaving uses the same walk and frame toggling as Entering but moves toward
        // v_HeroXAfterLeaving.
        mState = TreasureRoomState.Leaving;

        mTimer_Blink.StartNew(LootScreen.FlashInterval, 0f);
        mTimer_Intro.StartNew(mWalkOutDuration, 0f);
        RefreshGUI();
        // Set after RefreshGUI, but before LootTreasureRoom reads it when the walk-out timer ends.
        mOutCome = eTreasureRoomOutcomes.Ignored;
    }

    #endregion GUI
}
