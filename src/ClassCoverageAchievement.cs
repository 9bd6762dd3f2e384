/*
 * Counts the hero classes from Alchemist up to COUNT that meet a coverage rule chosen by the first
 * parameter. It is complete once that count reaches the numeric value of COUNT, and it shows as
 * multi-stage progress.
 */
using UnityEngine;

public class ClassCoverageAchievement : AchievementCondition
{
    private const int MODE_CLASS_UNLOCKED = 0;
    private const int MODE_ANY_RUN_ENDED = 1;
    private const int MODE_DEFEAT = 2;
    int _coverageMode;
    public ClassCoverageAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        // Mode 1 counts classes with any victory or defeat, and mode 2 counts classes with a
        // defeat. Any other value, including 0, counts unlocked classes.
        _coverageMode = GetIntValue();
    }

    public override bool IsComplete()
    {
        // The count is recomputed from BattleLog on each call. For example, with COUNT equal to 10
        // and 9 qualifying classes, it stays incomplete.
        return GetCurrentValue() >= GetTargetValue();
    }

    public override bool IsMultiStage()
    {
        return true;
    }
    public override int GetCurrentValue()
    {
        int nbClasses = 0;
        for (GameEnums.eHeroesClasses heroClass = GameEnums.eHeroesClasses.Alchemist; heroClass < GameEnums.eHeroesClasses.COUNT; heroClass++)
        {
            switch (_coverageMode)
            {
                case MODE_ANY_RUN_ENDED:
                    if (BattleLog.GetClassRecord(heroClass).GetVictories() > 0 || BattleLog.GetClassRecord(heroClass).GetDefeats() > 0)
                        nbClasses++;
                    break;
                case MODE_DEFEAT:
                    if (BattleLog.GetClassRecord(heroClass).GetDefeats() > 0)
                        nbClasses++;
                    break;
                default:
                    if (BattleLog.IsClassUnlocked(heroClass))
                        nbClasses++;
                    break;
            }
        }
        return nbClasses;
    }
    public override int GetTargetValue()
    {
        return (int)GameEnums.eHeroesClasses.COUNT;
    }
}
