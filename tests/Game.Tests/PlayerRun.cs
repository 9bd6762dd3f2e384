// Runs the player program as a person would: a fresh data folder, typed commands on standard input, the screen read
// back from standard output. In-process tests share the game's statics, so no test runs in parallel with another.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerRun
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public string Output = "";

	// Starts the player with these arguments, types the commands and returns what it printed.
	public string Play(string commands, params string[] args)
	{
		Directory.CreateDirectory(DataPath);
		var start = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			UseShellExecute = false, WorkingDirectory = DataPath,
		};
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		foreach (var a in args) start.ArgumentList.Add(a);
		start.Environment["GAME_DATA_PATH"] = DataPath;
		using (var p = Process.Start(start))
		{
			var stderr = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
			p.StandardInput.Close();
			Output = p.StandardOutput.ReadToEnd();
			if (!p.WaitForExit(120000)) { p.Kill(true); throw new TimeoutException(Output); }
			Assert.True(p.ExitCode == 0, "player exit " + p.ExitCode + ": " + stderr.Result);
		}
		return Output;
	}

	public string DataFile(string name) { return Path.Combine(DataPath, name); }

	// The debug log file the game writes in the data folder.
	public string LogFile() { return Directory.GetFiles(DataPath, "*LOG*.txt")[0]; }

	// The three files of a saved game, as SaveManager names them.
	public static readonly string[] SaveFiles = { SaveFileName("StatsFileName"), SaveFileName("RecordsFileName"), SaveFileName("CheckpointsFileName") };

	// Copies a saved game from one data folder to another.
	public static void CopySaves(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (string file in SaveFiles)
			File.Copy(Path.Combine(from, file), Path.Combine(to, file), true);
	}

	// A save file's name as SaveManager names it, e.g. SaveFileName("StatsFileName").
	public static string SaveFileName(string field)
	{
		return (string)typeof(SaveManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}
}
