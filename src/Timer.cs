/*
 * Timer measures a duration in game time (Time.time).
 * Once:     runs once from 0 to the duration, then it is finished.
 * Toggle:   runs again and again; the toggled state flips each time the duration passes.
 * Triangle: runs again and again; the direction flips each time the duration passes,
 *           so the triangle factor goes 0..1..0.
 * The timer brings itself up to date whenever it is asked, so callers may poll it
 * without updating it each frame.
 */

using UnityEngine;

public class Timer
{
    public enum eTimerModes
    {
        Once,
        Toggle,
        Triangle
    }

    private eTimerModes mMode;
    private float mDuration;
    private float mElapsed;
    private float mLastTime;
    private bool mActive;
    private bool mFinished;
    private bool mToggled;
    private bool mForward;

    public Timer(eTimerModes mode, float duration, bool startNow)
    {
        mMode = mode;
        mDuration = duration;

        if (startNow)
        {
            Start();
        }
    }

    // starts the timer from zero with its current duration
    public void Start()
    {
        StartNew(mDuration, 0f);
    }

    // starts the timer with a new duration, already elapsed by startTime
    public void StartNew(float duration, float startTime)
    {
        mDuration = duration;
        mElapsed = startTime;
        mLastTime = Time.time;
        mActive = true;
        mFinished = false;
        mToggled = false;
        mForward = true;
        Update();
    }

    public void SetDuration(float duration)
    {
        mDuration = duration;
    }

    public void Stop()
    {
        mActive = false;
        mFinished = false;
    }

    // starts the timer at a random point of its duration
    public void Randomize()
    {
        StartNew(mDuration, Random.value * mDuration);
    }

    public void SetFinished()
    {
        mElapsed = mDuration;
        mActive = false;
        mFinished = true;
    }

    // brings the timer up to the current game time
    public void Update()
    {
        float now = Time.time;

        if (!mActive)
        {
            mLastTime = now;
            return;
        }

        mElapsed += now - mLastTime;
        mLastTime = now;

        switch (mMode)
        {
            case eTimerModes.Once:
                if (mElapsed >= mDuration)
                {
                    mElapsed = mDuration;
                    mActive = false;
                    mFinished = true;
                }
                break;

            case eTimerModes.Toggle:
            case eTimerModes.Triangle:
                while (mDuration > 0f && mElapsed >= mDuration)
                {
                    mElapsed -= mDuration;
                    mToggled = !mToggled;
                    mForward = !mForward;
                }
                break;
        }
    }

    public bool IsActive()
    {
        Update();
        return mActive;
    }

    public bool IsFinished()
    {
        Update();
        return mFinished;
    }

    public bool CalculateToggled()
    {
        Update();
        return mToggled;
    }

    // true while a triangle timer runs from 0 to 1
    public bool GetLerpForward()
    {
        Update();
        return mForward;
    }

    // the passed part of the duration, 0..1
    public float GetProgress()
    {
        Update();
        if (mDuration <= 0f)
        {
            return 1f;
        }

        return GameUtils.Clamp01Value(mElapsed / mDuration);
    }

    // 0..1..0 over two durations
    public float GetTriangleFac()
    {
        float progress = GetProgress();
        return mForward ? progress : 1f - progress;
    }
}
