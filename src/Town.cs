/*
 * Town is the scene between the buildings: it shows the party and leads to
 * the tavern, the temple, the library and the inventory. It also holds the
 * town's state that the other scenes set.
 */

public class Town : ScreenBase
{
    // Tavern: the hiring visit (COUNT) or a visit of the party in the kingdom
    public enum eCampaigns
    {
        CampaignKingdomMode,
        COUNT
    }

    // the building the party came from
    public enum eTownTokens
    {
        Library
    }

    public enum eTownStates
    {
        Templek
    }

    public static eCampaigns CurrentCampaign = eCampaigns.COUNT;
    public static eTownTokens s_eLastTownToken;
    public static eTownStates fCurrentTownState;

    protected override void SetupScreen()
    {
        audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Town);

        InitializeHeroes();
    }

    protected override void RunScreen()
    {
    }

    public void EventButtonTavern()
    {
        FadeToScene(eScenes.eSceneTavern, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonTemple()
    {
        FadeToScene(eScenes.eSceneTemple, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonLibrary()
    {
        FadeToScene(eScenes.eSceneLibrary, false, Fading.eFadingColors.Black, 0f);
    }

    public void EventButtonInventory()
    {
        FadeToScene(eScenes.eSceneInventory, false, Fading.eFadingColors.Black, 0f);
    }
}
