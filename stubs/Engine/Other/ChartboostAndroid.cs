// Stand-in for the Chartboost ad SDK's Android binding (ChartboostAndroid). No ads are ever shown: init only logs
// the call.
public static class ChartboostAndroid
{
	public static void init(string appId, string appSignature, bool flag)
	{
		UnityEngine.Debug.Log("ChartboostAndroid.init " + appId);
	}
}
