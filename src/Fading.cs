/*
 * Fading covers the screen with a coloured sprite and fades it
 * in (start) or out (changeToColor) over a duration.
 */

using UnityEngine;
using Extensions;

public class Fading : MonoBehaviour
{
    public enum eFadingColors
    {
        Black
    }

    private tk2dSprite mSprite;
    private Timer mTimer;
    private bool mToColor;

    // starts fully coloured and fades to transparent
    public void start(eFadingColors color, float duration)
    {
        Fade(color, duration, false);
    }

    // starts transparent and fades to the colour
    public void changeToColor(eFadingColors color, float duration)
    {
        Fade(color, duration, true);
    }

    public bool isDone()
    {
        return mTimer != null && mTimer.IsFinished();
    }

    private void Fade(eFadingColors color, float duration, bool toColor)
    {
        mSprite = GetComponent<tk2dSprite>();
        mSprite.color = GetColor(color);
        mToColor = toColor;
        mTimer = new Timer(Timer.eTimerModes.Once, duration, true);
        UpdateAlpha();
    }

    private void Update()
    {
        if (mTimer != null)
        {
            UpdateAlpha();
        }
    }

    private void UpdateAlpha()
    {
        float progress = mTimer.GetProgress();
        mSprite.SetAlpha(mToColor ? progress : 1f - progress);
    }

    private static Color GetColor(eFadingColors color)
    {
        switch (color)
        {
            case eFadingColors.Black:
            default:
                return Color.black;
        }
    }
}
