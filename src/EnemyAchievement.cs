/*
 * Matches an enemy list when at least one enemy reports itself untouched; an empty list never
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyAchievement : AchievementCondition
{
    public EnemyAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader) { }

    public override bool MatchesEnemies(List<CharacterEnemy> listEnemies)
    {
        foreach (CharacterEnemy ce in listEnemies)
        {
            if (ce.IsUntouched())
                return true;
        }
        return false;
    }
}
