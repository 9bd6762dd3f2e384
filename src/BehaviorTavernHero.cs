/*
 * BehaviorTavernHero moves a hero around the tavern: candidates stand on free
 * spots and now and then stroll to another one; hired heroes walk to their seat,
 * the others to the top door; the party walks out through the bottom door.
 */

using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class BehaviorTavernHero : MonoBehaviour
{
    public enum eHeroStates
    {
        Walking,
        AwaitingAssessment
    }

    public enum eStaticBehaviorsForUpdate
    {
        Waiting
    }

    public static float DOOR_X = 300f;  // the bottom door
    public static float DEPTH = 100f;

    private const float TopDoorX = 20f;
    private const float WalkSpeed = 60f; // pixels per second
    private const float StepTime = 0.25f;
    private static readonly float[] SpotsX = new float[] { 70f, 95f, 120f, 145f, 170f, 195f, 220f, 245f, 270f, 290f };
    private static readonly float[] SeatsX = new float[] { 110f, 150f, 190f };

    private static bool[] s_SpotTaken = new bool[SpotsX.Length];

    private CharacterHero mHero;
    private int mSpot = -1;
    private float mX;
    private float mTargetX;
    private bool mMoving;
    private bool mArrived;
    private bool mBusy;
    private float mStepTime;

    // frees every spot of the tavern
    public static void ClearSpots()
    {
        for (int i = 0; i < s_SpotTaken.Length; i++)
        {
            s_SpotTaken[i] = false;
        }
    }

    // candidates that can be chosen at once stand on their spot, the others come in through the door
    public void Initialize(int index, eHeroStates state, bool readyNow)
    {
        mHero = GetComponent<CharacterHero>();
        mX = this.GetLocalPosition().x;

        if (state == eHeroStates.AwaitingAssessment)
        {
            mSpot = index % SpotsX.Length;
            s_SpotTaken[mSpot] = true;

            if (readyNow)
            {
                mX = SpotsX[mSpot];
                this.SetLocalPosition(mX, this.GetLocalPosition().y, DEPTH);
            }
            else
            {
                mX = DOOR_X;
                this.SetLocalPosition(mX, this.GetLocalPosition().y, DEPTH);
                WalkTo(SpotsX[mSpot]);
            }
        }
    }

    // walks to x; afterwards the hero waits there
    public void InitTransitioning(float x, eStaticBehaviorsForUpdate afterwards)
    {
        mX = this.GetLocalPosition().x;
        WalkTo(x);
    }

    public void WalkToSeat(int seat)
    {
        mTargetX = SeatsX[seat];
        mArrived = false;
    }

    public void PrepareToLeave()
    {
        mTargetX = TopDoorX;
        mArrived = false;
    }

    // the hero whose turn it is walks to the seat or door it was sent to
    public void BecomeHired()
    {
        mBusy = true;
        WalkTo(mTargetX);
    }

    public void BecomeUnhired()
    {
        mBusy = true;
        WalkTo(mTargetX);
    }

    public void TakePlace()
    {
        mHero.SetFrame(Character.eAnimationFrames.Idle1);
        mHero.GetComponent<tk2dSprite>().FlipX(false);
    }

    // strolls to another free spot
    public void DoIdleAction()
    {
        List<int> freeSpots = new List<int>();
        for (int i = 0; i < s_SpotTaken.Length; i++)
        {
            if (!s_SpotTaken[i])
            {
                freeSpots.Add(i);
            }
        }

        if (freeSpots.IsEmpty())
        {
            return;
        }

        int spot = freeSpots[Random.Range(0, freeSpots.Count)];
        if (mSpot >= 0)
        {
            s_SpotTaken[mSpot] = false;
        }

        mSpot = spot;
        s_SpotTaken[mSpot] = true;
        mBusy = true;
        WalkTo(SpotsX[mSpot]);
    }

    // stops what the hero is doing and lets it stand
    public void Interrupt()
    {
        mMoving = false;
        mBusy = false;
        mHero.SetFrame(Character.eAnimationFrames.Idle1);
    }

    public bool HasArrived()
    {
        return mArrived;
    }

    public bool IsBusy()
    {
        return mBusy;
    }

    public bool IsMoving()
    {
        return mMoving;
    }

    private void WalkTo(float x)
    {
        mTargetX = x;
        mMoving = mX != x;
        mArrived = !mMoving;
        mBusy = mBusy && mMoving;
        mStepTime = 0f;
        mHero.GetComponent<tk2dSprite>().FlipX(x < mX);
    }

    private void Update()
    {
        if (!mMoving)
        {
            return;
        }

        float step = WalkSpeed * Time.deltaTime;
        if (Mathf.Abs(mTargetX - mX) <= step)
        {
            mX = mTargetX;
            mMoving = false;
            mArrived = true;
            mBusy = false;
            mHero.SetFrame(Character.eAnimationFrames.Idle1);
        }
        else
        {
            mX += (mTargetX > mX) ? step : -step;

            mStepTime += Time.deltaTime;
            bool walkingFrame = ((int)(mStepTime / StepTime)) % 2 == 0;
            mHero.SetFrame(walkingFrame ? Character.eAnimationFrames.Walking : Character.eAnimationFrames.Idle1);
        }

        this.SetLocalX(mX);
    }
}
