/*
 * BehaviorAnimation plays the frame animations of a character (standing,
 * walking, attacking, ...) and turns it left or right.
 */

using UnityEngine;

/// <summary>
/// InitComponent must run before PlayAnimation, Stop or SetDirection, because mCharacter and
/// mSprite are only set there.
/// </summary>
public class BehaviorAnimation : MonoBehaviour
{
    /// <summary>
    /// Frames is indexed by these values, so their order must match its rows. The two Loop entries
    /// repeat until Stop is called, while the others count down their repeats.
    /// </summary>
    public enum eAnimations
    {
        LoopStanding,
        LoopWalking,
        OnceMelee,
        OnceRanged,
        OnceMagic,
        OncePray
    }

    private const float DefaultFrameTime = 0.25f; // seconds each frame is shown

    // the frames of each animation, in the order of eAnimations
    private static readonly Character.eAnimationFrames[][] Frames = new Character.eAnimationFrames[][]
    {
        new Character.eAnimationFrames[] { Character.eAnimationFrames.Idle1, Character.eAnimationFrames.Idle2 },
        new Character.eAnimationFrames[] { Character.eAnimationFrames.Walking, Character.eAnimationFrames.Idle1 },
        new Character.eAnimationFrames[] { Character.eAnimationFrames.AttackMelee, Character.eAnimationFrames.Idle1 },
        new Character.eAnimationFrames[] { Character.eAnimationFrames.AttackRanged, Character.eAnimationFrames.Idle1 },
        new Character.eAnimationFrames[] { Character.eAnimationFrames.Magic, Character.eAnimationFrames.Idle1 },
        new Character.eAnimationFrames[] { Character.eAnimationFrames.Pray, Character.eAnimationFrames.Idle1 },
    };

    private Character mCharacter;
    private tk2dSprite mSprite;
    private eDirections mDirection;
    private eAnimations mAnimation;
    private bool mPlaying;
    private int mFrame;
    private int mRepeatsLeft;
    private float mFrameTime;
    private float mTime;

    public void InitComponent()
    {
        mCharacter = GetComponent<Character>();
        mSprite = GetComponent<tk2dSprite>();
        mDirection = eDirections.Right;
        mPlaying = false;
    }

    // repeats: how often a Once animation is played (loops run until stopped);
    // frameTime: seconds per frame, negative for the default
    public void PlayAnimation(eAnimations animation, int repeats, float frameTime)
    {
        mAnimation = animation;
        mRepeatsLeft = repeats;
        mFrameTime = frameTime > 0f ? frameTime : DefaultFrameTime;
        mFrame = 0;
        mTime = 0f;
        mPlaying = true;
        mCharacter.SetFrame(Frames[(int)mAnimation][0]);
    }

    public void Stop()
    {
        mPlaying = false;
        mCharacter.SetFrame(Character.eAnimationFrames.Idle1);
    }

    public bool IsPlaying()
    {
        return mPlaying;
    }

    public void SetDirection(eDirections direction)
    {
        mDirection = direction;
        mSprite.FlipX(direction == eDirections.Left);
    }

    public eDirections GetDirection()
    {
        return mDirection;
    }

    private void Update()
    {
        if (!mPlaying)
        {
            return;
        }

        mTime += Time.deltaTime;
        if (mTime < mFrameTime)
        {
            return;
        }

        // Subtracting instead of zeroing keeps the leftover time, but only one frame advances per
        // Update, even after a long pause.
        mTime -= mFrameTime;
        mFrame++;

        Character.eAnimationFrames[] frames = Frames[(int)mAnimation];
        if (mFrame >= frames.Length)
        {
            mFrame = 0;

            // For example, OnceMelee with repeats 2 at 0.25 s shows AttackMelee, Idle1,
            // AttackMelee, Idle1, and then Stop sets Idle1 at about 1 s.
            bool once = mAnimation != eAnimations.LoopStanding && mAnimation != eAnimations.LoopWalking;
            if (once && --mRepeatsLeft <= 0)
            {
                Stop();
                return;
            }
        }

        mCharacter.SetFrame(frames[mFrame]);
    }
}
