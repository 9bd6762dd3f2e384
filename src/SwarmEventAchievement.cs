/*
 * Matches reported events against an event type and option taken from its parameters. With the
 * FlySwarmFire type it switches to a counted, multi-stage mode. Each good choice within the
 * fly-swarm family then raises the shared BattleLog.flySwarmCounter, and the achievement matches
 * once the counter reaches the second parameter.
 */
using UnityEngine;

public class SwarmEventAchievement : AchievementCondition
{
    EventData.eEvents _eventType = EventData.eEvents.COUNT;
    int _optionSelected = -1;

    public SwarmEventAchievement(int achievementID, EncryptedReader reader) : base(achievementID, reader)
    {
        _eventType = GameUtils.ParseEnum<EventData.eEvents>(GetValue(0));
        // The option is one-based in the data and is shifted to zero-based. For FlySwarmFire the
        // value is kept as it is, as the counter target.
        if (_eventType == EventData.eEvents.FlySwarmFire)
            _optionSelected = GetIntValue(1);
        else
            _optionSelected = GetIntValue(1) -1;
    }

    public override bool MatchesEvent(EventData.eEvents theGameEvent, int optionSelected)
    {
        if (_eventType == EventData.eEvents.FlySwarmFire)
        {
            bool isGoodOption = false;
            switch (theGameEvent)
            {
                case EventData.eEvents.FlySwarmFire:
                    isGoodOption = (optionSelected == 2);
                    break;
                case EventData.eEvents.FlySwarmRun:
                    isGoodOption = (optionSelected == 0);
                    break;
                case EventData.eEvents.FlySwarmLure:
                    isGoodOption = (optionSelected == 1);
                    break;
            }
            // The counter rises on every call that carries a good pair. With a target of 3, the
            // call that reports the third good choice returns true.
            if (isGoodOption)
            {
                BattleLog.flySwarmCounter++;
            }

            if (GetCurrentValue() >= GetTargetValue())
                return true;
            
        }
        else if (_eventType == theGameEvent && _optionSelected == optionSelected)
        {
            return true;
        }
        return false;
    }

    public override bool IsMultiStage()
    {
        return _eventType == EventData.eEvents.FlySwarmFire;
    }

    public override int GetCurrentValue()
    {
        if (IsMultiStage())
            return BattleLog.flySwarmCounter;

        return base.GetCurrentValue();
    }

    public override int GetTargetValue()
    {
        if (IsMultiStage())
            return _optionSelected;

        return base.GetTargetValue();
    }
}
