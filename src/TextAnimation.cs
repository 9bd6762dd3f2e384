/*
 * TextAnimation types a line into its text mesh letter by letter, with the
 * speaker's voice, until it is complete or skipped.
 */

using UnityEngine;

public class TextAnimation : MonoBehaviour
{
    private const float LettersPerSecond = 40f;

    private tk2dTextMesh mText;
    private eGender mGender;
    private string mLine = string.Empty;
    private float mLetters;

    public void Initialise(eGender gender)
    {
        mText = GetComponent<tk2dTextMesh>();
        mGender = gender;
    }

    // starts typing the line
    public void SetLine(string line)
    {
        mLine = line;
        mLetters = 0f;
        ShowLetters();
        ScreenBase.audioControl.PlaySpeech(mGender);
    }

    // shows the text at once
    public void SetTextAtOnce(string text)
    {
        mLine = text;
        Skip();
    }

    public void Skip()
    {
        mLetters = mLine.Length;
        ShowLetters();
    }

    public bool IsAnimationOver()
    {
        return mLetters >= mLine.Length;
    }

    private void Update()
    {
        if (mText == null || IsAnimationOver())
        {
            return;
        }

        mLetters += LettersPerSecond * Time.deltaTime;
        ShowLetters();
    }

    private void ShowLetters()
    {
        mText.text = mLine.Substring(0, System.Math.Min((int)mLetters, mLine.Length));
        mText.Commit();
    }
}
