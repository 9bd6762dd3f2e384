/*
 * Flicker makes the text mesh of its object blink.
 */

using UnityEngine;

public class Flicker : MonoBehaviour
{
    private tk2dTextMesh mText;
    private Timer mTimer;

    // the text is shown for one interval and hidden for the next
    public void setFrequence(float interval)
    {
        mText = GetComponent<tk2dTextMesh>();
        mTimer = new Timer(Timer.eTimerModes.Toggle, interval, true);
    }

    private void Update()
    {
        if (mTimer == null)
        {
            return;
        }

        Color color = mText.color;
        mText.color = new Color(color.r, color.g, color.b, mTimer.CalculateToggled() ? 0f : 1f);
        mText.Commit();
    }
}
