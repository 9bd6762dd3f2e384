/*
 * The credits scene (SceneCredits), opened from the title: the credits texts one under the other; back to the title.
 */
public class Credits : ScreenBase
{
    public tk2dTextMesh v_TextMesh_Credits;

    protected override void SetupScreen()
    {
        string text = GetLocalizedText(EnumKey.Credits_Copyright);
        for (EnumKey key = EnumKey.Credits_TheZenbevo1; key <= EnumKey.Credits_Closing; key++)
        {
            text += "\n" + GetLocalizedText(key);
        }
        v_TextMesh_Credits.SetText(text);
    }

    protected override void RunScreen()
    {
    }

    public void EventButtonBack()
    {
        FadeToScene(eScenes.eSceneTitleMenu, false, Fading.eFadingColors.Black, 0f);
    }
}
