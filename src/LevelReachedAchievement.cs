/*
 * Matches the level-reached check when the current run's PotionsUsed is at least the first
 * parameter.
 */
using UnityEngine;

public class LevelReachedAchievement : AchievementCondition
{
    int _nbMaxHeroMerge = -1;
    public LevelReachedAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _nbMaxHeroMerge = GetIntValue();
    }

    public override bool MatchesLevelReached()
    {
        if (GameState.CurrentRun.PotionsUsed >= _nbMaxHeroMerge)
            return true;

        return false;
    }
}
