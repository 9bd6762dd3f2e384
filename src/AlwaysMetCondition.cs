/*
 * An achievement condition that reports itself as unconditional and answers no other trigger.
 */
using UnityEngine;

public class AlwaysMetCondition : AchievementCondition
{
    public AlwaysMetCondition(int achievementID, EncryptedReader reader) : base(achievementID, reader) { }

    public override bool IsUnconditional()
    {
        return true;
    }
}
