/*
 * Base class for achievement conditions. Each instance binds to an AchievementState looked up by
 * ID and carries a saved unlocked flag. Its virtual Matches and Is hooks all return false by
 * default, so a subclass answers only the triggers it overrides. The Check methods wrap those
 * hooks in one (achievement, object) signature and cast the untyped payload to what each hook
 * needs. Subclasses read their parameters from achievementValues through the protected GetValue
 * helpers when they are constructed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class AchievementCondition
{
    protected AchievementState state;
    private bool _isUnlocked;

    public AchievementCondition(int achievementID, EncryptedReader reader)
    {
        state = AchievementLookup.GetAchievement(achievementID);
        // A null reader means there is no saved data, so the achievement starts locked. Otherwise
        // exactly one bool is read, so any ID written before it must already have been consumed
        // before construction.
        if (reader != null)
            _isUnlocked = reader.ReadBool();
        else
            _isUnlocked = false;

    }

    /// <summary>
    /// Writes the ID and then the unlocked flag. The constructor reads back only the flag, so the
    /// ID has to be read first to pick which achievement to build.
    /// </summary>
    public void SaveProgress(EncryptedWriter writer)
    {
        writer.Write(state.achievementID);
        writer.Write(_isUnlocked);
    }

    public bool IsUnlocked()
    {
        return _isUnlocked;
    }

    public int GetId()
    {
        return state.achievementID;
    }

    public string GetTitle()
    {
        return state.title;
    }

    public string GetDescription()
    {
        return state.desc;
    }

    public bool HasUnlockedHero()
    {
        // COUNT is the sentinel for no hero reward, so any real class value here means a hero is
        // unlocked.
        return (state.heroUnlocked != GameEnums.eHeroesClasses.COUNT);
    }

    public GameEnums.eHeroesClasses GetUnlockedHero()
    {
        return state.heroUnlocked;
    }
    public string GetAchievementKey()
    {
        // Builds the key from the raw smallIcon field, so an icon of "Foo" gives
        // "Achievement_Foo". GetAssetName goes through GetSmallIcon instead.
        return "Achievement_" + state.smallIcon;
    }
    public string GetAssetName()
    {
        return state.GetSmallIcon();
    }
    public virtual bool IsMultiStage()
    {
        return false;
    }
    public virtual int GetCurrentValue()
    {
        return 0;
    }
    public virtual int GetTargetValue()
    {
        return 1;
    }

    /// <summary>
    /// The parameterless helpers take the first entry of achievementValues and the indexed ones
    /// take a given entry. Each is a plain cast, so a stored value of another type throws
    /// InvalidCastException and a bad index throws too.
    /// </summary>
    protected string GetValue()
    {
        return (string)Extensions.ComponentExtensions.First<object>(state.achievementValues);
    }

    protected int GetIntValue()
    {
        return (int)Extensions.ComponentExtensions.First<object>(state.achievementValues);
    }

    protected T GetValue<T>()
    {
        return (T)Extensions.ComponentExtensions.First<object>(state.achievementValues);
    }


    protected string GetValue(int index)
    {
        return (string)state.achievementValues[index];
    }

    protected int GetIntValue(int index)
    {
        return (int)state.achievementValues[index];
    }

    protected T GetValue<T>(int index)
    {
        return (T)state.achievementValues[index];
    }
    public void Unlock()
    {
        _isUnlocked = true;
    }
    public bool CheckEnemies(AchievementCondition achievement, object obj)
    {
        // The Check methods share one (achievement, object) shape so they can be swapped for one
        // another. Each ignores this, casts the payload and calls its hook on the passed
        // achievement, so a payload of the wrong type throws InvalidCastException.
        return achievement.MatchesEnemies((List<CharacterEnemy>)obj);
    }
    public bool CheckHeroCondition(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesHeroCondition();
    }
    public bool CheckLevelReached(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesLevelReached();
    }
    public bool CheckPlayerState(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesPlayerState();
    }
    public bool CheckGameState(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesGameState();
    }

    public bool CheckEvent(AchievementCondition achievement, object obj)
    {
        // The payload must hold at least two ints: index 0 is the eEvents value and index 1 is the
        // selected option.
        List<int> eventObject = (List<int>)obj;
        return achievement.MatchesEvent((EventData.eEvents)eventObject[0], eventObject[1]);
    }

    public bool CheckAnyEvent(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesAnyEvent();
    }
    public bool CheckMinimumLevel(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesMinimumLevel((int)obj);
    }
    public bool CheckHeroLevel(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesHeroLevel((CharacterHero[])obj);
    }
    public bool CheckUnconditional(AchievementCondition achievement, object obj)
    {
        return achievement.IsUnconditional();
    }
    public bool CheckRepeatable(AchievementCondition achievement, object obj)
    {
        return achievement.IsRepeatable();
    }
    public bool CheckExactLevel(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesExactLevel((int)obj);
    }
    public bool CheckComplete(AchievementCondition achievement, object obj)
    {
        return achievement.IsComplete();
    }
    public bool CheckRequiredLevel(AchievementCondition achievement, object obj)
    {
        return achievement.MatchesRequiredLevel((int)obj);
    }
    //------------------------------ ------------------------------ Object check
    public virtual bool MatchesEnemies(List<CharacterEnemy> listEnemies)
    {
        // Every hook in this section returns false by default, so an achievement responds only to
        // the triggers its subclass overrides.
        return false;
    }

    public virtual bool MatchesHeroCondition()
    {
        return false;
    }
    public virtual bool MatchesLevelReached()
    {
        return false;
    }
    public virtual bool MatchesPlayerState()
    {
        return false;
    }
    public virtual bool MatchesGameState()
    {
        return false;
    }

    public virtual bool MatchesEvent(EventData.eEvents theGameEvent, int optionSelected)
    {
        return false;
    }

    public virtual bool MatchesAnyEvent()
    {
        return false;
    }
    public virtual bool MatchesMinimumLevel(int nb)
    {
        return false;
    }
    public virtual bool MatchesHeroLevel(CharacterHero[] heroTeam)
    {
        return false;
    }
    public virtual bool IsUnconditional()
    {
        return false;
    }
    public virtual bool IsRepeatable()
    {
        return false;
    }
    public virtual bool MatchesExactLevel(int nb)
    {
        return false;
    }
    public virtual bool IsComplete()
    {
        return false;
    }
    public virtual bool MatchesRequiredLevel(int nb)
    {
        return false;
    }
}
