// The player: stand-in for the engine's program that loads scenes and runs frames.
// Usage: Player [--scene SceneName] [--platform RuntimePlatformName]; commands come on standard input (README.md).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "SceneSplashscreen";
		string platform = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--scene")
				scene = args[i + 1];
			else if (args[i] == "--platform")
				platform = args[i + 1];
			else
				return Usage();
		}
		if (args.Length % 2 != 0 || !SceneFactory.Controllers.ContainsKey(scene))
			return Usage();
		new PlayerSession(scene, platform).Run(Console.In, Console.Out);
		return 0;
	}

	static int Usage()
	{
		Console.Error.WriteLine("usage: Player [--scene SceneName] [--platform RuntimePlatformName]; scenes: "
			+ string.Join(" ", SceneFactory.Controllers.Keys));
		return 2;
	}
}
