// Stand-in for the Chartboost ad SDK's Android binding (ChartboostAndroid). No ads are ever shown: init only
// records the arguments it was given, which the player and tests can read, and logs the call.
public static class ChartboostAndroid
{
	public static string AppId { get; private set; }
	public static string AppSignature { get; private set; }
	// The game passes false; what the SDK does with it is not visible from the game, so it is only recorded.
	public static bool Flag { get; private set; }
	public static int InitCount { get; private set; }

	public static void init(string appId, string appSignature, bool flag)
	{
		AppId = appId;
		AppSignature = appSignature;
		Flag = flag;
		InitCount++;
		UnityEngine.Debug.Log("ChartboostAndroid.init " + appId);
	}
}
