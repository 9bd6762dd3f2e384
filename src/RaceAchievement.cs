/*
 * Matches the hero-condition check only when the game state is valid and every hero in the current
 * run has the race given by the first parameter.
 */
using UnityEngine;

public class RaceAchievement : AchievementCondition
{
    GameEnums.eRaces _race;
    public RaceAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _race = GetValue<GameEnums.eRaces>();
    }

    public override bool MatchesHeroCondition()
    {
        if (GameState.IsValid())
        {
            // A run with no heroes passes this loop and matches.
            foreach(HeroProfile hero in GameState.CurrentRun.Heroes)
            {
                if (hero.GetStats().Race != _race)
                    return false;
            }
            return true;
        }
        return false;
    }
}
