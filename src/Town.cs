/////////////////////////////////////////////////////////////////////////////////
///
/// Town is the scene between the buildings. For now it holds the town's state
/// that the other scenes set.
///
/////////////////////////////////////////////////////////////////////////////////

public abstract class Town : ScreenBase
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
}
