/*
 * Saves and loads game data under Unity's persistent data path: a plain-text settings file of
 * key=value lines, and five encrypted binary files holding graveyard records, battle-log progress,
 * the run summary, run records and checkpoints. Every binary file goes through WriteFile or
 * ReadFile. These open the shared writer or reader, handle a two-int header, then call a callback
 * that writes or reads the body through that same static field. Each open first disposes both
 * fields, so only one stream is live at a time. Initialize must run first, because every path is
 * dataDirectory concatenated with a file name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public static class SaveManager
{
    private static readonly int InternalVersion = 30;
    /// <summary>
    /// Each file version is written by WriteFile as the first header int; on read, that int becomes
    /// reader.SaveVersion and the body readers branch on it.
    /// </summary>
    private static readonly int GraveyardFileVersion = 30;
    private static readonly int ProgressFileVersion = 31;
    private static readonly int StatsFileVersion = 31;
    private static readonly int RecordsFileVersion = 31;
    private static readonly int CheckpointsFileVersion = 31;
    private static readonly string SettingsFileName = "settings.txt";
    private static readonly string GraveyardFileName = "pixelheroesTO.dat";
    private static readonly string ProgressFileName = "pixelheroesPR.dat";
    private static readonly string StatsFileName = "pixelheroesST.dat";
    private static readonly string RecordsFileName = "pixelheroesSR.dat";
    private static readonly string CheckpointsFileName = "pixelheroesSC.dat";
    /// <summary>
    /// In ResolveText, a text starting with this marker is replaced by the first-language text.
    /// </summary>
    private static readonly string FallbackMarker = "$";
    private static readonly string HiddenTextPrefix =
        GameUtils.MicroSignChar.ToString();
    private static readonly string MissingText = "*MISSING!";
    /// <summary>
    /// In ResolveText, every occurrence is turned into a newline.
    /// </summary>
    private static readonly string LineBreakMarker = string.Empty + '~';
    public static readonly string PlayerPrefix = "*P* ";
    private static readonly string VersionKey = "Version";
    private static readonly string InternalKey = "Internal";
    private static readonly string LanguageKey = "Language";
    private static readonly string MusicKey = "Music";
    private static readonly string SfxKey = "SFX";
    private static readonly string FullscreenKey = "ModeFullscreen";
    private static readonly string WindowWidthKey = "WindowWidth";
    private static readonly string WindowHeightKey = "WindowHeight";
    private static readonly string EnglishValue = "ENGLISH";
    private static readonly string GermanValue = "GERMAN";
    private static readonly string OnValue = "ON";
    private static readonly string OffValue = "OFF";
    /// <summary>
    /// While this is empty, Initialize has not run, and it uses this as its guard.
    /// </summary>
    private static string dataDirectory = string.Empty;
    /// <summary>
    /// Scratch list passed between the public graveyard methods and their callbacks, which take no
    /// parameters.
    /// </summary>
    private static List<BattleStatistics> graveyardRecords = null;
    /// <summary>
    /// The shared stream that the read and write callbacks use; Dispose resets it to null when it
    /// is disposed.
    /// </summary>
    private static EncryptedReader reader = null;
    private static EncryptedWriter writer = null;
    /// <summary>
    /// COUNT means no scene has been loaded; ReadRecordsData sets it from the records file.
    /// </summary>
    private static eScenes currentScene = eScenes.COUNT;
    public static eScenes GetCurrentScene()
    {
        return SaveManager.currentScene;
    }
    public static string GetDataDirectory()
    {
        return SaveManager.dataDirectory;
    }
    /// <summary>
    /// Runs its setup only once; later calls return at the guard.
    /// </summary>
    public static void Initialize()
    {
        if (SaveManager.dataDirectory != string.Empty)
        {
            return;
        }
        Debugger.InitLogging();
        SaveManager.SetCryptoKeys();
        // The separator matches the platform path: "/" if the path has one, otherwise two
        // backslash characters, so "C:\Data" becomes "C:\Data\\".
        string text = "/";
        if (!Application.persistentDataPath.Contains(text))
        {
            text = "\\\\";
        }
        SaveManager.dataDirectory = Application.persistentDataPath + text;
        Debugger.InitLogging();
    }
    private static void SetCryptoKeys()
    {
        ObscuredInt.SetNewCryptoKey(35491);
        ObscuredFloat.SetNewCryptoKey(80572);
        ObscuredString.SetNewCryptoKey("42856");
    }
    /// <summary>
    /// Accepts null, swallows any exception from Dispose, and clears whichever static field held
    /// the object so it is not used again after disposal.
    /// </summary>
    public static void Dispose(IDisposable disposable)
    {
        if (disposable == null)
        {
            return;
        }
        try
        {
            disposable.Dispose();
        }
        catch (Exception)
        {
        }
        if (disposable == SaveManager.reader)
        {
            SaveManager.reader = null;
        }
        if (disposable == SaveManager.writer)
        {
            SaveManager.writer = null;
        }
    }
    /// <summary>
    /// The header is the file version, then GameState.saveVersion; the callback then writes the
    /// body. Exceptions are swallowed and the caller gets no result.
    /// </summary>
    private static void WriteFile(string fileName, int fileVersion, SaveManager.WriteCallback writeContent)
    {
        Dispose(reader);
        Dispose(writer);
        try
        {
            SaveManager.writer = new EncryptedWriter(fileName);
            SaveManager.writer.Write(fileVersion);
            SaveManager.writer.Write(GameState.saveVersion);
            writeContent();
            SaveManager.writer.Close();
        }
        catch (Exception)
        {
        }
        Dispose(writer);
    }
    /// <summary>
    /// Returns false if the file is missing, the callback rejects it, or anything throws; otherwise
    /// it returns the callback's result. With keepOpen the reader stays in the static field for the
    /// caller.
    /// </summary>
    private static bool ReadFile(string fileName, int fileVersion, SaveManager.ReadCallback readContent, bool keepOpen)
    {
        if (!SaveManager.FileExists(fileName))
        {
            return false;
        }
        Dispose(reader);
        Dispose(writer);
        bool flag = false;
        try
        {
            SaveManager.reader = new EncryptedReader(fileName);
            // The first header int becomes SaveVersion. The second header field depends on it: for
            // 31 a plain int is skipped, for 25 to 29 an obscured int is skipped, and below 25
            // nothing is skipped.
            SaveManager.reader.SaveVersion =
                SaveManager.reader.ReadInt();
            if (reader.SaveVersion >= 30)
            {
                SaveManager.reader.ReadInt();
            }
            if (reader.SaveVersion >= 25 && reader.SaveVersion < 30)
            {
                SaveManager.reader.ReadObscuredInt();
            }
            flag = readContent();
        }
        catch (Exception)
        {
            flag = false;
        }
        if (!keepOpen)
        {
            Dispose(reader);
        }
        return flag;
    }
    /// <summary>
    /// Overwrites the target and ignores copy errors.
    /// </summary>
    public static void CopyFile(string sourcePath, string targetPath)
    {
        if (File.Exists(sourcePath))
        {
            try
            {
                File.Copy(sourcePath, targetPath, true);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// With removeIfMissing, a target copy whose source no longer exists is deleted; otherwise it
    /// is left as is.
    /// </summary>
    public static void CopyFileOrRemove(string sourceDirectory, string targetDirectory, string fileName, bool removeIfMissing = false)
    {
        string text = sourceDirectory + fileName;
        string targetPath = targetDirectory + fileName;
        try
        {
            if (File.Exists(text))
            {
                SaveManager.CopyFile(text, targetPath);
            }
            else if (removeIfMissing && File.Exists(targetPath))
            {
                File.Delete(targetPath);
            }
        }
        catch (Exception)
        {
        }
    }
    /// <summary>
    /// Copies the five binary saves with the default removeIfMissing of false; the settings file is
    /// not copied.
    /// </summary>
    public static void CopyAllSaves(string targetDirectory)
    {
        SaveManager.CopyFileOrRemove(SaveManager.dataDirectory, targetDirectory, SaveManager.GraveyardFileName);
        SaveManager.CopyFileOrRemove(SaveManager.dataDirectory, targetDirectory, SaveManager.ProgressFileName);
        SaveManager.CopyFileOrRemove(SaveManager.dataDirectory, targetDirectory, SaveManager.StatsFileName);
        SaveManager.CopyFileOrRemove(SaveManager.dataDirectory, targetDirectory, SaveManager.RecordsFileName);
        SaveManager.CopyFileOrRemove(SaveManager.dataDirectory, targetDirectory, SaveManager.CheckpointsFileName);
    }
    /// <summary>
    /// Reads one string per language in enum order, so the stream always advances COUNT strings;
    /// entry 0 serves as the fallback for the current language.
    /// </summary>
    public static string ReadLocalizedString(EncryptedReader source)
    {
        List<string> list = new List<string>();
        for (int i = 0; i < (int)GameDefaults.eLanguages.COUNT; i++)
        {
            list.Add(source.ReadString());
        }
        list[(int)GameDefaults.CurrentLanguage] = SaveManager.ResolveText(list[(int)GameDefaults.CurrentLanguage], list[0]);
        return list[(int)GameDefaults.CurrentLanguage];
    }
    /// <summary>
    /// Like ReadLocalizedString but per list. list[0][j] is read for each j, so the first-language
    /// list needs at least as many entries as the current-language list.
    /// </summary>
    public static List<string> ReadLocalizedStrings(EncryptedReader source)
    {
        List<List<string>> list = new List<List<string>>();
        for (int i = 0; i < (int)GameDefaults.eLanguages.COUNT; i++)
        {
            list.Add(source.ReadStringList());
        }
        for (int j = 0; j < list[(int)GameDefaults.CurrentLanguage].Count; j++)
        {
            list[(int)GameDefaults.CurrentLanguage][j] =
                SaveManager.ResolveText(list[(int)GameDefaults.CurrentLanguage][j], list[0][j]);
        }
        return list[(int)GameDefaults.CurrentLanguage];
    }
    /// <summary>
    /// The order matters. An empty text becomes MissingText before any fallback is considered. A
    /// marked text is swapped for the fallback, and only then checked for the hidden prefix.
    /// Example: "$" with fallback "Hi~there" returns "Hi\nthere". An empty fallback is returned as
    /// an empty string, not as MissingText.
    /// </summary>
    private static string ResolveText(string text, string fallback)
    {
        if (text == string.Empty)
        {
            return SaveManager.MissingText;
        }
        if (text.StartsWith(SaveManager.FallbackMarker))
        {
            text = fallback;
        }
        if (text.StartsWith(SaveManager.HiddenTextPrefix))
        {
            return string.Empty;
        }
        if (text.Contains(SaveManager.LineBreakMarker))
        {
            text = text.Replace(SaveManager.LineBreakMarker, "\n");
        }
        return text;
    }
    private static void OnOutdatedFile()
    {
    }
    private static bool FileExists(string fileName)
    {
        return File.Exists(fileName);
    }
    private static string ToOnOff(bool value)
    {
        return value ? SaveManager.OnValue : SaveManager.OffValue;
    }
    /// <summary>
    /// Overwrites the file in UTF-8. The first line is the version text with no key, then the
    /// key=value lines follow, ending with an EndOfFile line. Language is written as GERMAN only
    /// for German and as ENGLISH otherwise.
    /// </summary>
    public static void SaveSettings()
    {
        StreamWriter streamWriter = null;
        try
        {
            string text = "=";
            streamWriter = new StreamWriter(SaveManager.dataDirectory + SaveManager.SettingsFileName, false, System.Text.Encoding.UTF8);
            streamWriter.WriteLine(GameState.versionText);
            streamWriter.WriteLine(SaveManager.VersionKey + text + GameState.saveVersion.ToString());
            streamWriter.WriteLine(SaveManager.InternalKey + text + SaveManager.InternalVersion.ToString());
            streamWriter.WriteLine(SaveManager.LanguageKey + text + ((GameDefaults.CurrentLanguage != GameDefaults.eLanguages.German) ? SaveManager.EnglishValue : SaveManager.GermanValue));
            streamWriter.WriteLine(SaveManager.MusicKey + text + SaveManager.ToOnOff(GameDefaults.MusicEnabled));
            streamWriter.WriteLine(SaveManager.SfxKey + text + SaveManager.ToOnOff(GameDefaults.SoundEnabled));
            streamWriter.WriteLine(SaveManager.FullscreenKey + text + SaveManager.ToOnOff(tk2dCamera.pOptionsResolutionFullscreen));
            streamWriter.WriteLine(SaveManager.WindowWidthKey + text + GameDefaults.DefaultWidth.ToString());
            streamWriter.WriteLine(SaveManager.WindowHeightKey + text + GameDefaults.DefaultHeight.ToString());
            streamWriter.WriteLine("EndOfFile");
            streamWriter.Flush();
            streamWriter.Close();
        }
        catch (Exception)
        {
        }
        Dispose(streamWriter);
    }
    /// <summary>
    /// Takes the first line that contains the key anywhere plus an '='. It returns everything after
    /// the first '=', lowercased, so "Music=OFF" gives "off". If no line matches, it returns "0".
    /// </summary>
    private static string GetSettingValue(List<string> lines, string key)
    {
        try
        {
            foreach (string text in lines)
            {
                if (text.Contains(key) && text.Contains("="))
                {
                    return text.Substring(text.IndexOf("=") + 1).ToLowerInvariant();
                }
            }
        }
        catch (Exception)
        {
        }
        return "0";
    }
    /// <summary>
    /// Reads at most 20 lines and compares values with the lowercased constants. Music and SFX stay
    /// on unless the value is exactly "off"; fullscreen is on only for "on".
    /// </summary>
    public static bool LoadSettings()
    {
        bool flag = false;
        string text = SaveManager.dataDirectory + SaveManager.SettingsFileName;
        if (File.Exists(text))
        {
            StreamReader streamReader = null;
            try
            {
                streamReader = new StreamReader(SaveManager.dataDirectory + SaveManager.SettingsFileName, System.Text.Encoding.UTF8);
                List<string> list = new List<string>();
                while (!streamReader.EndOfStream && list.Count < 20)
                {
                    list.Add(streamReader.ReadLine());
                }
                GameDefaults.CurrentLanguage =
                    ((SaveManager.GetSettingValue(list, SaveManager.LanguageKey) == SaveManager.GermanValue.ToLowerInvariant()) ? GameDefaults.eLanguages.German : GameDefaults.eLanguages.English);
                GameDefaults.MusicEnabled = (SaveManager.GetSettingValue(list, SaveManager.MusicKey) != SaveManager.OffValue.ToLowerInvariant());
                GameDefaults.SoundEnabled = (SaveManager.GetSettingValue(list, SaveManager.SfxKey) != SaveManager.OffValue.ToLowerInvariant());
                tk2dCamera.pOptionsResolutionFullscreen = (SaveManager.GetSettingValue(list, SaveManager.FullscreenKey) == SaveManager.OnValue.ToLowerInvariant());
                // A missing size reads as "0" and is clamped up to the reference size. An
                // unparsable one throws: flag stays false, so ApplyDefaults runs after the earlier
                // fields have already been assigned.
                GameDefaults.DefaultWidth = GameUtils.ClampInt(int.Parse(SaveManager.GetSettingValue(list, SaveManager.WindowWidthKey)), (int)SceneInitializer.ReferenceWidth, 9999999);
                GameDefaults.DefaultHeight = GameUtils.ClampInt(int.Parse(SaveManager.GetSettingValue(list, SaveManager.WindowHeightKey)), (int)SceneInitializer.ReferenceHeight, 9999999);
                flag = true;
                streamReader.Close();
            }
            catch (Exception)
            {
            }
            Dispose(streamReader);
        }
        if (!flag)
        {
            GameDefaults.ApplyDefaults();
        }
        return flag;
    }
    /// <summary>
    /// Read-modify-write: the whole graveyard file is reloaded, the record is appended, and the
    /// whole file is rewritten. The scratch list is then emptied and dropped.
    /// </summary>
    public static void AddRecord(BattleStatistics record)
    {
        SaveManager.graveyardRecords = null;
        SaveManager.LoadRecords(ref SaveManager.graveyardRecords);
        SaveManager.graveyardRecords.Add(record);
        SaveManager.WriteFile(SaveManager.dataDirectory + SaveManager.GraveyardFileName, SaveManager.GraveyardFileVersion, new SaveManager.WriteCallback(SaveManager.WriteGraveyardData));
        SaveManager.graveyardRecords.Clear();
        SaveManager.graveyardRecords = null;
    }
    public static void DeleteGraveyardFile()
    {
        File.Delete(SaveManager.dataDirectory + SaveManager.GraveyardFileName);
    }
    /// <summary>
    /// Always yields a list, empty when the file is missing or rejected. Records read before an
    /// exception remain in it.
    /// </summary>
    public static void LoadRecords(ref List<BattleStatistics> records)
    {
        SaveManager.graveyardRecords = new List<BattleStatistics>();
        SaveManager.ReadFile(SaveManager.dataDirectory + SaveManager.GraveyardFileName, SaveManager.GraveyardFileVersion, new SaveManager.ReadCallback(SaveManager.ReadGraveyardData), false);
        records = SaveManager.graveyardRecords;
    }
    private static void WriteGraveyardData()
    {
        SaveManager.writer.Write(SaveManager.graveyardRecords.Count);
        for (int i = 0; i < SaveManager.graveyardRecords.Count; i++)
        {
            SaveManager.graveyardRecords[i].Save(SaveManager.writer);
        }
    }
    /// <summary>
    /// Accepts SaveVersion 16 or anything from 20 up; 18, for example, is rejected.
    /// </summary>
    private static bool ReadGraveyardData()
    {
        if (SaveManager.reader.SaveVersion < 20 &&
            SaveManager.reader.SaveVersion != 16)
        {
            SaveManager.OnOutdatedFile();
            return false;
        }
        int num = SaveManager.reader.ReadInt();
        for (int i = 0; i < num; i++)
        {
            BattleStatistics record = new BattleStatistics();
            record.Load(SaveManager.reader);
            SaveManager.graveyardRecords.Add(record);
        }
        return true;
    }
    public static void SaveProgress()
    {
        SaveManager.WriteFile(SaveManager.dataDirectory + SaveManager.ProgressFileName, SaveManager.ProgressFileVersion, new SaveManager.WriteCallback(SaveManager.WriteProgressData));
    }
    /// <summary>
    /// The battle log is cleared before reading, so a missing or rejected file leaves it empty. The
    /// file is then always rewritten in the current format.
    /// </summary>
    public static void LoadProgress()
    {
        BattleLog.Clear();
        SaveManager.ReadFile(SaveManager.dataDirectory + SaveManager.ProgressFileName, SaveManager.ProgressFileVersion, new SaveManager.ReadCallback(SaveManager.ReadProgressData), false);
        BattleLog.Refresh();
        SaveManager.SaveProgress();
    }
    private static void WriteProgressData()
    {
        // The body repeats the version. ReadProgressData branches on this inner int, not on the
        // header.
        SaveManager.writer.Write(SaveManager.ProgressFileVersion);
        BattleLog.Save(SaveManager.writer);
    }
    private static bool ReadProgressData()
    {
        // An inner version of 11 or more uses the current format, and 6 or 7 use the legacy
        // loader; every other value is rejected.
        int num = SaveManager.reader.ReadInt();
        if (num < 11 && num != 6 && num != 7)
        {
            SaveManager.OnOutdatedFile();
            return false;
        }
        if (num >= 11)
        {
            BattleLog.Load(SaveManager.reader);
        }
        else
        {
            BattleLog.LoadLegacy(SaveManager.reader);
        }
        return true;
    }
    /// <summary>
    /// True only when all three run files exist; the graveyard and progress files are not checked.
    /// </summary>
    public static bool HasSaveFiles()
    {
        return SaveManager.FileExists(SaveManager.dataDirectory + SaveManager.StatsFileName) &&
               SaveManager.FileExists(SaveManager.dataDirectory + SaveManager.RecordsFileName) && SaveManager.FileExists(SaveManager.dataDirectory + SaveManager.CheckpointsFileName);
    }
    public static void DeleteStatsRecordsAndCheckpoints()
    {
        File.Delete(SaveManager.dataDirectory + SaveManager.StatsFileName);
        File.Delete(SaveManager.dataDirectory + SaveManager.RecordsFileName);
        File.Delete(SaveManager.dataDirectory + SaveManager.CheckpointsFileName);
    }
    /// <summary>
    /// Starts a chain: stats, then records, then checkpoints, each step skipped when GameState is
    /// not valid.
    /// </summary>
    public static void SaveStats()
    {
        if (!GameState.IsValid())
        {
            return;
        }
        SaveManager.WriteFile(SaveManager.dataDirectory + SaveManager.StatsFileName, SaveManager.StatsFileVersion, new SaveManager.WriteCallback(SaveManager.WriteStatsData));
        SaveManager.SaveRecords();
    }
    public static void SaveRecords()
    {
        if (!GameState.IsValid())
        {
            return;
        }
        SaveManager.WriteFile(SaveManager.dataDirectory + SaveManager.RecordsFileName, SaveManager.RecordsFileVersion, new SaveManager.WriteCallback(SaveManager.WriteRecordsData));
        SaveManager.SaveCheckpoints();
    }
    public static void SaveCheckpoints()
    {
        if (!GameState.IsValid())
        {
            return;
        }
        SaveManager.WriteFile(SaveManager.dataDirectory + SaveManager.CheckpointsFileName, SaveManager.CheckpointsFileVersion, new SaveManager.WriteCallback(SaveManager.WriteCheckpointData));
    }
    private static void WriteStatsData()
    {
        GameState.CurrentRun.SaveSummary(SaveManager.writer);
    }
    private static void WriteRecordsData()
    {
        // The scene goes first because ReadRecordsData reads it back as an enum before the run
        // data.
        SaveManager.writer.Write(ScreenBase.CurrentScene);
        GameState.CurrentRun.Save(SaveManager.writer);
    }
    /// <summary>
    /// The write order must match the read order. ReadCheckpointData consumes the samples and
    /// counters, and the caller reads the scene's part from the reader that LoadCheckpoint returns.
    /// </summary>
    private static void WriteCheckpointData()
    {
        RandomSource.ExportSamples(SaveManager.writer);
        GameState.CurrentRun.SaveCounters(SaveManager.writer);
        ScreenBase.current.WriteCheckpoint(SaveManager.writer);
    }
    /// <summary>
    /// Stats must load before records, because ReadStatsData creates the CurrentRun that
    /// ReadRecordsData fills; the &amp;&amp; skips records when stats fail. Any failure resets
    /// GameState.
    /// </summary>
    public static bool LoadGameState()
    {
        GameState.Reset();
        SaveManager.currentScene = eScenes.COUNT;
        bool flag = SaveManager.ReadFile(SaveManager.dataDirectory + SaveManager.StatsFileName, SaveManager.StatsFileVersion, new SaveManager.ReadCallback(SaveManager.ReadStatsData), false) && SaveManager.ReadFile(SaveManager.dataDirectory + SaveManager.RecordsFileName, SaveManager.RecordsFileVersion, new SaveManager.ReadCallback(SaveManager.ReadRecordsData), false);
        flag = (flag && GameState.IsValid());
        if (!flag)
        {
            GameState.Reset();
        }
        return flag;
    }
    /// <summary>
    /// Leaves the reader open and positioned after the counters, for the scene's checkpoint data;
    /// the caller closes it with CloseReader.
    /// </summary>
    public static EncryptedReader LoadCheckpoint()
    {
        SaveManager.ReadFile(SaveManager.dataDirectory + SaveManager.CheckpointsFileName, SaveManager.CheckpointsFileVersion, new SaveManager.ReadCallback(SaveManager.ReadCheckpointData), true);
        return SaveManager.reader;
    }
    public static void CloseReader()
    {
        SaveManager.Dispose(SaveManager.reader);
    }
    private static bool ReadStatsData()
    {
        if (SaveManager.reader.SaveVersion < 11 && SaveManager.reader.SaveVersion != 7)
        {
            return false;
        }
        // Files below version 30 carry an extra int before the summary, and it is skipped here.
        if (SaveManager.reader.SaveVersion < 30)
        {
            SaveManager.reader.ReadInt();
        }
        GameState.CurrentRun = new SaveData();
        GameState.CurrentRun.ReadSummary(SaveManager.reader);
        return true;
    }
    private static bool ReadRecordsData()
    {
        if (SaveManager.reader.SaveVersion < 11 && SaveManager.reader.SaveVersion != 7)
        {
            return false;
        }
        SaveManager.currentScene = SaveManager.reader.ReadEnum<eScenes>();
        GameState.CurrentRun.Load(SaveManager.reader);
        return true;
    }
    private static bool ReadCheckpointData()
    {
        if (SaveManager.reader.SaveVersion < 11 && SaveManager.reader.SaveVersion != 7)
        {
            return false;
        }
        RandomSource.LoadSamples(SaveManager.reader);
        GameState.CurrentRun.LoadCounters(SaveManager.reader);
        return true;
    }
    /// <summary>
    /// The callbacks take no arguments; they work through the static reader, writer and
    /// graveyardRecords fields.
    /// </summary>
    private delegate void WriteCallback();
    private delegate bool ReadCallback();
}
