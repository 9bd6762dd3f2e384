/*
 * NPC is a non-player character standing or walking in a scene: it knows its
 * data and quest state, speaks through its speech bubble and the talkbox.
 */

using UnityEngine;
using System.Collections.Generic;
using static DungeonRegistry;

/// <summary>
/// Wraps the NPC's table data, its quest state looked up in GameState by the data's Npc value, a
/// QuestHandler built on that state, and a BehaviorMove. Setup fills all four, so it must run
/// before any other member.
/// </summary>
public class NPC : MonoBehaviour
{
    /// <summary>
    /// The quest states that GetQuestState passes on from the NPC's quest state object.
    /// </summary>
    public enum NpcState
    {
        None,
        InQuest,
        QuestStarted,
        QuestInProgress,
        QuestCompleted,
        Finished,
        Rest,
        Replayable,
        Unreplayable
    }

    public SpeechBubble v_SpeechBubble;

    private NpcData mData;
    private NpcQuestState mQuestState;
    private QuestHandler mQuestHandler;
    private BehaviorMove mMove;

    // walkIn: the npc walks to x, arriving after duration seconds
    public void Setup(NpcData data, bool walkIn, float x, float duration)
    {
        mData = data;
        // The data is read here, so Setup needs a non-null NpcData.
        mQuestState = GameState.GetNpcQuestState(data.Npc);
        mQuestHandler = new QuestHandler(mQuestState);

        // Each Setup call adds another BehaviorMove component; InitComponent runs before WalkTo
        // may use it.
        mMove = gameObject.AddComponent<BehaviorMove>();
        mMove.InitComponent();

        if (walkIn)
        {
            // Without walkIn, x and duration go unused and the NPC stays where it was placed.
            WalkTo(x, duration);
        }
    }

    public void SetFacing(eDirections direction)
    {
        // Only Left flips the sprite; every other direction shows it unflipped.
        GetComponent<tk2dSprite>().FlipX(direction == eDirections.Left);
    }

    public void StayInPlace()
    {
        mMove.Stop();
    }

    public void WalkTo(float x, float duration)
    {
        mMove.MoveTo(x, duration);
    }

    public bool IsMoving()
    {
        return mMove.IsMoving();
    }

    public string GetName()
    {
        return mData.mFullName;
    }

    public string GetGreeting()
    {
        // GetGreeting and Talk read their lines from the quest state, not from the table's
        // greetings.
        return mQuestState.NextDialogLine();
    }

    public List<string> Talk()
    {
        return mQuestState.GetDialogLines();
    }

    public DialogueData GetScript()
    {
        DialogueData script = new DialogueData();
        script.d_Name = GetName();
        // An NPC with a quest offers its current quest line's dialogue options, any other NPC its
        // greetings.
        script.scriptedLines = mQuestState.HasQuest() ? mQuestState.GetQuestLine().possibleDialogueOptions : mData.greetings;
        return script;
    }

    public QuestHandler GetQuestHandler()
    {
        return mQuestHandler;
    }

    public NpcState GetQuestState()
    {
        return mQuestState.GetQuestState();
    }

    public string GetQuestName()
    {
        // Reads the label of the quest state's current quest line.
        return mQuestState.GetQuestLine().pcsLabel;
    }

    public eDungeons GetQuestDungeon()
    {
        return mQuestState.GetQuestDungeon();
    }

    public bool IsQuestPreview()
    {
        return mQuestState.ShowsQuestDialog();
    }
}
