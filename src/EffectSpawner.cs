/*
 * Spawns a pool of hidden effects in Initialize, which must run before Play. Each Play shows every
 * pooled effect with the current set at a random point in the area, staggered by its index times
 * the interval. IsFinished polls the pool until none is playing.
 */
using System.Collections.Generic;
using Extensions;

/**
* Plays an effect several times in a row at random places inside an area, one every interval
* (the treasure room's nova, explosion and attacks).
*/
public class EffectSpawner
{
	private EffectSet mEffectSet;
	private List<PixelEffect> mEffects;
	private float mInterval;
	private float mMinX;
	private float mMaxX;
	private float mMinY;
	private float mMaxY;
	private float mZ;

	public EffectSpawner()
	{
		mEffects = new List<PixelEffect>();
	}

	public void Initialize(EffectSet effectSet, int count, float interval, float minX, float maxX, float minY, float maxY, float z)
	{
		mEffectSet = effectSet;
		mInterval = interval;
		mMinX = minX;
		mMaxX = maxX;
		mMinY = minY;
		mMaxY = maxY;
		mZ = z;

		mEffects.Clear();
		for (int i = 0; i < count; i++)
		{
			PixelEffect effect = PrefabManager.Spawn(PrefabManager.pPrefabManagerGlobalInstance.v_Prefab_Effect).GetComponent<PixelEffect>();
			ComponentExtensions.Hide(effect);
			mEffects.Add(effect);
		}
	}

	public void SetEffect(EffectSet effectSet)
	{
		mEffectSet = effectSet;
	}

	public void Play()
	{
		for (int i = 0; i < mEffects.Count; i++)
		{
			// With three effects and an interval of 0.2, the offsets passed are 0, 0.2 and 0.4.
			mEffects[i].ShowAt(RandomSource.RangeDirect(mMinX, mMaxX), RandomSource.RangeDirect(mMinY, mMaxY), mEffectSet, i * mInterval);
			ComponentExtensions.SetLocalZ(mEffects[i], mZ);
		}
	}

	public bool IsFinished()
	{
		foreach (PixelEffect effect in mEffects)
		{
			if (effect.IsPlaying())
			{
				return false;
			}
		}
		// Also true when Initialize was given a count of zero.
		return true;
	}
}
