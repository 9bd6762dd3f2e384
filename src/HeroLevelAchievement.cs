/*
 * Matches when any hero in the team has a level at or above the first parameter; an empty team
 * never matches.
 */
using UnityEngine;

public class HeroLevelAchievement : AchievementCondition
{
    int _minLevel = -1;
    public HeroLevelAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _minLevel = GetIntValue();
    }

    public override bool MatchesHeroLevel(CharacterHero[] heroTeam)
    {
        foreach (CharacterHero hero in heroTeam)
        {
            if ((int)hero.GetLevel() >= _minLevel)
                return true;
        }
        return false;
    }
}
