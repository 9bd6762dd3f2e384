/*
 * An achievement condition that matches every any-event check and no other trigger.
 */
using UnityEngine;

public class AnyEventAchievement : AchievementCondition
{
    public AnyEventAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader) { }

    public override bool MatchesAnyEvent()
    {
        return true;
    }
}
