using UnityEngine;
using System;
using System.IO;
using System.Globalization;

public static class Debugger
{
	private static bool mInitialized;
	private static StreamWriter mLogMobileWriter; 

	private static readonly string mLogFilePrefix = "PixelHeroesLOG";
	private static readonly string mLogFileExtension = ".txt";
	
	public static void InitLogging()
	{
		if (mInitialized) {
			return;
		}
		
		try {
			
			// Get data folder:
			string logFileLocation = SaveManager.GetDataDirectory();
			
			// Check data folder exists on device:
			if (!Directory.Exists(logFileLocation)) {
				return;
			}
			
			// Construct log path in persistent storage:
			logFileLocation = logFileLocation + mLogFilePrefix + GameState.saveVersion + mLogFileExtension;
			
			// Create the file (may overwrite the previous one):
			mLogMobileWriter = new StreamWriter(File.Open(logFileLocation, FileMode.Create)); 
			
			// Route all log callbacks to log file:
			mInitialized = true;
			Application.RegisterLogCallback(new Application.LogCallback(LogCallback));
			
			// Header comment with datestamp + version:
			UnityEngine.Debug.Log("VERSION=" + GameState.saveVersion + " DATE=" + DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
			UnityEngine.Debug.Log("PLATFORM=" + Application.platform.ToString());
		}
		catch (System.Exception) {}
		
		mInitialized = true;
	}
	
	public static void LogCallback(string bMessage, string bStacktrace, LogType bType)
	{
		string logLine = bType.ToString() + ": " + bMessage + " [" + bStacktrace + "]";
		
		// Log:
		if (mLogMobileWriter != null) {
			mLogMobileWriter.WriteLine(logLine);
		
			// Immediately flush to discover bugs quicker:
			mLogMobileWriter.Flush();
		}
	}
}
