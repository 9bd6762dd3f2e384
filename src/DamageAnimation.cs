/*
 * DamageAnimation shows a hit on a hero: the hit effect, the amount above the
 * hero and the hero blinking red, then asks the screen to refresh its display.
 */

using UnityEngine;
using Extensions;

public class DamageAnimation : MonoBehaviour
{
    private const float HitTime = 0.8f;      // seconds a hit is shown
    private const int HitBlinks = 4;         // red blinks during a hit
    private const float NumberOffsetY = 24f; // amount shown above the hero
    private const float NumberRise = 8f;     // ... rising by this much

    public bool mRefreshPending;

    private CharacterHero mHero;
    private Timer mTimer;
    private tk2dTextMesh mNumber;
    private bool mPlaying;

    public void Initialize(CharacterHero hero)
    {
        mHero = hero;
        mTimer = new Timer(Timer.eTimerModes.Once, HitTime, false);
        mRefreshPending = false;
        mPlaying = false;
    }

    public void ShowHit(EffectRecord hit, PixelEffect effect)
    {
        Vector3 position = mHero.GetLocalPosition();
        effect.ShowAt(position.x, position.y + 16f, hit.Visuals, 0f);

        if (hit.DisplayMode != EffectRecord.eNumberDisplayModes.NoDisplay)
        {
            mNumber = PrefabManager.Spawn(PrefabManager.pPrefabManagerGlobalInstance.v_Prefab_TextMesh).GetComponent<tk2dTextMesh>();
            mNumber.SetText((hit.DisplayMode == EffectRecord.eNumberDisplayModes.Heal ? "+" : "-") + ((int)hit.Amount).ToString());
            mNumber.SetColor(hit.DisplayMode == EffectRecord.eNumberDisplayModes.Heal ? Color.green : Color.red);
            mNumber.SetLocalPosition(position.x, position.y + NumberOffsetY, position.z - 1f);
        }

        mTimer.Start();
        mPlaying = true;
    }

    // advances the hit; called each frame while hits are shown
    public void UpdateHit()
    {
        if (!mPlaying)
        {
            return;
        }

        float progress = mTimer.GetProgress();
        bool red = ((int)(progress * HitBlinks * 2f)) % 2 == 0;
        mHero.SetColor(red ? Color.red : Color.white);

        if (mNumber != null)
        {
            mNumber.SetLocalY(mHero.GetLocalPosition().y + NumberOffsetY + progress * NumberRise);
        }

        if (mTimer.IsFinished())
        {
            mHero.SetColor(Color.white);
            if (mNumber != null)
            {
                Destroy(mNumber.gameObject);
                mNumber = null;
            }

            mPlaying = false;
            mRefreshPending = true;
        }
    }

    public bool IsPlaying()
    {
        return mPlaying;
    }
}
