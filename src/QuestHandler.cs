/*
 * QuestHandler tells the levels of an NPC's quest line: the reward tier reached
 * and the level its quest progress leads to.
 */

public class QuestHandler
{
    private NpcQuestState mQuestState;

    public QuestHandler(NpcQuestState questState)
    {
        mQuestState = questState;
    }

    public int GetCurrentLevel()
    {
        return mQuestState.GetRewardTier();
    }

    public int GetNextLevel()
    {
        return mQuestState.GetDialogIndex();
    }
}
