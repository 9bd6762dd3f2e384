/*
 * HeroDisplay shows a hero's name, class and health (and an optional line).
 */

using UnityEngine;

public class HeroDisplay : MonoBehaviour
{
    private CharacterHero mHero;
    private string mInfo = string.Empty;

    // shows the display with that hero (the tavern's and the temple's displays are hidden until a hero is set)
    public void SetHero(CharacterHero hero, string info = "")
    {
        mHero = hero;
        mInfo = info;
        gameObject.SetActive(true);
        Refresh();
    }

    public void Refresh()
    {
        if (mHero == null)
        {
            return;
        }

        string text = mHero.GetName() + "\n" + mHero.GetClassName() + "\n" + ((int)mHero.GetHealth()).ToString() + "/" + ((int)mHero.GetMaxHealth()).ToString();
        if (mInfo != string.Empty)
        {
            text += "\n" + mInfo;
        }

        GetText().SetText(text);
    }

    // the text mesh, also while the display is hidden (the tavern clears the displays it does not use)
    private tk2dTextMesh GetText()
    {
        return (tk2dTextMesh)GetComponentsInChildren(typeof(tk2dTextMesh), true)[0];
    }

    public void Clear()
    {
        mHero = null;
        mInfo = string.Empty;
        GetText().SetText(string.Empty);
    }
}
