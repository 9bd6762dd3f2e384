/// <summary>
/// Game scenes numbered 0 to 12, from Splashscreen to Progress; COUNT equals 13.
/// </summary>
public enum eScenes
{
    eSceneSplashscreen,
    eSceneTitleMenu,
    eSceneCredits,

    eSceneTavern,
    eSceneTown,
    eSceneTemple,
    eSceneLibrary,

    eSceneInventory,
    eSceneOverland,
    eSceneBattle,
    eSceneRoomTreasure,

    eSceneGraveyard,
    eSceneProgress,

    COUNT,
}
