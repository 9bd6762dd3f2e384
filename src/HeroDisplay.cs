/////////////////////////////////////////////////////////////////////////////////
///
/// HeroDisplay shows a hero's name, class and health (and an optional line).
///
/////////////////////////////////////////////////////////////////////////////////

using UnityEngine;

public class HeroDisplay : MonoBehaviour
{
    private CharacterHero mHero;
    private string mInfo = string.Empty;

    public void SetHero(CharacterHero hero, string info = "")
    {
        mHero = hero;
        mInfo = info;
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

        GetComponentInChildren<tk2dTextMesh>().SetText(text);
    }

    public void Clear()
    {
        mHero = null;
        mInfo = string.Empty;
        GetComponentInChildren<tk2dTextMesh>().SetText(string.Empty);
    }
}
