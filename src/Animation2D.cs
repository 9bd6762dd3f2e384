/*
 * Animation2D plays the frames of a sprite group on the sprite of its object.
 * A group is a sprite name without its frame number: the frames of the group
 * "Door" are the sprites "Door_1", "Door_2", ... . v_Frames may name the frame
 * numbers to play ("3,4"); empty plays every frame of the group.
 */

using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class Animation2D : MonoBehaviour
{
    private const float FrameTime = 0.15f; // seconds each frame is shown

    public string v_Frames = string.Empty;
    public bool v_RunDuringPause;

    private tk2dSprite mSprite;
    private string mGroup = string.Empty;
    private List<string> mFrameNames = new List<string>();
    private int mCurrentFrame;
    private float mFrameTime;
    private bool mLoop;
    protected bool mPlaying;

    // sets the group from a sprite name (empty: the sprite shown now) and shows its first frame
    public void Initialize(bool loop, string spriteName, bool playNow)
    {
        mSprite = GetComponent<tk2dSprite>();
        if (spriteName == string.Empty && mSprite.CurrentSprite != null)
        {
            spriteName = mSprite.CurrentSprite.name ?? string.Empty;
        }

        mGroup = spriteName;
        int numberStart = spriteName.LastIndexOf('_');
        int number;
        if (numberStart > 0 && int.TryParse(spriteName.Substring(numberStart + 1), out number))
        {
            mGroup = spriteName.Substring(0, numberStart);
        }

        mFrameNames = new List<string>();
        if (!string.IsNullOrEmpty(v_Frames))
        {
            foreach (string frame in v_Frames.Split(','))
            {
                mFrameNames.Add(mGroup + "_" + frame.Trim());
            }
        }
        else
        {
            int count = mSprite.GetFrameCount(mGroup + "_");
            for (int i = 1; i <= count; i++)
            {
                mFrameNames.Add(mGroup + "_" + i.ToString());
            }

            if (mFrameNames.Count == 0 && spriteName != string.Empty)
            {
                mFrameNames.Add(spriteName);
            }
        }

        mLoop = loop;
        ShowFrame(0);
        mPlaying = playNow;
    }

    public void Play()
    {
        if (mSprite == null)
        {
            Initialize(true, string.Empty, false);
        }

        mPlaying = true;
    }

    public void Pause()
    {
        mPlaying = false;
    }

    public void Stop()
    {
        mPlaying = false;
        if (mSprite != null)
        {
            ShowFrame(0);
        }
    }

    public void PickRandomFrame()
    {
        ShowFrame(Random.Range(0, mFrameNames.Count));
    }

    public void FlipX(bool flip)
    {
        GetComponent<tk2dSprite>().FlipX(flip);
    }

    public void SetAlpha(float alpha)
    {
        GetComponent<tk2dSprite>().SetAlpha(alpha);
    }

    public int GetCurrentFrame()
    {
        return mCurrentFrame;
    }

    public string GetGroup()
    {
        return mGroup;
    }

    protected virtual void Update()
    {
        if (!mPlaying || (GameUtils.pPause && !v_RunDuringPause))
        {
            return;
        }

        mFrameTime += Time.deltaTime;
        if (mFrameTime >= FrameTime)
        {
            if (mCurrentFrame + 1 < mFrameNames.Count)
            {
                ShowFrame(mCurrentFrame + 1);
            }
            else if (mLoop)
            {
                ShowFrame(0);
            }
            else
            {
                mPlaying = false;
            }
        }
    }

    // an animation without frames keeps the sprite as it is
    private void ShowFrame(int frame)
    {
        mCurrentFrame = frame;
        mFrameTime = 0f;
        if (frame < mFrameNames.Count)
        {
            mSprite.SetSprite(mFrameNames[frame]);
        }
    }
}
