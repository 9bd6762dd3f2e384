// The player: stand-in for the engine's program that loads scenes and runs frames.
// PlayerSession loads the first scene and takes typed commands, one per line, as a player at the screen would act;
// one frame runs after each command (wait runs many), and a scene change asked for by Application.LoadLevel follows
// at the end of its frame. It ends on Application.Quit or at the end of the input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PlayerSession
{
	public TextWriter Output = TextWriter.Null;

	public bool Finished { get { return EngineHost.QuitRequested; } }

	// Starts the engine afresh at that scene (the editor playing it, if it is not the first) and runs its first frame.
	public PlayerSession(string sceneName = "SceneSplashscreen", string platform = null)
	{
		EngineHost.ResetAll();
		if (platform != null)
			EngineHost.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform);
		EngineHost.IsEditor = sceneName != "SceneSplashscreen";
		if (!SceneFactory.Controllers.ContainsKey(sceneName))
			throw new ArgumentException("unknown scene " + sceneName);
		EngineHost.SceneBuilder = SceneFactory.Build;
		EngineHost.LoadScene(sceneName);
		Frame();
	}

	public void Run(TextReader input, TextWriter output)
	{
		Output = output;
		string line;
		while (!Finished && (line = input.ReadLine()) != null)
			Execute(line);
		if (!Finished)
			Application.Quit();
	}

	public void Execute(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		int frames = 1;
		try
		{
			frames = Command(words);
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			Output.WriteLine("bad command: " + line);
			return;
		}
		for (int i = 0; i < frames && !Finished; i++)
			Frame();
	}

	// Carries out one command; gives the number of frames to run after it.
	int Command(string[] words)
	{
		int frames = 1;
		switch (words[0])
		{
			case "wait":
				frames = Math.Max(1, (int)Math.Ceiling(Number(words, 1) / EngineHost.FrameStep - 0.001f));
				break;
			case "press":
				Press(words[1], words.Length > 2 ? words[2] : null);
				break;
			case "click":
				Click(words[1]);
				break;
			case "mouse":
				EngineHost.SetMousePosition(new Vector3(Number(words, 1), Number(words, 2), 0f));
				break;
			case "down":
			case "up":
				EngineHost.SetMouseButton(0, words[0] == "down");
				break;
			case "key":
				Key(words);
				return 0;
			case "show":
				foreach (string screenLine in ScreenLines())
					Output.WriteLine(screenLine);
				break;
			case "quit":
				Application.Quit();
				return 0;
			default:
				throw new ArgumentException(words[0]);
		}
		return frames;
	}

	// The screen: the scene's name, the text of every visible text mesh, every visible button and whether it is enabled.
	public List<string> ScreenLines()
	{
		List<string> lines = new List<string> { "scene " + Application.loadedLevelName };
		foreach (GameObject gameObject in EngineHost.AllObjects.Where(o => o.activeInHierarchy))
		{
			tk2dButton button = gameObject.GetComponent<tk2dButton>();
			tk2dTextMesh text = gameObject.GetComponent<tk2dTextMesh>();
			bool isLabel = gameObject.name == "TextMesh" && gameObject.transform.parent != null
				&& gameObject.transform.parent.GetComponent<tk2dButton>() != null;
			if (button != null)
			{
				Transform label = gameObject.transform.FindChild("TextMesh");
				string caption = label == null ? string.Empty : label.GetComponent<tk2dTextMesh>().text;
				lines.Add("button " + PathOf(gameObject) + (button.enabled ? " enabled" : " disabled")
					+ (string.IsNullOrEmpty(caption) ? string.Empty : ": " + OneLine(caption)));
			}
			if (text != null && !isLabel && !string.IsNullOrEmpty(text.text))
				lines.Add("text " + PathOf(gameObject) + ": " + OneLine(text.text));
			AudioSource audio = gameObject.GetComponent<AudioSource>();
			if (audio != null && (audio.isPlaying || audio.oneShotCount > 0))
				lines.Add("audio " + PathOf(gameObject) + ": " + (audio.isPlaying ? "playing " + audio.clip.name : "stopped")
					+ (audio.oneShotCount > 0 ? ", " + audio.oneShotCount + " sounds, last " + audio.lastOneShot.name : string.Empty));
		}
		lines.Add("screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : " windowed"));
		return lines;
	}

	// Sends a message the way a scene button wired to it would: to the active object whose script has that method.
	void Press(string message, string objectName)
	{
		int pick = Pick(ref objectName);
		List<GameObject> targets = EngineHost.AllObjects
			.Where(o => o.activeInHierarchy && (objectName == null || Matches(o, objectName))
				&& o.mComponents.Any(c => Receives(c, message)))
			.ToList();
		if (pick > 0 && pick <= targets.Count)
			targets = targets.GetRange(pick - 1, 1);
		// called directly, not through SendMessage (which only logs what a receiver throws), so that errors show
		if (targets.Count == 1)
			foreach (Component receiver in targets[0].mComponents.Where(c => Receives(c, message)).ToArray())
				Guard(() => { MethodInfo m = FindMethod(receiver.GetType(), message); m.Invoke(receiver, m.GetParameters().Length == 0 ? null : new object[] { null }); });
		else
			Output.WriteLine((targets.Count == 0 ? "no object has " : "several objects have ") + message
				+ string.Concat(targets.Select(o => " " + PathOf(o))));
	}

	// Presses a tk2dButton by its object's name: its events fire and it sends its message.
	void Click(string objectName)
	{
		int pick = Pick(ref objectName);
		List<tk2dButton> buttons = EngineHost.AllObjects
			.Where(o => o.activeInHierarchy && Matches(o, objectName))
			.Select(o => o.GetComponent<tk2dButton>()).Where(b => b != null).ToList();
		if (pick > 0 && pick <= buttons.Count)
			buttons = buttons.GetRange(pick - 1, 1);
		bool pressed = true;
		if (buttons.Count == 1)
			Guard(() => pressed = buttons[0].Press());
		if (!pressed)
			Output.WriteLine("button " + objectName + " takes no input (disabled or blocked)");
		if (buttons.Count != 1)
			Output.WriteLine((buttons.Count == 0 ? "no button " : "several buttons ") + objectName
				+ string.Concat(buttons.Select(b => " " + PathOf(b.gameObject))));
	}

	// key <KeyCode> taps the key (down for one frame, then up); key <KeyCode> down|up holds or releases it.
	void Key(string[] words)
	{
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
		if (words.Length > 2)
		{
			EngineHost.SetKey(key, words[2] == "down");
			Frame();
			return;
		}
		EngineHost.SetKey(key, true);
		Frame();
		EngineHost.SetKey(key, false);
		if (!Finished)
			Frame();
	}

	void Frame()
	{
		Guard(EngineHost.Frame);
	}

	// Runs game code; an exception it throws is reported and the session goes on, as the engine logs it and goes on.
	void Guard(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Output.WriteLine("error " + e.GetType().Name + ": " + e.Message);
		}
	}

	// A script that has the method and has started: a scene's buttons reach its scripts only after their first frame.
	static bool Receives(Component component, string message)
	{
		return component is MonoBehaviour && ((MonoBehaviour)component).mStarted && FindMethod(component.GetType(), message) != null;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && m.GetParameters().Length <= 1)
					return m;
		return null;
	}

	// "name#n" picks the n-th of several objects with that name, in the order show lists them; gives n (0: none).
	static int Pick(ref string name)
	{
		int mark = name == null ? -1 : name.LastIndexOf('#');
		int n;
		if (mark < 0 || !int.TryParse(name.Substring(mark + 1), out n))
			return 0;
		name = name.Substring(0, mark);
		return n;
	}

	// An object's name, or its path below the top object (a/b/c), or the end of that path.
	static bool Matches(GameObject gameObject, string name)
	{
		string path = PathOf(gameObject);
		return gameObject.name == name || path == name || path.EndsWith("/" + name);
	}

	static string PathOf(GameObject gameObject)
	{
		string path = gameObject.name;
		for (Transform parent = gameObject.transform.parent; parent != null && parent.parent != null; parent = parent.parent)
			path = parent.name + "/" + path;
		return path;
	}

	static string OneLine(string text)
	{
		return text.Replace("\r", string.Empty).Replace("\n", "\\n");
	}

	static float Number(string[] words, int index)
	{
		return float.Parse(words[index], CultureInfo.InvariantCulture);
	}
}
