/*
 * Runs the tavern screen in one of two modes, picked when the screen is set up. When GameState is
 * not valid (crossover mode), it rolls or reloads a roster of hireable heroes and lets the player
 * hire up to three. Once the party is set, unhired heroes leave through the top door and hired
 * ones take seats. A quest giver then walks in, and when the talk ends the party goes to town. In
 * kingdom mode, the existing party walks in and can buy drinks or talk to the barkeeper before
 * leaving through the bottom door. RunScreen advances a TavernState machine each frame, and the UI
 * event handlers move it between states.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tavern : ScreenBase
{
    // ================================= CONSTS ================================= //

    private const float IDLE_ACTION_DELAY = 0.8f;

    private const float WAITING_BEFORE_NPC_APPEARS = 1f;        // Duration of the delay immediately after all heroes left, before the NPC appears

    private const float TIME_BEFORE_NPC_STOPS_TO_TALK = 3f;
    /// <summary>
    /// Number of hireable heroes, indexed by the current campaign's integer value: the first
    /// campaign offers 6, the second 7, the third 8.
    /// </summary>
    private readonly int[] HIREABLE_HEROES_PER_CAMPAIGN = new int[] { 6, 7, 8 };
    private const float NPC_TALK_X = 223f;

    /// <summary>
    /// Target X positions for the three party heroes in kingdom mode; hero i walks to entry i after
    /// entering at 280 + 16 * i.
    /// </summary>
    private readonly float[] HERO_WAIT_X = new float[] { 120f, 180f, 240f };

    /// <summary>
    /// Base drink prices for the four drink buttons, scaled by GameBalance.GetBonusRate() in
    /// GetDrinkPrice.
    /// </summary>
    private readonly int[] DRINK_PRICES = new int[] { 1, 5, 10, 15 };

    // ================================= STATE ================================= //

    public GameObject v_Container_InterfaceHeroSelection;
    public Container v_Container_InterfaceDecision;
    public Talkbox v_Talkbox;

    public tk2dTextMesh[] v_Textmeshs_ClassNames;
    public tk2dButton v_Button_Start;

    public Popup v_Popup_HeroInfo;                              // Displays when you select a hero in the tavern to hire
    public Popup v_Popup_Welcome;                               // Welcome message
    public PopupHeroRename v_Popup_HeroRename;
    public tk2dTextMesh[] v_Popup_Textmeshs;
    public tk2dTextMesh[] v_Popup_Textmeshs_Attributes;
    public GaugeSegmented[] v_Popup_Gauges_Attributes;
    public tk2dSprite v_HeroPortraitOnPopup;

    public HeroDisplay[] v_HeroDisplays;
    public Door v_DoorTop;
    public Door v_DoorBottom;

    public tk2dButton v_Button_Popup_Hire;
    public tk2dButton v_Button_ChangeHeroName;
    public tk2dSprite[] v_Buttons_Unhire;
    public Vector3[] v_HeroSkillsPopupPositions;
    public tk2dTextMesh[] v_TextmeshHeroSkillNames;
    public tk2dButton v_Button_PopupPause_ExitGame;
    public tk2dSprite v_BackgroundDialog;
    public SpeechBubble v_SpeechBubbleBand;
    public ItemDisplay v_DisplaySkill;
    public Flash v_SelectedSkillMarker;

    public tk2dTextMesh v_Textmesh_Gold;
    public tk2dTextMesh v_Textmesh_DrinkCount;

    public PixelEffect[] v_Effects;
    public Container v_Container_Reroll;

    //

    private enum TavernState
    {
        Default,
        Preparing,
        Talking,
        SelectingHeroes,
        Decision,
        Drinking,
        Dispatching
    }
    /// <summary>
    /// Current phase of the screen; RunScreen dispatches on it every frame, and EventSelectHero and
    /// EventButtonReroll only act in Default.
    /// </summary>
    private TavernState m_State;

    private enum BandPhase
    {
        Ready,
        Busy
    }
    /// <summary>
    /// Sub-state of the idle animation cycle in crossover mode: Ready waits for the idle timer,
    /// Busy waits for the queued hero to finish its idle action.
    /// </summary>
    private BandPhase m_BandPhase;

    //

    public static readonly int[] heroCapacityLevels = new int[] { 3, 4, 5 };

    /// <summary>
    /// Static so it survives the scene reload started by EventButtonReroll. The next tavern
    /// instance reads it to regenerate the roster and skip the welcome popup, then SetupScreen
    /// resets it to false.
    /// </summary>
    private static bool m_IsRerolling = false;

    /// <summary>
    /// True when GameState is not valid, meaning the hiring flow; false for the kingdom drinking
    /// flow. Several handlers branch on it.
    /// </summary>
    private bool v_IsCrossOver;

    /// <summary>
    /// All heroes spawned for hiring, in roster order; used to hide every hero's items when one
    /// hero's popup opens.
    /// </summary>
    private List<CharacterHero> m_HeroesCurrent;

    /// <summary>
    /// Tavern behaviors of the heroes on screen. In crossover mode these are all hireable heroes;
    /// in kingdom mode they are the three party heroes, and Dispatching removes entries as heroes
    /// exit.
    /// </summary>
    private List<BehaviorTavernHero> m_BehaviorTavernHeroes;

    /// <summary>
    /// Heroes the player has chosen so far, kept sorted by SortAndStoreHiredHeroes; slot i of the
    /// hero displays and unhire buttons maps to entry i.
    /// </summary>
    private List<CharacterHero> m_HeroesToHire;

    private List<BehaviorTavernHero> m_BehaviorsHiredHeroes;
    private List<BehaviorTavernHero> m_BehaviorsUnhiredHeroes;
    /// <summary>
    /// Ordered queue with two uses. In Default it holds the heroes still to do an idle action, head
    /// first. In Preparing it holds the heroes still to change display state, with unhired ones
    /// before hired ones.
    /// </summary>
    private List<BehaviorTavernHero> m_BehaviorQueue;

    private NPC m_QuestGiver;

    private List<NPC> m_BarKeepers;

    /// <summary>
    /// The barkeeper's speech bubble once it has been shown; null until then, so readers check for
    /// null before IsVisible.
    /// </summary>
    private SpeechBubble m_KeeperSpeechBubble;

    private CharacterHero m_CurrentlySelectedHero;

    private Timer m_TimerIdleAction;

    private Timer m_TimerNpcAppears;

    /// <summary>
    /// Size of the barkeeper sentence pool: ShowBarkeeperBubble draws indices 0 to this value minus
    /// one, offset from Tavern_Barkeeper_1.
    /// </summary>
    private int v_CurrentIndexBarkeeper = 2;
    private int v_CurrentIndexMusicians = 2;

    /// <summary>
    /// Shuffled decks of sentence indices; each bubble pops one, and an empty deck is refilled, so
    /// every sentence is shown once per cycle before any repeats.
    /// </summary>
    private List<int> m_IndexesOfBarkeeperSentences;
    private List<int> m_IndexesOfBandSentences;

    private EffectSet m_DrinkEffect;

    // ================================= METHODS ================================= //

    protected override void SetupScreen()
    {
        // Cleared first so checks in ReadyForSelectionUpdate and StartBarTalk never see a bubble
        // from an earlier tavern visit.
        m_KeeperSpeechBubble = null;

        GameBalance.Recalculate();

        // Decides the whole flow of the screen; it must be set before the startup branch and
        // before WriteCheckpoint or EventButtonExit read it.
        v_IsCrossOver = !GameState.IsValid();

        if (v_IsCrossOver)
        {
            DoStuffAtStartUpCrossOver();
        }
        else
        {
            DoStuffAtStartUpKingdom();
        }

        // Blanket hide of the reroll and start controls. In crossover mode the second
        // UpdateHeroDisplaysAndMenu_CrossOver call below shows the right one again, so the order
        // of these steps matters.
        Extensions.ComponentExtensions.Hide(v_Container_Reroll);
        Extensions.ComponentExtensions.Hide(v_Button_Start);
        Extensions.ComponentExtensions.Hide(v_HeroDisplays);

        // Registers EventWhenTalkboxIsFinished as the talkbox's finish callback. Both the
        // barkeeper talk and the quest giver talk come back through it.
        v_Talkbox.BeginSequence(null, new Talkbox.AdvanceHandler(EventWhenTalkboxIsFinished), null);

        SpawnBarkeeper();

        // Sparks effect reused by BuyDrink for every hero each time a drink is bought.
        m_DrinkEffect = new EffectSet(EffectTypes.eEffectTypesImpact.Sparks, EffectTypes.eEffectSounds.None, EffectTypes.eEffectTypesProjectile.None, EffectTypes.eEffectSounds.None, -1f);

        foreach (PixelEffect effect in v_Effects)
        {
            Extensions.ComponentExtensions.Hide(effect);
        }

        m_IndexesOfBarkeeperSentences = new List<int>();
        m_IndexesOfBandSentences = new List<int>();

        v_SpeechBubbleBand.Initialize(null);

        audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Tavern);

        // In crossover mode, refreshes the hero menu after the hides above. A reroll skips the
        // welcome popup and starts the idle cycle at once; otherwise the cycle waits for
        // EventPopupWelcomeButtonOK.
        if (v_IsCrossOver)
        {
            UpdateHeroDisplaysAndMenu_CrossOver();
            if (m_IsRerolling)
            {
                v_Popup_Welcome.Close(true);
                m_BandPhase = BandPhase.Ready;
                m_TimerIdleAction.Start();
            }
            else
            {
                v_Popup_Welcome.Open(true);
            }
        }
        else
        {
            v_Popup_Welcome.Close(true);
        }

        // Consumed here, so only the first tavern load after a reroll regenerates the roster.
        m_IsRerolling = false;

        // The rename button is hidden on mobile; EventPopupChangeHeroName also returns early
        // there.
        Extensions.ComponentExtensions.SetVisible(v_Button_ChangeHeroName, !Application.isMobilePlatform);
    }

    private void DoStuffAtStartUpCrossOver()
    {
        // In the editor the tavern can be opened with no run; a Campaign1 save is created so
        // GameState.CurrentRun is non-null for the hiring code below.
        if (Application.isEditor && GameState.CurrentRun == null)
        {
            GameState.CreateSaveData(SaveData.eCampaigns.Campaign1);
        }

        m_BehaviorsHiredHeroes = new List<BehaviorTavernHero>();
        m_BehaviorsUnhiredHeroes = new List<BehaviorTavernHero>();

        // Must run before the timers and menu updates, because it creates m_HeroesToHire,
        // m_BehaviorQueue and m_BehaviorTavernHeroes, which those read.
        InitiateHirableHeroes();

        m_BandPhase = BandPhase.Ready;

        // One-shot timers, created stopped. The idle timer spaces out hero idle actions, and the
        // NPC timer delays the quest giver after the heroes have left.
        m_TimerIdleAction = new Timer(Timer.eTimerModes.Once, IDLE_ACTION_DELAY, false);
        m_TimerNpcAppears = new Timer(Timer.eTimerModes.Once, WAITING_BEFORE_NPC_APPEARS, false);

        Extensions.ComponentExtensions.SetText(v_Button_PopupPause_ExitGame, GetLocalizedText(EnumKey.Tavern_Button_Exit));

        Extensions.ComponentExtensions.Hide(v_Container_InterfaceDecision);

        m_State = TavernState.Default;

        // The quest giver is spawned at the door position and hidden; PreparingUpdate shows it and
        // makes it walk in once the party is seated.
        m_QuestGiver = PrefabManager.Spawn(v_PrefabManager.v_Prefab_NPC).GetComponent<NPC>();

        Extensions.ComponentExtensions.SetLocalPosition(m_QuestGiver, BehaviorTavernHero.DOOR_X, 99f, BehaviorTavernHero.DEPTH);
        m_QuestGiver.Setup(GameState.GetNpcData(NpcDatabase.Npc.TavernQuestGiver.ToString()), false, 0f, 0f);
        m_QuestGiver.SetFacing(eDirections.Left);
        Extensions.ComponentExtensions.Hide(m_QuestGiver);
        Extensions.ComponentExtensions.Hide(v_BackgroundDialog);

        UpdateHeroDisplaysAndMenu_CrossOver();
    }

    /// <summary>
    /// Kingdom mode: the current party's first three heroes walk in from the right and wait at
    /// HERO_WAIT_X, and RunScreen starts in SelectingHeroes, which opens the drink menu once they
    /// stop.
    /// </summary>
    private void DoStuffAtStartUpKingdom()
    {
        BehaviorTavernHero.ClearSpots();
        m_State = TavernState.SelectingHeroes;
        Extensions.ComponentExtensions.Hide(v_Container_InterfaceDecision);
        Extensions.ComponentExtensions.Hide(v_Container_InterfaceHeroSelection);
        m_BehaviorTavernHeroes = new List<BehaviorTavernHero>();
        InitializeHeroes();

        // Assumes the inherited heroes array holds at least three heroes.
        for (int i = 0; i < 3; i++)
        {
            CharacterHero hero = heroes[i];

            // Add the behavior script for how they wait in the tavern.
            hero.gameObject.AddComponent<BehaviorTavernHero>();
            hero.GetComponent<BehaviorTavernHero>().Initialize(i, BehaviorTavernHero.eHeroStates.Walking, true);

            // Assign the same behavior script as a reference in a list for initialization upon activation.
            m_BehaviorTavernHeroes.Add(hero.GetComponent<BehaviorTavernHero>());

            // Staggered start positions: hero 0 at 280, hero 1 at 296, hero 2 at 312, each walking
            // left to 120, 180 and 240.
            Extensions.ComponentExtensions.SetLocalX(hero, 280f + 16f * i);
            m_BehaviorTavernHeroes[i].InitTransitioning(HERO_WAIT_X[i], BehaviorTavernHero.eStaticBehaviorsForUpdate.Waiting);

            hero.HitAnimation.Initialize(hero);
            hero.SetItemsVisible(false);
            hero.SetPassiveItemsVisible(false);
            hero.AddAnimationBehavior();
            hero.AddMoveBehavior();
        }

        v_DoorBottom.Close();

        // Records are saved on entry only when no checkpoint is set.
        if (checkpoint == null)
        {
            SaveManager.SaveRecords();
        }
    }

    public override void WriteCheckpoint(EncryptedWriter writer)
    {
        // Stores the tavern mode into Town.CurrentCampaign instead of writing to the writer: COUNT
        // marks crossover and CampaignKingdomMode marks kingdom mode.
        if (v_IsCrossOver)
        {
            Town.CurrentCampaign = Town.eCampaigns.COUNT;
        }
        else
        {
            Town.CurrentCampaign = Town.eCampaigns.CampaignKingdomMode;
        }
    }

    protected override void OnScreenExit()
    {
        SaveManager.SaveStats();
    }

    /// <summary>
    /// Spawns the one barkeeper at a fixed spot facing right. The list form is read everywhere
    /// through First, so the first entry is the barkeeper that talks.
    /// </summary>
    private void SpawnBarkeeper()
    {
        m_BarKeepers = new List<NPC>();
        NPC barkeeper = PrefabManager.Spawn(v_PrefabManager.v_Prefab_NPC).GetComponent<NPC>();
        Extensions.ComponentExtensions.SetLocalPosition(barkeeper, 38f, 100f, 160f);
        barkeeper.Setup(GameState.GetNpcData(NpcDatabase.Barkeeper), false, 0f, 0f);
        barkeeper.SetFacing(eDirections.Right);
        barkeeper.StayInPlace();

        m_BarKeepers.Add(barkeeper);
    }

    //

    protected override void RunScreen()
    {
        switch (m_State)
        {
            case TavernState.Default:
                ReadyForSelectionUpdate();
                break;

            case TavernState.Preparing:
                PreparingUpdate();
                break;

            case TavernState.Talking:
                UpdateNpcTalk();
                break;

            case TavernState.SelectingHeroes:
                // Waits on the first hero only. Once it stops walking, ShowDrinkContainer switches
                // the state to Decision, so this branch runs until that hero stops.
                if (!Extensions.ComponentExtensions.First<BehaviorTavernHero>(m_BehaviorTavernHeroes).IsMoving())
                {
                    ShowDrinkContainer();
                }
                break;

            case TavernState.Decision:
                // While no talk is running, keeps the barkeeper's speech bubble shown so the
                // player sees the menu prompt.
                if (!v_Talkbox.HasLines())
                {
                    m_KeeperSpeechBubble = Extensions.ComponentExtensions.First<NPC>(m_BarKeepers).v_SpeechBubble;
                    if (!m_KeeperSpeechBubble.IsVisible())
                    {
                        m_KeeperSpeechBubble.Show(Extensions.ComponentExtensions.First<NPC>(m_BarKeepers), 0f);
                    }
                }
                break;

            case TavernState.Drinking:
                // Drinking lasts a single frame: BuyDrink hides the menu, and this call rebuilds
                // it with the new gold and prices and returns to Decision.
                ShowDrinkContainer();
                break;

            case TavernState.Dispatching:
                // Each hero that has reached the door first opens the bottom door. Only after the
                // door is open and still is the hero hidden and removed, with i-- so the next
                // entry isn't skipped after RemoveAt.
                for (int i = 0; i < m_BehaviorTavernHeroes.Count; i++)
                {
                    if (!m_BehaviorTavernHeroes[i].IsMoving())
                    {
                        if (!v_DoorBottom.IsOpen())
                        {
                            v_DoorBottom.Open();
                        }
                        else if (!v_DoorBottom.IsMoving())
                        {
                            Extensions.ComponentExtensions.Hide(m_BehaviorTavernHeroes[i]);
                            m_BehaviorTavernHeroes.RemoveAt(i);
                            i--;
                        }
                    }
                }

                // After the last hero is removed, closes the door and leaves for town only once it
                // has finished closing.
                if (Extensions.ComponentExtensions.IsEmpty<BehaviorTavernHero>(m_BehaviorTavernHeroes))
                {
                    if (v_DoorBottom.IsOpen())
                    {
                        v_DoorBottom.Close();
                    }
                    else if (!v_DoorBottom.IsMoving())
                    {
                        FadeToScene(eScenes.eSceneTown, false, Fading.eFadingColors.Black, 0f);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame update in crossover Default state: keeps the popup and hero displays in sync and
    /// runs the idle cycle, where one hero at a time does an idle action after IDLE_ACTION_DELAY.
    /// </summary>
    private void ReadyForSelectionUpdate()
    {
        // Rewrites the name every frame while the info popup is open, so a rename done in the
        // rename popup shows once that popup closes.
        if (Extensions.ComponentExtensions.IsVisible(v_Popup_HeroInfo) && !v_Popup_HeroRename.IsOpen() && m_CurrentlySelectedHero != null)
        {
            v_Popup_Textmeshs[0].SetText(m_CurrentlySelectedHero.GetName());
        }

        // Display slot i shows hired hero i; slots beyond the hired count are cleared, for example
        // with two hires the third display is empty.
        for (int i = 0; i < v_HeroDisplays.Length; i++)
        {
            if (i < m_HeroesToHire.Count)
            {
                v_HeroDisplays[i].SetHero(m_HeroesToHire[i]);
            }
            else
            {
                v_HeroDisplays[i].Clear();
            }
        }

        switch (m_BandPhase)
        {
            case BandPhase.Ready:
                // An idle action starts only when the timer has elapsed and neither the
                // barkeeper's nor the band's bubble is visible, so idle actions never overlap the
                // talk bubbles.
                if (m_TimerIdleAction.IsFinished())
                {
                    if (m_KeeperSpeechBubble == null || !m_KeeperSpeechBubble.IsVisible())
                    {
                        if (!v_SpeechBubbleBand.IsVisible())
                        {
                            m_BehaviorQueue[0].DoIdleAction();
                            m_BandPhase = BandPhase.Busy;
                        }
                    }
                }
                break;

            case BandPhase.Busy:
                // When the head hero is done it is dropped. An emptied queue is refilled with
                // every hero in shuffled order, so the first action is always hero 0 and later
                // ones come in shuffled rounds.
                if (!m_BehaviorQueue[0].IsBusy())
                {
                    m_BehaviorQueue.RemoveAt(0);

                    if (m_BehaviorQueue.Count == 0)
                    {
                        RefillBehaviorQueue();
                    }

                    m_BandPhase = BandPhase.Ready;
                    m_TimerIdleAction.Start();
                }
                break;
        }
    }

    /// <summary>
    /// Per-frame update in Preparing. The queue changes one hero at a time to hired or unhired;
    /// unhired heroes leave through the top door and hired heroes take seats. Then the bottom door
    /// opens and the quest giver is brought in.
    /// </summary>
    private void PreparingUpdate()
    {
        // The next hero in the queue only switches display state after the current one stops being
        // busy, which plays the hire and dismiss animations one after another.
        if (m_BehaviorQueue.Count > 0 && !m_BehaviorQueue[0].IsBusy())
        {
            m_BehaviorQueue.RemoveAt(0);

            if (m_BehaviorQueue.Count > 0)
            {
                ChangeHeroDisplayStates(m_BehaviorQueue[0]);
            }
        }

        if (m_BehaviorsUnhiredHeroes.Count > 0)
        {
            for (int i = 0; i < m_BehaviorsUnhiredHeroes.Count; i++)
            {
                // An arrived unhired hero opens the top door. It is hidden only once the door has
                // stopped moving and the hero is no longer queued, so every queued hero plays its
                // state change before it disappears.
                if (m_BehaviorsUnhiredHeroes[i].HasArrived())
                {
                    if (!v_DoorTop.IsOpen())
                    {
                        v_DoorTop.Open();
                    }
                    else if (!v_DoorTop.IsMoving() && !m_BehaviorQueue.Contains(m_BehaviorsUnhiredHeroes[i]))
                    {
                        Extensions.ComponentExtensions.Hide(m_BehaviorsUnhiredHeroes[i]);
                        m_BehaviorsUnhiredHeroes.RemoveAt(i);
                        i--;
                    }
                }
            }
        }
        else if (v_DoorTop.IsOpen())
        {
            v_DoorTop.Close();
        }

        // Counts down from the number of hired heroes; each one that has arrived calls TakePlace
        // every frame, and any left over means someone is still walking.
        int heroesWalkingToSeat = m_BehaviorsHiredHeroes.Count;
        for (int i = 0; i < m_BehaviorsHiredHeroes.Count; i++)
        {
            if (m_BehaviorsHiredHeroes[i].HasArrived())
            {
                m_BehaviorsHiredHeroes[i].TakePlace();
                heroesWalkingToSeat--;
            }
        }

        // The bottom door opens only when every unhired hero is gone, every hired hero is seated,
        // the top door is shut and still, and the queue is empty.
        if (m_BehaviorsUnhiredHeroes.Count == 0 && heroesWalkingToSeat == 0 && !v_DoorBottom.IsOpen() && !v_DoorTop.IsOpen() && !v_DoorTop.IsMoving() && m_BehaviorQueue.Count == 0)
        {
            v_DoorBottom.Open();
        }

        // Heroes are gone, show NPC

        if (m_BehaviorsUnhiredHeroes.Count == 0 && heroesWalkingToSeat == 0 && v_DoorBottom.IsOpen() && !v_DoorBottom.IsMoving() && !m_TimerNpcAppears.IsActive() && !m_TimerNpcAppears.IsFinished())
        {
            Extensions.ComponentExtensions.Show(m_QuestGiver);
            m_TimerNpcAppears.Start();
        }

        // After WAITING_BEFORE_NPC_APPEARS the quest giver walks to NPC_TALK_X and the state moves
        // to Talking. The timer is restarted, so IsFinished is false again and this block doesn't
        // run twice.
        if (m_TimerNpcAppears.IsFinished())
        {
            m_QuestGiver.WalkTo(NPC_TALK_X, 3f);
            m_State = TavernState.Talking;
            m_TimerNpcAppears.StartNew(3f, 0f);
        }
    }

    private void UpdateNpcTalk()
    {
        // Starts the quest talk once the quest giver stands still. When it ends,
        // EventWhenTalkboxIsFinished takes the non-Decision branch and sends the party to town.
        if (!m_QuestGiver.IsMoving() && !v_Talkbox.HasLines())
        {
            v_Talkbox.StartNpcTalk(m_QuestGiver, Talkbox.TalkSource.NpcQuestTalk, false);
        }
    }

    //

    private void InitiateHirableHeroes()
    {
        BehaviorTavernHero.ClearSpots();

        // How many heroes are there to hire?

        int numberOfHirableHeroes = HIREABLE_HEROES_PER_CAMPAIGN[(int)BattleLog.GetCurrentCampaign()];

        HeroLoadout[] loadoutsToHire = new HeroLoadout[numberOfHirableHeroes];
        Extensions.ComponentExtensions.ClearArray(loadoutsToHire);

        // Reusing the roster keeps the same offer across visits, for example in the first campaign
        // with 6 or more saved entries the first 6 are shown again. A reroll always falls through
        // to a fresh roll.
        if (BattleLog.GetRosterCount() >= numberOfHirableHeroes && !m_IsRerolling)
        {
            for (int i = 0; i < numberOfHirableHeroes; i++)
            {
                loadoutsToHire[i] = BattleLog.GetRosterEntry(i);
            }
        }
        else
        {
            BattleLog.ClearRoster();

            List<GameEnums.eHeroesClasses> availableHeroClasses = new List<GameEnums.eHeroesClasses>();

            for (int i = 0; i < (int)GameEnums.eHeroesClasses.COUNT; i++)
            {
                GameEnums.eHeroesClasses currentClass = (GameEnums.eHeroesClasses)i;

                if (BattleLog.IsClassUnlocked(currentClass))
                {
                    availableHeroClasses.Add(currentClass);

                    // Shapeshifter goes into the pool three times in all, which raises its chance
                    // of being drawn and lets it appear more than once, since draws take the first
                    // entries after the shuffle.
                    if (currentClass == GameEnums.eHeroesClasses.Shapeshifter)
                    {
                        availableHeroClasses.Add(currentClass);
                        availableHeroClasses.Add(currentClass);
                    }
                }
            }

            Extensions.ComponentExtensions.Shuffle<GameEnums.eHeroesClasses>(availableHeroClasses);

            // Takes the first numberOfHirableHeroes entries of the shuffled pool, so the pool of
            // unlocked classes (with the Shapeshifter copies) must hold at least that many.
            for (int i = 0; i < loadoutsToHire.Length; i++)
            {
                loadoutsToHire[i] = GameState.CreateLoadout(availableHeroClasses[i]);
                BattleLog.AddToRoster(loadoutsToHire[i]);
            }
        }

        // Create the heroes

        m_HeroesCurrent = new List<CharacterHero>();
        m_BehaviorTavernHeroes = new List<BehaviorTavernHero>();
        m_BehaviorQueue = new List<BehaviorTavernHero>();
        m_HeroesToHire = new List<CharacterHero>();
        m_CurrentlySelectedHero = null;

        HeroProfile[] tavernHeroesProfiles = new HeroProfile[numberOfHirableHeroes];

        // The third argument of Initialize is true for the first ceil(n / 2) heroes: with 6 heroes
        // indices 0 to 2, with 7 indices 0 to 3 (3.5 rounds up to 4), with 8 indices 0 to 3.
        int indexHeroThatCanBeSelectedImmediately = Mathf.CeilToInt(numberOfHirableHeroes / 2f);

        for (int i = 0; i < numberOfHirableHeroes; i++)
        {
            tavernHeroesProfiles[i] = GameState.CreateProfile(loadoutsToHire[i]);
            m_HeroesCurrent.Add(GameState.SpawnHero(tavernHeroesProfiles[i], 0, false));
            CharacterHero hero = m_HeroesCurrent[i];
            hero.SetSelectorVisible(true);
            hero.SetSelectHandler(new CharacterHero.HeroSelectedHandler(EventSelectHero));
            hero.gameObject.AddComponent<BehaviorTavernHero>();
            hero.GetComponent<BehaviorTavernHero>().Initialize(i, BehaviorTavernHero.eHeroStates.AwaitingAssessment, i < indexHeroThatCanBeSelectedImmediately);
            m_BehaviorTavernHeroes.Add(hero.GetComponent<BehaviorTavernHero>());

            // Hides the first two active and first three passive item slots so items stay out of
            // sight while heroes stand in the tavern.
            for (int j = 0; j < 2; j++)
            {
                if (hero.ActiveItems[j] != null)
                {
                    Extensions.ComponentExtensions.Hide(hero.ActiveItems[j]);
                }
            }

            for (int j = 0; j < 3; j++)
            {
                if (hero.PassiveItems[j] != null)
                {
                    Extensions.ComponentExtensions.Hide(hero.PassiveItems[j]);
                }
            }
        }

        // Seeds the idle queue with hero 0 only; ReadyForSelectionUpdate refills it with all
        // heroes once that first action is done.
        m_BehaviorQueue.Add(m_BehaviorTavernHeroes[0]);

        SaveManager.SaveProgress();
    }

    /// <summary>
    /// Orders the chosen heroes, then rebuilds both GameState.CurrentRun.Heroes and the hired
    /// behavior list in that order, so run data, display slots and seat indices all match.
    /// </summary>
    private void SortAndStoreHiredHeroes()
    {
        for (int i = 0; i < m_HeroesToHire.Count; i++)
        {
            m_HeroesToHire[i].RecalculateStats();
        }

        // Sorts from high to low by Life, then physical defense, magical defense, Strength and
        // Dexterity, with each value cut to int. For example, Life 30 comes before Life 25; on
        // equal Life, physical defense 12 comes before 8.
        m_HeroesToHire.Sort(delegate (CharacterHero p1, CharacterHero p2)
        {
            int ret = ((int)p2.GetData().Life).CompareTo((int)p1.GetData().Life);

            if (ret == 0)
            {
                ret = ((int)p2.GetBasePhysicalDefense()).CompareTo((int)p1.GetBasePhysicalDefense());
            }

            if (ret == 0)
            {
                ret = ((int)p2.GetBaseMagicalDefense()).CompareTo((int)p1.GetBaseMagicalDefense());
            }

            if (ret == 0)
            {
                ret = ((int)p2.GetData().Strength).CompareTo((int)p1.GetData().Strength);
            }

            if (ret == 0)
            {
                ret = ((int)p2.GetData().Dexterity).CompareTo((int)p1.GetData().Dexterity);
            }

            return ret;
        });

        // The run's hero list is replaced, not merged. It always mirrors m_HeroesToHire, and hire
        // checks elsewhere count against it.
        GameState.CurrentRun.Heroes.Clear();

        for (int i = 0; i < m_HeroesToHire.Count; i++)
        {
            GameState.CurrentRun.Heroes.Add(m_HeroesToHire[i].GetData());
        }

        m_BehaviorsHiredHeroes.Clear();

        for (int i = 0; i < m_HeroesToHire.Count; i++)
        {
            m_BehaviorsHiredHeroes.Add(m_HeroesToHire[i].GetComponent<BehaviorTavernHero>());
        }
    }

    /// <summary>
    /// Called from the start button. It hides the hiring UI, queues unhired heroes to leave and
    /// hired heroes to walk to seats 0, 1 and 2 in sorted order, and hands control to
    /// PreparingUpdate.
    /// </summary>
    private void PositionHeroesForGoingToDungeon()
    {
        Extensions.ComponentExtensions.Hide(v_Button_Start);
        Extensions.ComponentExtensions.Hide(v_Container_InterfaceHeroSelection);

        for (int i = 0; i < v_Buttons_Unhire.Length; i++)
        {
            Extensions.ComponentExtensions.Hide(v_Buttons_Unhire[i]);
        }

        Extensions.ComponentExtensions.Show(v_BackgroundDialog);

        m_State = TavernState.Preparing;

        // The idle queue is reused here. Unhired heroes are queued before hired ones, so
        // dismissals play first, and every hero is interrupted so no idle action carries over.
        m_BehaviorQueue.Clear();
        for (int i = 0; i < m_BehaviorTavernHeroes.Count; i++)
        {
            if (!m_BehaviorsHiredHeroes.Contains(m_BehaviorTavernHeroes[i]))
            {
                m_BehaviorsUnhiredHeroes.Add(m_BehaviorTavernHeroes[i]);
            }

            m_BehaviorTavernHeroes[i].Interrupt();
        }

        for (int i = 0; i < m_BehaviorsUnhiredHeroes.Count; i++)
        {
            m_BehaviorsUnhiredHeroes[i].PrepareToLeave();
            m_BehaviorQueue.Add(m_BehaviorsUnhiredHeroes[i]);
        }

        for (int i = 0; i < m_BehaviorsHiredHeroes.Count; i++)
        {
            m_BehaviorsHiredHeroes[i].WalkToSeat(i);
            m_BehaviorQueue.Add(m_BehaviorsHiredHeroes[i]);
        }

        // Only the head of the queue switches state now; PreparingUpdate switches each following
        // hero as the one before it finishes.
        ChangeHeroDisplayStates(m_BehaviorQueue[0]);
        BehaviorTavernHero.ClearSpots();
    }

    private void RefillBehaviorQueue()
    {
        m_BehaviorQueue.Clear();

        for (int i = 0; i < m_BehaviorTavernHeroes.Count; i++)
        {
            m_BehaviorQueue.Add(m_BehaviorTavernHeroes[i]);
        }

        Extensions.ComponentExtensions.Shuffle<BehaviorTavernHero>(m_BehaviorQueue);
    }

    private void SetPartyAndGoToTown()
    {
        for (int i = 0; i < m_HeroesToHire.Count; i++)
        {
            m_HeroesToHire[i].ApplyClassBonuses();
            m_HeroesToHire[i].RestoreFullHealth();
        }

        GameState.SetParty(m_HeroesToHire);

        FadeToScene(eScenes.eSceneTown, false, Fading.eFadingColors.Black, 0f);
    }

    /// <summary>
    /// Plays the hired or unhired transition for a hero, depending on whether it is in the sorted
    /// hired list.
    /// </summary>
    private void ChangeHeroDisplayStates(BehaviorTavernHero theCorrectHero)
    {
        if (m_BehaviorsHiredHeroes.Contains(theCorrectHero))
        {
            theCorrectHero.BecomeHired();
        }
        else
        {
            theCorrectHero.BecomeUnhired();
        }
    }

    /// <summary>
    /// Called after every change to the hires. It re-sorts and stores them, closes the info popup,
    /// clears the selection, and shows either the reroll box (fewer than three hired) or the start
    /// button (three hired).
    /// </summary>
    private void UpdateHeroDisplaysAndMenu_CrossOver()
    {
        SortAndStoreHiredHeroes();
        v_Popup_HeroInfo.Close(false);

        // Set to null because you can specifically address the hero even after the popup closes.
        // In some methods you need to do a null check.

        if (m_CurrentlySelectedHero != null)
        {
            m_CurrentlySelectedHero = null;
        }

        // Configure rerolling heroes display

        if (GameState.CurrentRun.Heroes.Count < 3)
        {
            Extensions.ComponentExtensions.Show(v_Container_Reroll);
            Extensions.ComponentExtensions.Hide(v_Button_Start);
            // Shows the remaining reroll count, and button 1 of the reroll container is enabled
            // only while that count is above zero.
            v_Container_Reroll.GetTextMesh(0).SetText(GetLocalizedText(EnumKey.GUI_TV_T_Reroll) + ": " + BattleLog.GetRerollCount().ToString() + "x");
            Extensions.ComponentExtensions.SetEnabled(v_Container_Reroll.GetButton(1), BattleLog.GetRerollCount() > 0, true);
        }
        else
        {
            Extensions.ComponentExtensions.Hide(v_Container_Reroll);
            Extensions.ComponentExtensions.Show(v_Button_Start);
        }
        RefreshUI();
    }

    /// <summary>
    /// Hides the barkeeper bubble and drink menu, then runs either the barkeeper's talk or a
    /// one-line refusal message in the talkbox; both end in EventWhenTalkboxIsFinished.
    /// </summary>
    private void StartBarTalk(bool refuseDrink = false)
    {
        if (m_KeeperSpeechBubble != null)
        {
            m_KeeperSpeechBubble.HideDialog();
        }

        Extensions.ComponentExtensions.Hide(v_Container_InterfaceDecision);

        if (!refuseDrink)
        {
            v_Talkbox.StartNpcTalk(Extensions.ComponentExtensions.First<NPC>(m_BarKeepers), Talkbox.TalkSource.NpcTalk, false);
        }
        else
        {
            v_Talkbox.ShowMessage(Extensions.ComponentExtensions.First<NPC>(m_BarKeepers).GetName(), GetLocalizedText(EnumKey.Tavern_DrinkRefuseMessage), false);
        }
    }

    /// <summary>
    /// Shared finish callback for the talkbox. In Decision it comes back from barkeeper talk and
    /// reopens the drink menu; in any other state it ends the quest giver talk and leaves for town.
    /// </summary>
    private void EventWhenTalkboxIsFinished()
    {
        if (m_State == TavernState.Decision)
        {
            // A negative reply index makes the barkeeper talks restart from 0 before progress is
            // saved.
            if (BattleLog.barkeeperReplyIndex < 0)
            {
                BattleLog.RestartTalks();
                BattleLog.barkeeperReplyIndex = 0;
            }

            SaveManager.SaveProgress();
            ShowDrinkContainer();
        }
        else
        {
            GameState.TakeQuest(NpcDatabase.Npc.TavernQuestGiver);
            SetPartyAndGoToTown();
        }
    }

    /// <summary>
    /// Enters Decision and rebuilds the drink menu with current gold, the total drinks bought, and
    /// four drink buttons enabled only when affordable.
    /// </summary>
    private void ShowDrinkContainer()
    {
        m_State = TavernState.Decision;

        Extensions.ComponentExtensions.Show(v_Container_InterfaceDecision);
        Extensions.ComponentExtensions.Hide(v_Container_InterfaceHeroSelection);

        v_Textmesh_Gold.SetText(GameUtils.FormatThousands(GameState.CurrentRun.GetGold()));
        v_Textmesh_DrinkCount.SetText(GetLocalizedText(EnumKey.Graveyard_Stat_Drinks) + ":\n" + GameUtils.FormatThousands(GameState.CurrentRun.SumDrinksBought()));

        // Interface
        for (int i = 0; i < 4; i++)
        {
            // Drink names use consecutive localization keys starting at Tavern_Drink_1, so button
            // i shows drink i with its scaled price.
            Extensions.ComponentExtensions.SetText(v_Container_InterfaceDecision.GetButton(i), GetLocalizedText(EnumKey.Tavern_Drink_1 + i) + "\n   ||" + GetDrinkPrice(i).ToString());

            // Available gold has higher/equal value than the costs
            if (GameState.CurrentRun.GetGold() >= GetDrinkPrice(i))
            {
                Extensions.ComponentExtensions.SetColor(v_Container_InterfaceDecision.GetButton(i), GameUtils.PaleYellow);
                Extensions.ComponentExtensions.SetEnabled(v_Container_InterfaceDecision.GetButton(i), true, true);
            }
            else   // Not enough gold
            {
                Extensions.ComponentExtensions.SetColor(v_Container_InterfaceDecision.GetButton(i), Color.red);
                Extensions.ComponentExtensions.SetEnabled(v_Container_InterfaceDecision.GetButton(i), false, true);
            }
        }
    }

    /// <summary>
    /// Sends every hero on screen back toward the door; the Dispatching branch of RunScreen then
    /// hides them and changes scene.
    /// </summary>
    private void StartLeaving()
    {
        m_State = TavernState.Dispatching;

        Extensions.ComponentExtensions.Hide(v_Container_InterfaceDecision);

        for (int i = 0; i < m_BehaviorTavernHeroes.Count; i++)
        {
            m_BehaviorTavernHeroes[i].InitTransitioning(BehaviorTavernHero.DOOR_X, BehaviorTavernHero.eStaticBehaviorsForUpdate.Waiting);
        }
    }

    /// <summary>
    /// Spends the scaled price when there is enough gold, counts the drink by its index, saves, and
    /// checks achievements. It then plays sparks over each living hero and enters Drinking so the
    /// menu is rebuilt next frame. Without enough gold nothing happens.
    /// </summary>
    private void BuyDrink(int index)
    {
        int price = GetDrinkPrice(index);

        if (GameState.CurrentRun.GetGold() >= price)
        {
            GameState.CurrentRun.SpendGold(price);
            GameState.CurrentRun.DrinksBought[index]++;
            SaveManager.SaveRecords();
            BattleLog.UpdateAchievements();

            // Uses v_Effects[i] for heroes[i], so v_Effects needs at least as many entries as
            // heroes; the sparks sit 20 units above each hero.
            for (int i = 0; i < heroes.Length; i++)
            {
                CharacterHero hero = heroes[i];
                if (hero.IsAlive())
                {
                    v_Effects[i].ShowAt(Extensions.ComponentExtensions.GetLocalPosition(hero).x, Extensions.ComponentExtensions.GetLocalPosition(hero).y + 20f, m_DrinkEffect, 0f);
                }
            }

            audioControl.PlayMenuSound(AudioControl.eSoundsMenu.TavernDrink);
            Extensions.ComponentExtensions.Hide(v_Container_InterfaceDecision);
            m_State = TavernState.Drinking;
        }
    }

    /// <summary>
    /// Shows a random barkeeper line when the barkeeper is clicked, in crossover mode only and not
    /// while that bubble is already shown. It also interrupts the hero whose idle action is
    /// running.
    /// </summary>
    private void ShowBarkeeperBubble()
    {
        // && binds before ||, so this returns either outside crossover mode or when the keeper's
        // bubble is already the current one and visible.
        if (!v_IsCrossOver || m_KeeperSpeechBubble == Extensions.ComponentExtensions.First<NPC>(m_BarKeepers).v_SpeechBubble && m_KeeperSpeechBubble.IsVisible())
        {
            return;
        }

        m_KeeperSpeechBubble = Extensions.ComponentExtensions.First<NPC>(m_BarKeepers).v_SpeechBubble;

        // Deck refill: with v_CurrentIndexBarkeeper at 2 the deck becomes 0 and 1 in random order,
        // and PopLast takes one per click until it is empty.
        if (Extensions.ComponentExtensions.IsEmpty<int>(m_IndexesOfBarkeeperSentences))
        {
            for (int i = 0; i < v_CurrentIndexBarkeeper; i++)
            {
                m_IndexesOfBarkeeperSentences.Add(i);
            }

            Extensions.ComponentExtensions.Shuffle<int>(m_IndexesOfBarkeeperSentences);
        }

        m_KeeperSpeechBubble.ShowText(GetLocalizedText(EnumKey.Tavern_Barkeeper_1 + Extensions.ComponentExtensions.PopLast<int>(m_IndexesOfBarkeeperSentences)), 2.5f, 0f);

        if (m_BehaviorQueue != null && !Extensions.ComponentExtensions.IsEmpty<BehaviorTavernHero>(m_BehaviorQueue))
        {
            m_BehaviorQueue[0].Interrupt();
        }
    }

    /// <summary>
    /// Band version of the barkeeper bubble, drawn from its own shuffled deck of
    /// v_CurrentIndexMusicians lines. It has no mode check, and the visible bubble blocks idle
    /// actions in ReadyForSelectionUpdate.
    /// </summary>
    private void TriggerNPCBandSpeechBubble()
    {
        if (v_SpeechBubbleBand.IsVisible())
        {
            return;
        }

        if (Extensions.ComponentExtensions.IsEmpty<int>(m_IndexesOfBandSentences))
        {
            for (int i = 0; i < v_CurrentIndexMusicians; i++)
            {
                m_IndexesOfBandSentences.Add(i);
            }

            Extensions.ComponentExtensions.Shuffle<int>(m_IndexesOfBandSentences);
        }

        v_SpeechBubbleBand.ShowText(GetLocalizedText(EnumKey.Tavern_Band_1 + Extensions.ComponentExtensions.PopLast<int>(m_IndexesOfBandSentences)), 2.5f, 0f);

        if (m_BehaviorQueue != null && !Extensions.ComponentExtensions.IsEmpty<BehaviorTavernHero>(m_BehaviorQueue))
        {
            m_BehaviorQueue[0].Interrupt();
        }
    }

    /// <summary>
    /// Shows skill index in the detail display and moves the marker to that skill's popup position;
    /// it does nothing unless a hero is selected and the info popup is visible.
    /// </summary>
    private void HighlightChosenSkill(int index, bool playSound = true)
    {
        if (m_CurrentlySelectedHero == null || !Extensions.ComponentExtensions.IsVisible(v_Popup_HeroInfo))
        {
            return;
        }

        v_DisplaySkill.ShowItem(m_CurrentlySelectedHero.ActiveSkills[index], m_CurrentlySelectedHero, ItemDisplay.eDisplayModes.eComplete);
        Extensions.ComponentExtensions.SetLocalPosition(v_SelectedSkillMarker, v_HeroSkillsPopupPositions[index].x, v_HeroSkillsPopupPositions[index].y);

        if (playSound)
        {
            audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Click);
        }
    }

    //

    private int GetDrinkPrice(int index)
    {
        return GameUtils.RoundToInt(GameBalance.GetBonusRate() * DRINK_PRICES[index]);
    }

    //

    protected override void EventSelectHero(CharacterHero hero)
    {
        if (m_State != TavernState.Default)
        {
            return;
        }

        m_CurrentlySelectedHero = hero;
        DisplayInfoWhenHeroIsSelected(m_CurrentlySelectedHero);
    }

    /// <summary>
    /// Fills the info popup for a hero: the hire button state, portrait, name, race, class, class
    /// bonuses, notes and attributes. It moves the hero's active skills onto the popup and
    /// highlights the first skill without a sound.
    /// </summary>
    private void DisplayInfoWhenHeroIsSelected(CharacterHero hero)
    {
        // A hero not yet hired gets an enabled Hire button only while fewer than three are hired;
        // a hired hero gets a disabled Already Hired button.
        if (!GameState.CurrentRun.Heroes.Contains(hero.GetData()) && !m_HeroesToHire.Contains(hero))
        {
            Extensions.ComponentExtensions.SetText(v_Button_Popup_Hire, GetLocalizedText(EnumKey.Tavern_Button_Hire));
            Extensions.ComponentExtensions.SetEnabled(v_Button_Popup_Hire, (GameState.CurrentRun.Heroes.Count < 3), true);
        }
        else
        {
            Extensions.ComponentExtensions.SetText(v_Button_Popup_Hire, GetLocalizedText(EnumKey.Tavern_Button_AlreadyHired));
            Extensions.ComponentExtensions.SetEnabled(v_Button_Popup_Hire, false, true);
        }

        v_Popup_HeroInfo.Open();

        v_HeroPortraitOnPopup.spriteId = hero.GetPortraitSpriteId();

        v_Popup_Textmeshs[0].text = hero.GetName();
        v_Popup_Textmeshs[1].text = hero.GetRaceName();
        v_Popup_Textmeshs[2].text = hero.GetClassName();
        v_Popup_Textmeshs[3].text = string.Empty;

        for (int i = 0; i < hero.GetData().ClassBonuses.Length; i++)
        {
            // Each class bonus line reads as the skill name followed by its level and a plus sign
            // in brackets, for example a level 3 bonus shows "(3+)".
            v_Popup_Textmeshs[3].text += NameFormatter.FormatSkillName(hero.GetData().ClassBonuses[i].Skill, hero.GetGender());
            v_Popup_Textmeshs[3].text += " (" + hero.GetData().ClassBonuses[i].Level.ToString() + "+) ";
            v_Popup_Textmeshs[3].text += "\n";
        }

        for (int i = 0; i < hero.GetData().Notes.Length; i++)
        {
            v_Popup_Textmeshs[3].text += hero.GetData().Notes[i] + " ";
        }

        // Attributes

        for (int i = 0; i < v_Popup_Textmeshs_Attributes.Length; i++)
        {
            if (hero.IsShapeshifter())
            {
                v_Popup_Textmeshs_Attributes[i].text = "?";
                v_Popup_Gauges_Attributes[i].SetValue(0);
            }
            else
            {
                v_Popup_Textmeshs_Attributes[i].text = hero.GetAttribute((eHeroAttributes)i).ToString();
                v_Popup_Gauges_Attributes[i].SetValue(hero.GetAttribute((eHeroAttributes)i));
            }
        }

        // Hides every tavern hero's items first, so only the selected hero's skills, reparented
        // below, show on the popup.
        foreach (CharacterHero h in m_HeroesCurrent)
        {
            h.SetItemsVisible(false);
        }

        for (int i = 0; i < hero.ActiveSkills.Length; i++)
        {
            Extensions.ComponentExtensions.SetParent(hero.ActiveSkills[i], v_Popup_HeroInfo);
            Extensions.ComponentExtensions.SetLocalPosition(hero.ActiveSkills[i], v_HeroSkillsPopupPositions[i]);
            Extensions.ComponentExtensions.Show(hero.ActiveSkills[i]);

            v_TextmeshHeroSkillNames[i].text = hero.ActiveSkills[i].GetDescription(true);
            v_TextmeshHeroSkillNames[i].Commit();
        }

        // tk2d text meshes only rebuild their geometry on Commit, so each changed field is
        // committed after its text is set.
        for (int i = 0; i < v_Popup_Textmeshs.Length; i++)
        {
            v_Popup_Textmeshs[i].Commit();
        }

        for (int i = 0; i < v_Popup_Textmeshs_Attributes.Length; i++)
        {
            v_Popup_Textmeshs_Attributes[i].Commit();
        }

        HighlightChosenSkill(0, false);
    }

    public void EventSelectSkill1()
    {
        HighlightChosenSkill(0, true);
    }

    public void EventSelectSkill2()
    {
        HighlightChosenSkill(1, true);
    }

    public void EventPopupBack()
    {
        v_Popup_HeroInfo.Close(false);
        m_CurrentlySelectedHero = null;
    }

    /// <summary>
    /// Adds the selected hero only when fewer than three are hired and it is not already hired,
    /// then always refreshes, which also closes the popup. It needs a selected hero, since GetData
    /// is called on it.
    /// </summary>
    public void EventPopupHire()
    {
        if (GameState.CurrentRun.Heroes.Count < 3 && !GameState.CurrentRun.Heroes.Contains(m_CurrentlySelectedHero.GetData()) && !m_HeroesToHire.Contains(m_CurrentlySelectedHero))
        {
            m_HeroesToHire.Add(m_CurrentlySelectedHero);
        }

        UpdateHeroDisplaysAndMenu_CrossOver();
    }

    private void EventButtonStart()
    {
        PositionHeroesForGoingToDungeon();
    }

    /// <summary>
    /// Closing the welcome popup starts the idle cycle in the first tavern visit; after a reroll
    /// SetupScreen does this instead.
    /// </summary>
    public void EventPopupWelcomeButtonOK()
    {
        v_Popup_Welcome.Close(false);
        m_BandPhase = BandPhase.Ready;
        m_TimerIdleAction.Start();
    }

    /// <summary>
    /// Unhire buttons remove by slot in the sorted hired list, then re-sort and refresh the menu.
    /// </summary>
    public void EventButtonUnhire1()
    {
        m_HeroesToHire.RemoveAt(0);
        UpdateHeroDisplaysAndMenu_CrossOver();
    }

    public void EventButtonUnhire2()
    {
        m_HeroesToHire.RemoveAt(1);
        UpdateHeroDisplaysAndMenu_CrossOver();
    }

    public void EventButtonUnhire3()
    {
        m_HeroesToHire.RemoveAt(2);
        UpdateHeroDisplaysAndMenu_CrossOver();
    }

    /// <summary>
    /// In crossover mode, exit returns to the title menu; in kingdom mode it goes through
    /// EventButtonSaveAndExit.
    /// </summary>
    public void EventButtonExit()
    {
        if (v_IsCrossOver)
        {
            FadeToScene(eScenes.eSceneTitleMenu, false, Fading.eFadingColors.Black, 0f);
        }
        else
        {
            EventButtonSaveAndExit();
        }
    }

    /// <summary>
    /// Plays the toggle sound, starts the walk to the door, and saves records.
    /// </summary>
    public void EventButtonDecisionLeave()
    {
        audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
        StartLeaving();
        SaveManager.SaveRecords();
    }

    public void EventButtonDecisionTalk()
    {
        StartBarTalk(false);
    }

    public void EventButtonDecisionDrink1()
    {
        BuyDrink(0);
    }

    public void EventButtonDecisionDrink2()
    {
        BuyDrink(1);
    }

    public void EventButtonDecisionDrink3()
    {
        BuyDrink(2);
    }

    public void EventButtonDecisionDrink4()
    {
        BuyDrink(3);
    }

    public void EventBarkeeper()
    {
        ShowBarkeeperBubble();
    }

    public void EventBand()
    {
        TriggerNPCBandSpeechBubble();
    }

    /// <summary>
    /// Clicking a hero display opens the popup for the hired hero in that slot, only when the slot
    /// is filled.
    /// </summary>
    public void EventHeroDisplay1()
    {
        if (m_HeroesToHire.Count >= 1 && m_HeroesToHire[0] != null)
        {
            EventSelectHero(m_HeroesToHire[0]);
        }
    }

    public void EventHeroDisplay2()
    {
        if (m_HeroesToHire.Count >= 2 && m_HeroesToHire[1] != null)
        {
            EventSelectHero(m_HeroesToHire[1]);
        }
    }

    public void EventHeroDisplay3()
    {
        if (m_HeroesToHire.Count >= 3 && m_HeroesToHire[2] != null)
        {
            EventSelectHero(m_HeroesToHire[2]);
        }
    }

    /// <summary>
    /// Only allowed in Default. When GameState.TryReroll succeeds, the static flag is set and the
    /// tavern reloads, so InitiateHirableHeroes rolls a fresh roster and SetupScreen skips the
    /// welcome popup.
    /// </summary>
    public void EventButtonReroll()
    {
        if (m_State != TavernState.Default)
        {
            return;
        }

        if (GameState.TryReroll())
        {
            m_IsRerolling = true;
            FadeToScene(eScenes.eSceneTavern, false, Fading.eFadingColors.Black, 0f);
        }
    }

    public void EventPopupChangeHeroName()
    {
        // Loads progress first when achievements are not loaded yet, so the achievement condition
        // below can be found.
        if (!BattleLog.AreAchievementsLoaded())
        {
            SaveManager.LoadProgress();
        }

        AchievementCondition condition = BattleLog.GetAchievement(53);

        if (m_CurrentlySelectedHero == null || Application.isMobilePlatform || condition == null)
        {
            return;
        }

        // Opens the rename popup when the condition is unlocked. Otherwise the welcome popup's
        // first text mesh is overwritten with a refusal that names the achievement's title and
        // description, and that popup is reopened.
        if (condition.IsUnlocked())
        {
            v_Popup_HeroRename.ShowForHero(m_CurrentlySelectedHero);
        }
        else
        {
            string message = GetLocalizedText(EnumKey.Tavern_PopupChangeName_NotAllowed);
            message = message + ":\n\n\"" + condition.GetTitle() + "\"";
            message = message + "\n" + condition.GetDescription();
            v_Popup_Welcome.SlotContainer.GetTextMesh(0).SetText(message);
            v_Popup_Welcome.Open();
        }
    }
}
