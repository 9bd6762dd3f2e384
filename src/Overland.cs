/*
 * Overland is the scene of the journey to a dungeon (SceneOverland): the way
 * with its decorations moves under the party; on the way the party meets an
 * overland event, whose dialogue plays in the talkbox, and the answer's outcome
 * is applied (loot, or a battle in SceneBattle); arriving, the party enters the
 * first room of its quest's dungeon.
 */

using UnityEngine;
using Extensions;

public class Overland : ScreenBase
{
    public enum eTerrainTypes
    {
        Default
    }

    private enum eOverlandStates
    {
        Travelling,
        Talking,
        Looting,
        Arrived
    }

    public Transform v_Way;                     // moves under the party; the decorations and the event stand on it
    public OverlandDeco[] v_Decos;
    public OverlandEvent v_Event;
    public Talkbox v_Talkbox;
    public LootScreen v_Lootscreen;
    public Popup v_Popup_Inventory;             // the rest: its message, then its Break button (Continue closes it)

    // the monsters of the battle an event led to; after it the journey goes on without an event
    public static BossSet EventBattle = null;

    private static readonly float Direction = -1f;        // the way moves to the left as the party walks on
    private static readonly float TravelSpeed = 40f;
    private static readonly float EventDistance = 160f;   // the event comes into sight at the right edge
    private static readonly float JourneyLength = 480f;

    private eOverlandStates mState;
    private EventData.eEvents mEvent;
    private bool mEventDone;

    protected override void SetupScreen()
    {
        audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Overland);
        InitializeHeroes();
        v_Lootscreen.Initialize(heroes);
        v_Talkbox.BeginSequence(null, new Talkbox.AdvanceHandler(OnEventFinished), new Talkbox.OptionChosenHandler(OnOptionChosen));

        for (int i = 0; i < v_Decos.Length; i++)
        {
            v_Decos[i].SetParent(v_Way);
            v_Decos[i].Setup(i, Direction);
        }
        v_Event.SetParent(v_Way);

        mEventDone = (EventBattle != null);
        EventBattle = null;
        mEvent = (EventData.eEvents)RandomSource.RangeInt(0, (int)EventData.eEvents.COUNT);
        if (checkpoint != null)
        {
            ReadCheckpoint(checkpoint);
        }
        v_Event.Initialize(EventData.GetEvent(mEvent), Direction, EventDistance);
        v_Event.SetVisible(!mEventDone);
        mState = eOverlandStates.Travelling;
    }

    protected override void RunScreen()
    {
        if (GameUtils.pPause)
        {
            return;
        }

        switch (mState)
        {
            case eOverlandStates.Travelling:
                v_Way.TranslateX(Direction * TravelSpeed * Time.deltaTime);
                foreach (OverlandDeco deco in v_Decos)
                {
                    deco.RecycleIfOffscreen();
                }

                if (!mEventDone && v_Event.GetWorldX() <= 0f)
                {
                    mState = eOverlandStates.Talking;
                    v_Talkbox.StartDialogueOptions(v_Event.GetEventData(), -1);
                }
                else if (-v_Way.GetLocalPosition().x >= JourneyLength)
                {
                    Arrive();
                }
                break;

            case eOverlandStates.Looting:
                if (!v_Lootscreen.IsActive())
                {
                    mState = eOverlandStates.Travelling;
                }
                break;
        }
    }

    // the checkpoint keeps the journey's event and the way travelled
    public override void WriteCheckpoint(EncryptedWriter writer)
    {
        writer.Write(mEvent);
        writer.Write(mEventDone);
        writer.Write(v_Way.GetLocalPosition().x);
    }

    public override void ReadCheckpoint(EncryptedReader reader)
    {
        mEvent = reader.ReadEnum<EventData.eEvents>();
        mEventDone = reader.ReadBool();
        v_Way.SetLocalX(reader.ReadFloat());
    }

    protected override void OnScreenExit()
    {
        SaveManager.SaveStats();
    }

    // a rest on the way to the event: the inventory, from where the party sets out again (a new journey: so not
    // once the event is met)
    public void EventButtonInventory()
    {
        bool possible = (mState == eOverlandStates.Travelling && !mEventDone);
        v_Popup_Inventory.Open();
        v_Popup_Inventory.SlotContainer.GetTextMesh(0).SetText(GetLocalizedText(possible ? EnumKey.Overland_PopupInventory_Possible : EnumKey.Overland_PopupInventory_Impossible));
        v_Popup_Inventory.SlotContainer.GetButton(1).SetEnabled(possible);
    }

    public void EventPopupInventoryButtonBreak()
    {
        FadeToScene(eScenes.eSceneInventory, false, Fading.eFadingColors.Black, 0f);
    }

    private void OnOptionChosen(int option)
    {
        v_Event.SetChosenOption(option);
        BattleLog.RecordEvent(mEvent, option);
    }

    // the answer's lines are over: its outcome follows
    private void OnEventFinished()
    {
        mEventDone = true;
        mState = eOverlandStates.Travelling;
        ItemState outcome = v_Event.GetChosenOutcome();
        switch (outcome.ItemType)
        {
            case EventData.eItemTypes.Loot:
                if (v_Lootscreen.RollRoomLoot(outcome))
                {
                    v_Lootscreen.Show(true);
                    mState = eOverlandStates.Looting;
                }
                break;

            case EventData.eItemTypes.Battle:
                EventBattle = outcome.Enemies;
                FadeToScene(eScenes.eSceneBattle, false, Fading.eFadingColors.Black, 0f);
                break;
        }
    }

    // the party reaches its quest's dungeon and enters the first room
    private void Arrive()
    {
        mState = eOverlandStates.Arrived;
        GameState.CurrentRun.SetPendingEncounter(new DungeonSequence(GameState.CurrentRun.ActiveQuest.GetQuestDungeon()));
        GameState.CurrentRun.CurrentRoom = DialogSlot.Slot0;
        GameState.CurrentRun.Treasures.Add((TreasureData.eTreasureTypes)RandomSource.RangeInt(0, (int)TreasureData.eTreasureTypes.FAI + 1));
        GameState.EnterNextRoom(this);
    }
}
