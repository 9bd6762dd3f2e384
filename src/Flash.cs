/*
 * Flash makes the sprite of a marker blink while it is shown.
 */

using UnityEngine;
using Extensions;

public class Flash : MonoBehaviour
{
    private tk2dSprite mSprite;
    private Timer mTimer;

    private void Start()
    {
        mSprite = GetComponent<tk2dSprite>();
        mTimer = new Timer(Timer.eTimerModes.Toggle, LootScreen.FlashInterval, true);
    }

    private void Update()
    {
        mSprite.SetAlpha(mTimer.CalculateToggled() ? 0.5f : 1f);
    }
}
