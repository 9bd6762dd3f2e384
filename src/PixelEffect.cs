using UnityEngine;
using Extensions;

/**
* A short burst drawn at a place, or moving from one place to another: plays the projectile's sound when
* it starts and the impact's sound when it hits, then hides itself.
*/
public class PixelEffect : MonoBehaviour
{
	// How long an effect lasts when its EffectSet gives no duration
	private const float DEFAULT_DURATION = 0.5f;

	private EffectSet mEffectSet;
	private Vector2 mFrom;
	private Vector2 mTo;
	private float mDelay;
	private float mDuration;
	private float mTime;
	private bool mStarted;
	private bool mPlaying;

	public void ShowAt(float x, float y, EffectSet effectSet, float delay)
	{
		Begin(new Vector2(x, y), new Vector2(x, y), effectSet, delay, effectSet.Duration);
	}

	public void InitBurst(Vector2 from, Vector2 to, EffectSet effectSet, float duration)
	{
		Begin(from, to, effectSet, 0f, duration);
	}

	public bool IsPlaying()
	{
		return mPlaying;
	}

	private void Begin(Vector2 from, Vector2 to, EffectSet effectSet, float delay, float duration)
	{
		mEffectSet = effectSet;
		mFrom = from;
		mTo = to;
		mDelay = delay;
		mDuration = duration > 0f ? duration : DEFAULT_DURATION;
		mTime = 0f;
		mStarted = false;
		mPlaying = true;
		ComponentExtensions.SetLocalPosition(this, from);
		ComponentExtensions.Show(this);
	}

	private void Update()
	{
		if (!mPlaying)
		{
			return;
		}

		mTime += Time.deltaTime;
		if (mTime < mDelay)
		{
			return;
		}

		if (!mStarted)
		{
			mStarted = true;
			PlaySound(mEffectSet.Projectile != EffectTypes.eEffectTypesProjectile.None ? mEffectSet.ProjectileSound : mEffectSet.ImpactSound);
		}

		float progress = Mathf.Clamp01((mTime - mDelay) / mDuration);
		ComponentExtensions.SetLocalPosition(this, GameUtils.Lerp(mFrom, mTo, progress));

		if (progress >= 1f)
		{
			if (mEffectSet.Projectile != EffectTypes.eEffectTypesProjectile.None)
			{
				PlaySound(mEffectSet.ImpactSound);
			}
			mPlaying = false;
			ComponentExtensions.Hide(this);
		}
	}

	private void PlaySound(EffectTypes.eEffectSounds sound)
	{
		if (sound != EffectTypes.eEffectSounds.None)
		{
			ScreenBase.audioControl.PlayEffect(sound);
		}
	}
}
