/*
 * Matches the exact-level check only when the merge count equals the first parameter, so 3 matches
 * 3 but 4 does not.
 */
using UnityEngine;

public class ExactLevelAchievement : AchievementCondition
{
    int _mergeRequired = -1;
    public ExactLevelAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _mergeRequired = GetIntValue();
    }

    public override bool MatchesExactLevel(int nbMerges)
    {
        return (nbMerges == _mergeRequired);
    }
}
