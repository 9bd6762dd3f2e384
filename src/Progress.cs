/*
 * Progress is the achievements scene (SceneProgress): every achievement of the
 * progress file with its title, description, the hero class it unlocks and its
 * state (reached or not, the count so far for one of several stages);
 * back to the title.
 */

using UnityEngine;

public class Progress : ScreenBase
{
    public tk2dTextMesh v_TextMesh_Achievements;

    protected override void SetupScreen()
    {
        audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Progress);

        string text = string.Empty;
        foreach (AchievementCondition achievement in BattleLog.GetAchievements())
        {
            text += (text == string.Empty ? string.Empty : "\n") + achievement.GetTitle() + ": " + achievement.GetDescription();
            if (achievement.IsMultiStage() && !achievement.IsUnlocked())
            {
                text += " (" + achievement.GetCurrentValue() + "/" + achievement.GetTargetValue() + ")";
            }
            if (achievement.HasUnlockedHero())
            {
                text += " - " + GetLocalizedText(EnumKey.Achievement_UnlocksHero) + " " + GameEnums.GetHeroStats(achievement.GetUnlockedHero()).Title;
            }
            if (achievement.IsUnlocked())
            {
                text += " - " + GetLocalizedText(EnumKey.Achievement_AchievementUnlocked);
            }
        }
        v_TextMesh_Achievements.SetText(text);
    }

    protected override void RunScreen()
    {
    }

    public void EventButtonBack()
    {
        FadeToScene(eScenes.eSceneTitleMenu, false, Fading.eFadingColors.Black, 0f);
    }
}
