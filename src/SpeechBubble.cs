/*
 * SpeechBubble shows a line of text above a hero or NPC for a while.
 * The bubble's children (background, text) are shown and hidden; the bubble
 * object itself stays active so that it can count its delay and duration.
 */

using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class SpeechBubble : MonoBehaviour
{
    private tk2dTextMesh mText;
    private List<GameObject> mParts;
    private Timer mDelay;
    private Timer mDuration;
    private bool mShowing;      // shown or waiting for its delay
    private bool mUntilClosed;  // shown without a duration

    public void Initialize(HeroProfile speaker)
    {
        FindParts();
        HideDialog();
    }

    public void SetText(string text)
    {
        FindParts();
        mText.SetText(text ?? string.Empty);
    }

    // shows the bubble if it has a text, hides it otherwise
    public void SetVisibility()
    {
        SetPartsVisible(mText.text != string.Empty);
    }

    // shows text for duration seconds (0: until closed) after delay seconds
    public void ShowText(string text, float duration, float delay)
    {
        SetText(text);
        mUntilClosed = duration <= 0f;
        mDuration.SetDuration(duration);
        mDelay.StartNew(delay, 0f);
        mShowing = true;
        Update();
    }

    // shows the next greeting of the npc after delay seconds, until closed
    public void Show(NPC npc, float delay)
    {
        ShowText(npc.GetGreeting(), 0f, delay);
    }

    public bool IsVisible()
    {
        return mShowing;
    }

    public void HideDialog()
    {
        FindParts();
        mShowing = false;
        mDelay.Stop();
        mDuration.Stop();
        SetPartsVisible(false);
    }

    private void Update()
    {
        if (mParts == null || !mShowing)
        {
            return;
        }

        if (mDelay.IsFinished())
        {
            mDelay.Stop();
            SetPartsVisible(true);
            if (!mUntilClosed)
            {
                mDuration.Start();
            }
        }

        if (mDuration.IsFinished())
        {
            HideDialog();
        }
    }

    private void FindParts()
    {
        if (mParts != null)
        {
            return;
        }

        mText = GetComponentInChildren<tk2dTextMesh>();
        mDelay = new Timer(Timer.eTimerModes.Once, 0f, false);
        mDuration = new Timer(Timer.eTimerModes.Once, 0f, false);
        mParts = new List<GameObject>();
        Component[] children = transform.GetComponentsInChildren(typeof(Transform), true);
        for (int i = 0; i < children.Length; ++i)
        {
            if (children[i].transform.parent == transform)
            {
                mParts.Add(children[i].gameObject);
            }
        }
    }

    private void SetPartsVisible(bool visible)
    {
        for (int i = 0; i < mParts.Count; ++i)
        {
            mParts[i].SetActive(visible);
        }
    }
}
