/*
 * Matches an enemy list against the monster ID in the first parameter, where COUNT stands for any
 * monster.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyTypeAchievement : AchievementCondition
{
    MonsterDatabase.MonsterId _enemyToKill = MonsterDatabase.MonsterId.COUNT;
    public EnemyTypeAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _enemyToKill = GetValue<MonsterDatabase.MonsterId>();
    }

    public override bool MatchesEnemies(List<CharacterEnemy> listEnemies)
    {
        // For COUNT, a list that IsEmpty reports as having items matches. An empty one falls
        // through to the loop and returns false.
        if (_enemyToKill == MonsterDatabase.MonsterId.COUNT)
        { //Any enemy
            if (!Extensions.ComponentExtensions.IsEmpty<CharacterEnemy>(listEnemies))
                return true;
        }

        foreach (CharacterEnemy ce in listEnemies)
        {
            if (ce.GetData().Id == _enemyToKill)
                return true;
        }
        return false;
    }
}
