/*
 * Matches the hero-condition check when the current run's total deaths equal the first parameter
 * and its campaign is at or past the campaign given by the second.
 */
using UnityEngine;

public class CampaignAchievement : AchievementCondition
{
    SaveData.eCampaigns _campaignDone;
    int _campaignsDone = -1;
    public CampaignAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _campaignsDone = GetIntValue(0);
        // The second parameter is one-based, so a value of 1 maps to enum value 0.
        _campaignDone = (SaveData.eCampaigns)(GetIntValue(1) -1);
    }

    public override bool MatchesHeroCondition()
    {
        if (GameState.IsValid()
            && GameState.CurrentRun.GetTotalDeaths() == _campaignsDone
            && (int)GameState.CurrentRun.CurrentCampaign >= (int)_campaignDone)
            return true;

        return false;
    }
}
