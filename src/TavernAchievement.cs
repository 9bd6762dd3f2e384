/*
 * A repeatable, multi-stage achievement. Its progress is the barkeeper stories heard, recorded in
 * BattleLog, against the barkeeper's dialogue count. It overrides no Matches hook and no
 * IsComplete.
 */
using UnityEngine;

public class TavernAchievement : AchievementCondition
{
    public TavernAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader) { }

    public override bool IsRepeatable()
    {
        return true;
    }
    public override bool IsMultiStage()
    {
        return true;
    }
    public override int GetCurrentValue()
    {
        return BattleLog.barkeeperStoriesHeard;
    }
    public override int GetTargetValue()
    {
        return NpcDatabase.GetNpcData(NpcDatabase.Npc.TavernBarkeeper).dialogues.Count;
    }

}
