/*
 * Animation2DRandom plays its animation once, waits a random pause and
 * plays it again, until it is stopped (glitter).
 */

using UnityEngine;

public class Animation2DRandom : Animation2D
{
    private const float MaxPause = 1.5f; // longest pause between two plays in seconds

    private bool mForever;
    private float mPause;

    public void PlayForever()
    {
        Initialize(false, string.Empty, false);
        mForever = true;
        mPause = Random.value * MaxPause;
    }

    public void StopForever()
    {
        mForever = false;
        Stop();
    }

    protected override void Update()
    {
        base.Update();

        if (mForever && !mPlaying)
        {
            mPause -= Time.deltaTime;
            if (mPause <= 0f)
            {
                Stop();
                Play();
                mPause = Random.value * MaxPause;
            }
        }
    }
}
