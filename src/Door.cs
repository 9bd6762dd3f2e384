/*
 * Door opens and closes over a short time; while it swings it is moving.
 */

using UnityEngine;
using Extensions;

public class Door : MonoBehaviour
{
    private const float SwingTime = 0.5f; // seconds to open or close

    private Timer mTimer = new Timer(Timer.eTimerModes.Once, SwingTime, false);
    private bool mOpen;

    public void Open()
    {
        mOpen = true;
        mTimer.Start();
    }

    public void Close()
    {
        mOpen = false;
        mTimer.Start();
    }

    public bool IsOpen()
    {
        return mOpen;
    }

    public bool IsMoving()
    {
        return mTimer.IsActive();
    }

    // the door leaf fades out while opening and back in while closing
    private void Update()
    {
        float progress = mTimer.IsActive() || mTimer.IsFinished() ? mTimer.GetProgress() : 1f;
        GetComponent<tk2dSprite>().SetAlpha(mOpen ? 1f - progress : progress);
    }
}
