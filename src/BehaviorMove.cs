/*
 * BehaviorMove walks its object horizontally to a target x.
 */

using UnityEngine;
using Extensions;

public class BehaviorMove : MonoBehaviour
{
    private float mX;          // exact x; the object itself is placed on whole pixels
    private float mTargetX;
    private float mSpeed;      // pixels per second
    private bool mMoving;

    public void InitComponent()
    {
        mMoving = false;
        mX = this.GetLocalPosition().x;
    }

    // walks to x at speed pixels per second
    public void WalkToX(float x, float speed)
    {
        mX = this.GetLocalPosition().x;
        mTargetX = x;
        mSpeed = speed;
        mMoving = mX != mTargetX && mSpeed > 0f;
    }

    // walks to x so that it arrives after duration seconds
    public void MoveTo(float x, float duration)
    {
        WalkToX(x, duration > 0f ? Mathf.Abs(x - this.GetLocalPosition().x) / duration : float.MaxValue);
    }

    public bool IsMoving()
    {
        return mMoving;
    }

    public void Stop()
    {
        mMoving = false;
    }

    private void Update()
    {
        if (!mMoving)
        {
            return;
        }

        float step = mSpeed * Time.deltaTime;
        if (Mathf.Abs(mTargetX - mX) <= step)
        {
            mX = mTargetX;
            mMoving = false;
        }
        else
        {
            mX += (mTargetX > mX) ? step : -step;
        }

        this.SetLocalX(mX);
    }
}
