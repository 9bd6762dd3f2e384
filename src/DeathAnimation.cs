/*
 * DeathAnimation lets a fallen hero blink and fade away.
 */

using UnityEngine;

public class DeathAnimation : MonoBehaviour
{
    private const float DeathTime = 1.5f; // seconds the hero takes to fade away
    private const int DeathBlinks = 3;

    private CharacterHero mHero;
    private Timer mTimer;

    public void Initialize()
    {
        mHero = null;
        mTimer = new Timer(Timer.eTimerModes.Once, DeathTime, false);
    }

    public void EnableUpdatingHeroOnDeath(CharacterHero hero)
    {
        mHero = hero;
        mTimer.Start();
    }

    // advances the fading of the fallen hero; called each frame while it dies
    public void HandleOutput()
    {
        if (mHero == null)
        {
            return;
        }

        float progress = mTimer.GetProgress();
        bool red = ((int)(progress * DeathBlinks * 2f)) % 2 == 0;
        mHero.SetColor(red ? new Color(1f, 0f, 0f, 1f - progress) : new Color(1f, 1f, 1f, 1f - progress));
    }

    public bool IsFinished()
    {
        return mTimer.IsFinished();
    }
}
