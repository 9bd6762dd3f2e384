/*
 * Matches the minimum-level check when the merge count is at least the first parameter. Progress
 * is shown as the graveyard's maximum hero merge against that parameter.
 */
using UnityEngine;

public class LevelAchievement : AchievementCondition
{
    int _mergeRequired = -1;
    public LevelAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _mergeRequired = GetIntValue();
    }

    public override bool MatchesMinimumLevel(int nbMerges)
    {
        if (nbMerges >= _mergeRequired)
            return true;

        return false;
    }
    public override bool IsMultiStage()
    {
        // A requirement of 1 or less is shown as a single stage.
        return (_mergeRequired > 1);
    }
    public override int GetCurrentValue()
    {
        return Graveyard.GetMaxHeroMerge();
    }
    public override int GetTargetValue()
    {
        return _mergeRequired;
    }
}
