/*
 * Town is the scene between the buildings: it shows the party and leads to
 * the tavern, the temple, the library and the inventory. It also holds the
 * town's state that the other scenes set.
 */

using UnityEngine;
using Extensions;

public class Town : ScreenBase
{
    // Tavern: the hiring visit (COUNT) or a visit of the party in the kingdom
    public enum eCampaigns
    {
        CampaignKingdomMode,
        COUNT
    }

    // the building the party came from
    public enum eTownTokens
    {
        Library
    }

    public enum eTownStates
    {
        Templek
    }

    public static eCampaigns CurrentCampaign = eCampaigns.COUNT;
    public static eTownTokens s_eLastTownToken;
    public static eTownStates fCurrentTownState;

    public Talkbox v_Talkbox;
    public GameObject v_Container_Quest;            // accept or refuse the quest on offer
    public Popup v_Popup_Leave;                     // message, stay, go, end game
    public Shop v_Shop;                             // the blacksmith's

    private NPC m_QuestGiver;

    protected override void SetupScreen()
    {
        audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Town);

        InitializeHeroes();
        foreach (CharacterHero hero in heroes)
        {
            hero.AddAnimationBehavior();
        }
        RefreshItems(false);
        if (GameState.CurrentRun.BlacksmithStock == null)
        {
            ItemFactory.InitializeShop();
        }
        v_Shop.Hide();
        v_Container_Quest.Hide();

        v_Talkbox.BeginSequence(null, EventTalkingDone, null);
        m_QuestGiver = PrefabManager.Spawn(v_PrefabManager.v_Prefab_NPC).GetComponent<NPC>();
        m_QuestGiver.Setup(NpcDatabase.GetNpcData(NpcDatabase.Npc.TavernQuestGiver), false, 0f, 0f);
    }

    protected override void RunScreen()
    {
        // back from the inventory the blacksmith's shop opens again, as the library's does
        if (PreviousScene != eScenes.COUNT)
        {
            PreviousScene = eScenes.COUNT;
            EventButtonBlacksmith();
        }
    }

    // the quest giver's lines of the run's campaign (and those before) are all taken
    private static bool HasFinishedCampaign()
    {
        return NpcDatabase.GetNpcData(NpcDatabase.Npc.TavernQuestGiver).HasFinishedCampaign(GameState.CurrentRun.CurrentCampaign);
    }

    // while the party follows no quest, the quest giver offers the campaign's next one
    private static bool IsQuestOffered()
    {
        return GameState.CurrentRun.ActiveQuest == null && !HasFinishedCampaign();
    }

    public void EventButtonTavern()
    {
        FadeToScene(eScenes.eSceneTavern, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonTemple()
    {
        FadeToScene(eScenes.eSceneTemple, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonLibrary()
    {
        FadeToScene(eScenes.eSceneLibrary, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonInventory()
    {
        FadeToScene(eScenes.eSceneInventory, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonBlacksmith()
    {
        v_Shop.OpenShop(ref GameState.CurrentRun.BlacksmithStock, GetLocalizedText(EnumKey.Shop_Blacksmith), "NPC_TownBlacksmith_Idle_1");
    }

    protected override void EventSelectItem(Item item)
    {
        if (v_Shop.IsVisible())
        {
            v_Shop.EventSelectItem(item);
        }
    }

    // the quest giver tells the quest on offer (then it is accepted or refused), else greets
    public void EventButtonTalk()
    {
        if (IsQuestOffered())
        {
            v_Talkbox.StartNpcTalk(m_QuestGiver, Talkbox.TalkSource.NpcQuestTalk, false);
        }
        else
        {
            v_Talkbox.ShowMessage(m_QuestGiver.GetName(), m_QuestGiver.GetGreeting(), false);
        }
    }

    private void EventTalkingDone()
    {
        v_Container_Quest.SetActive(IsQuestOffered());
    }

    public void EventButtonQuestAccept()
    {
        v_Container_Quest.Hide();
        GameState.TakeQuest(NpcDatabase.Npc.TavernQuestGiver);
        SaveManager.SaveRecords();
    }

    public void EventButtonQuestRefuse()
    {
        v_Container_Quest.Hide();
    }

    // the way out: to the quest's destination; with the campaign's quests done, the end of the game
    public void EventButtonLeave()
    {
        v_Popup_Leave.Open();
        if (GameState.CurrentRun.ActiveQuest != null)
        {
            SetLeaveMessage(EnumKey.Town_PopupLeave_ToDestination, true, false);
        }
        else if (HasFinishedCampaign())
        {
            SetLeaveMessage(EnumKey.Town_PopupLeave_GameFinished, true, false);
        }
        else
        {
            SetLeaveMessage(EnumKey.Town_PopupLeave_NoQuest, false, false);
        }
    }

    private void SetLeaveMessage(EnumKey message, bool go, bool endGame)
    {
        v_Popup_Leave.SlotContainer.GetTextMesh(0).SetText(GetLocalizedText(message));
        v_Popup_Leave.SlotContainer.GetButton(2).SetVisible(go);
        v_Popup_Leave.SlotContainer.GetButton(3).SetVisible(endGame);
    }

    public void EventButtonPopupStay()
    {
        v_Popup_Leave.Close();
    }

    // to the inventory, from where the party sets out; the game finished, the end is asked for
    public void EventButtonPopupGo()
    {
        if (GameState.CurrentRun.ActiveQuest != null)
        {
            v_Popup_Leave.Close();
            FadeToScene(eScenes.eSceneInventory, false, Fading.eFadingColors.Black, 0f);
        }
        else if (HasFinishedCampaign())
        {
            SetLeaveMessage(EnumKey.Town_PopupLeave_FinallyEndGame, false, true);
        }
    }

    // the campaign is won
    public void EventButtonPopupEndGame()
    {
        v_Popup_Leave.Close();
        GameState.EndRun(SaveData.Difficulty.Normal);
    }
}
