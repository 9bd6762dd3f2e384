// The start and the title (J1-J6), the popups of the game scenes (J8, J9), audio and window settings (J30) and the
// debug log (J31) through the player; and how a damaged settings file is handled.
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Each test drives a PlayerRun with a script of semicolon-separated commands and checks the
/// screens its output prints and the files in its data folder. A later Play on the same run starts
/// again at the splash, with the files of the earlier Play still in place.
/// </summary>
public class StartTests
{
	/// <summary>
	/// Answers the language prompt of a first start in English. Once a language is saved, later
	/// Plays on the same run come to the title without this prompt.
	/// </summary>
	const string FirstStart = "wait 5;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 1;";

	/// <summary>
	/// Selectors are counted from 1 here. The wait after the click lets the hero popup open before
	/// Hire is pressed. The wait after Hire lets it close before the next click.
	/// </summary>
	static string Hire(int n)
	{
		return "click v_Prefab_Hero(Clone)/Selector#" + n + ";wait 1;press EventPopupHire;wait 1;";
	}

	// From the title: a new game in the first campaign, three heroes hired, the adventure started, on to the town.
	static readonly string NewGameToTown = "press EventButtonNewGame;wait 1;press EventCampaign1;wait 3;press EventPopupWelcomeButtonOK;wait 2;"
		+ Hire(1) + Hire(2) + Hire(3) + "press EventButtonStart;wait 20;press EventTalkAdvance;wait 1;press EventTalkAdvance;wait 6;";

	/// <summary>
	/// Meant for a later Play on a run that saved a game: the splash passes in 5 seconds, then
	/// Continue loads the scene the save holds.
	/// </summary>
	const string Continue = "wait 5;press EventButtonContinue;wait 3;";

	/// <summary>
	/// Only "error" followed by a space fails the test, so a word such as "errors" in the output
	/// does not.
	/// </summary>
	static void NoErrors(string output)
	{
		Assert.DoesNotContain("error ", output);
		Assert.DoesNotContain("no object has", output);
	}

	// The screens the output shows, each from its "scene" line.
	static string[] Screens(string output)
	{
		// The text before the first "scene " is dropped, so each element begins with its scene
		// name and StartsWith can test it. For example, "log\nscene SceneA\nx\nscene SceneB" gives
		// "SceneA\nx\n" and "SceneB".
		return output.Split("scene ").Skip(1).ToArray();
	}

	static string Settings(PlayerRun r)
	{
		// Read fresh on each call, so a check made after a Play sees what that Play wrote.
		return File.ReadAllText(r.DataFile("settings.txt"));
	}

	[Fact]
	public void J1_SplashShowsVersionThenTitleByItself()
	{
		var r = new PlayerRun();
		r.Play(FirstStart);
		// The first show comes at once and catches the splash. The second, 5 seconds later, shows
		// the title, reached with no press.
		string[] screens = Screens(r.Play("show;wait 5;show"));
		Assert.StartsWith("SceneSplashscreen", screens[0]);
		Assert.Contains("text v_TextMesh_Version: Version 1.00", screens[0]);
		Assert.StartsWith("SceneTitleMenu", screens[1]);
		Assert.Contains("text v_TextMesh_Version: Version 1.00", screens[1]);
		NoErrors(r.Output);
	}

	[Fact]
	public void J2_FirstStart_LanguageOkWaitsForATick_ChoiceSaved()
	{
		var r = new PlayerRun();
		// OK is disabled before a language is checked and enabled 0.1 s after the check. Pressing
		// it leads to the title and saves Language=GERMAN.
		string[] screens = Screens(r.Play("wait 5;show;press EventCheckboxGerman;wait 0.1;show;press EventButtonLanguageOk;wait 1;show"));
		Assert.Contains("button v_OptionsLanguage/v_Objects[0] disabled", screens[0]);
		Assert.Contains("button v_OptionsLanguage/v_Objects[0] enabled", screens[1]);
		Assert.StartsWith("SceneTitleMenu", screens[2]);
		Assert.Contains("Language=GERMAN", Settings(r));
		NoErrors(r.Output);
	}

	[Fact]
	public void J2_FirstStartOnMobile_OffersDisplayMode()
	{
		var r = new PlayerRun();
		// With --platform Android, the display-mode prompt follows the language. Its OK follows
		// the same disabled-then-enabled order, and both choices end up in the settings file.
		string[] screens = Screens(r.Play("wait 5;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 0.5;show;"
			+ "press EventCheckboxFullscreen;wait 0.1;show;press EventButtonResolutionOk;wait 1;show", "--platform", "Android"));
		Assert.Contains("button v_OptionsResolutionENG/v_Objects[0] disabled", screens[0]);
		Assert.Contains("button v_OptionsResolutionENG/v_Objects[0] enabled", screens[1]);
		Assert.StartsWith("SceneTitleMenu", screens[2]);
		Assert.Contains("Language=ENGLISH", Settings(r));
		Assert.Contains("ModeFullscreen=ON", Settings(r));
		NoErrors(r.Output);
	}

	[Fact]
	public void J3_NewGame_LockedCampaignsDisabled_FirstLeadsToHiring_SaveAskedToAbandonAfterCountdown()
	{
		var r = new PlayerRun();
		// Pressing the locked Campaign 2 leaves the title in place. Campaign 1 opens the tavern
		// with 3 rerolls.
		string[] screens = Screens(r.Play(FirstStart + "press EventButtonNewGame;wait 1;show;press EventCampaign2;wait 1;show;press EventCampaign1;wait 2;show"));
		Assert.Contains("button v_Popup_CampaignSelect/v_Campaigns[0]/v_Objects[2] enabled: Campaign 1", screens[0]);
		Assert.Contains("button v_Popup_CampaignSelect/v_Campaigns[1]/v_Objects[2] disabled: Campaign 2", screens[0]);
		Assert.Contains("button v_Popup_CampaignSelect/v_Campaigns[2]/v_Objects[2] disabled: Campaign 3", screens[0]);
		Assert.StartsWith("SceneTitleMenu", screens[1]);
		Assert.StartsWith("SceneTavern", screens[2]);
		Assert.Contains("Rerolls left: 3x", screens[2]);

		r.Play("wait 5;" + NewGameToTown);
		// With a saved game, New Game first shows the abandon popup, whose button counts down. At
		// first it is disabled and shows 3; after the 4-second wait it is enabled and shows
		// Abandon. Abandoning copies the stats file into Backup and disables Continue.
		screens = Screens(r.Play("wait 5;press EventButtonNewGame;wait 1;show;wait 4;show;press EventPopupNewGameWarningButtonYesAbandon;wait 1;show"));
		Assert.Contains("v_Popup_AbandonGame/v_Button_Popup_NewGameStart disabled: 3", screens[0]);
		Assert.Contains("v_Popup_AbandonGame/v_Button_Popup_NewGameStart enabled: Abandon", screens[1]);
		Assert.Contains("v_Campaigns[0]/v_Objects[2] enabled", screens[2]);
		Assert.Contains("button v_Button_Continue disabled", screens[2]);
		Assert.True(File.Exists(r.DataFile("Backup/" + PlayerRun.SaveFileName("StatsFileName"))));
		NoErrors(r.Output);
	}

	[Fact]
	public void J4_Continue_OnlyWithASave_LeadsToTheSceneSavedIn()
	{
		var r = new PlayerRun();
		// screens[0] is the title before any game exists, so Continue is disabled. The script ends
		// in the temple, which is the scene saved.
		string[] screens = Screens(r.Play(FirstStart + "show;" + NewGameToTown + "press EventButtonTemple;wait 4;show"));
		Assert.Contains("button v_Button_Continue disabled", screens[0]);
		Assert.StartsWith("SceneTemple", screens.Last());
		// The new Play reads the saved files: Continue is enabled and leads back to the temple.
		screens = Screens(r.Play("wait 5;show;press EventButtonContinue;wait 3;show"));
		Assert.Contains("button v_Button_Continue enabled", screens[0]);
		Assert.StartsWith("SceneTemple", screens[1]);
		NoErrors(r.Output);
	}

	[Fact]
	public void J5_OptionsFromTitle_TogglesSaved_LanguageRestartsAtSplash()
	{
		var r = new PlayerRun();
		r.Play(FirstStart);
		// The test expects Resolution1 to set ModeFullscreen=ON. Choosing a language restarts the
		// game: 0.1 s later the splash shows, and 1 s after that the title.
		string[] screens = Screens(r.Play("wait 5;press EventButtonOptions;wait 1;press EventCheckboxMusic;press EventCheckboxSFX;press EventButtonResolution1;"
			+ "press EventCheckboxGerman;wait 0.1;show;wait 1;show"));
		Assert.StartsWith("SceneSplashscreen", screens[0]);
		Assert.StartsWith("SceneTitleMenu", screens[1]);
		string settings = Settings(r);
		Assert.Contains("Language=GERMAN", settings);
		Assert.Contains("Music=OFF", settings);
		Assert.Contains("SFX=OFF", settings);
		Assert.Contains("ModeFullscreen=ON", settings);
		NoErrors(r.Output);
	}

	[Fact]
	public void J5_OptionsInGame_TogglesSaved_LanguageLocked()
	{
		var r = new PlayerRun();
		r.Play(FirstStart + NewGameToTown);
		// Options are reached through the pause popup. There the German checkbox is disabled, so
		// the language stays English while the other toggles are saved. Back returns to the town.
		string[] screens = Screens(r.Play(Continue + "press EventButtonPause;wait 1;press EventButtonOptions v_Popup_Pause;show;press EventCheckboxMusic;press EventButtonResolution1;"
			+ "press EventCheckboxGerman;press EventButtonOptionsBack;wait 1;show"));
		Assert.Contains("button v_Popup_Pause/v_CheckboxGerman/v_Objects[1] disabled", screens[0]);
		Assert.StartsWith("SceneTown", screens[1]);
		string settings = Settings(r);
		Assert.Contains("Language=ENGLISH", settings);
		Assert.Contains("Music=OFF", settings);
		Assert.Contains("ModeFullscreen=ON", settings);
		NoErrors(r.Output);
	}

	[Fact]
	public void J6_Exit_SavesSettingsAndEnds()
	{
		var r = new PlayerRun();
		r.Play(FirstStart);
		// in fullscreen nothing else writes the settings at the title; leaving without Exit keeps the file as it was
		File.WriteAllText(r.DataFile("settings.txt"), "Language=GERMAN\nModeFullscreen=ON\nWindowWidth=980\nWindowHeight=740\n");
		// Leaving by quit instead of Exit does not rewrite the file, so no EndOfFile marker
		// appears.
		r.Play("wait 5;quit");
		Assert.DoesNotContain("EndOfFile", Settings(r));
		// Exit ends the program before show can print a scene. It rewrites the settings with
		// EndOfFile last and keeps the GERMAN choice.
		string output = r.Play("wait 5;press EventButtonExit;show");
		Assert.DoesNotContain("scene ", output);
		Assert.EndsWith("EndOfFile", Settings(r).Trim());
		Assert.Contains("Language=GERMAN", Settings(r));
		NoErrors(output);
	}

	[Fact]
	public void J8_HelpQuestLogPauseThenSaveAndExitToTitle()
	{
		var r = new PlayerRun();
		r.Play(FirstStart + NewGameToTown);
		// Each popup is closed before the next one opens. screens[2] thus shows the pause popup
		// without the help popup, and Save and Exit then leads to the title with Continue enabled.
		string[] screens = Screens(r.Play(Continue + "press EventButtonHelp;wait 1;show;press EventClose v_Popup_Help;wait 1;"
			+ "press EventButtonQuestLog;wait 1;show;press EventClose v_Popup_QuestLog;wait 1;press EventButtonPause;wait 1;show;"
			+ "press EventButtonSaveAndExit;wait 2;show"));
		Assert.Contains("text v_Popup_Help/v_TextMesh_StatusEffects_StatusNames: Burning", screens[0]);
		Assert.Contains("text v_Popup_Help/v_TextMesh_StatusEffects_Texts: :|Takes fire damage", screens[0]);
		Assert.Contains("text v_Popup_QuestLog/v_Container_QuestLog/v_Objects[0]: Campaign 1 (Normal)", screens[1]);
		Assert.Contains("text v_Popup_QuestLog/v_Container_Heroes/v_Objects[0]: ", screens[1]);
		Assert.DoesNotContain("v_Popup_Help", screens[2]);
		Assert.Contains("button v_Popup_Pause/v_ButtonExit enabled", screens[2]);
		Assert.StartsWith("SceneTitleMenu", screens[3]);
		Assert.Contains("button v_Button_Continue enabled", screens[3]);
		NoErrors(r.Output);
	}

	// "First Steps" unlocks as the tavern fades out (the party set): its popup opens in the town.
	[Fact]
	public void J9_UnlockedAchievementPopupOpensInTheNextSceneAndCloses()
	{
		var r = new PlayerRun();
		// NewGameToTown ends in the town with the popup open. The second-last screen is taken
		// before the popup is closed and the last one after.
		string[] screens = Screens(r.Play(FirstStart + NewGameToTown + "show;press EventClose v_Popup_Achievement;wait 1;show"));
		Assert.StartsWith("SceneTown", screens[screens.Length - 2]);
		Assert.Contains("text v_Popup_Achievement/v_Container_Achievement/v_Objects[1]: First Steps", screens[screens.Length - 2]);
		Assert.DoesNotContain("v_Popup_Achievement", screens.Last());
		NoErrors(r.Output);
	}

	// J35: the title's Credits shows the credits texts; Back returns to the title.
	[Fact]
	public void J35_CreditsShowTheirTextsAndGoBack()
	{
		var r = new PlayerRun();
		string[] screens = Screens(r.Play(FirstStart + "press EventButtonCredits;wait 2;show;press EventButtonBack;wait 2;show"));
		// The screen prints line breaks inside a text as a backslash and n, which is why the
		// expectation spells them that way.
		Assert.Contains("text v_TextMesh_Credits: Made by the team\\nDesign\\nCode\\nArt\\nMusic\\nSound\\nThank you for playing!", screens[0]);
		Assert.StartsWith("SceneTitleMenu", screens[1]);
		NoErrors(r.Output);
	}

	[Fact]
	public void J30_MusicSoundAndWindowFollowTheSettings()
	{
		var r = new PlayerRun();
		r.Play(FirstStart);
		// A first start on the desktop opens a 980x740 window. With SFX and Music off, neither
		// audio source appears on the screen.
		string[] screens = Screens(r.Play("wait 5;show;press EventButtonOptions;wait 1;press EventCheckboxSFX;press EventCheckboxMusic;wait 0.1;show;press EventButtonOptionsBack"));
		Assert.Contains("screen 980x740 windowed", screens[0]);
		Assert.Contains("audio v_Source_Music: playing Screen_TitleMenu", screens[0]);
		Assert.DoesNotContain("v_Source_Music", screens[1]);
		Assert.DoesNotContain("v_Source_Sound_Menu", screens[1]);

		// The settings file is edited between Plays, and the next start takes the edited size.
		File.WriteAllText(r.DataFile("settings.txt"), Settings(r).Replace("WindowWidth=980", "WindowWidth=800").Replace("WindowHeight=740", "WindowHeight=600"));
		screens = Screens(r.Play("wait 5;show"));
		Assert.Contains("screen 800x600 windowed", screens[0]);
		Assert.DoesNotContain("v_Source_Music", screens[0]);
		// With ModeFullscreen=ON, the screen is 1920x1080 fullscreen even though the file still
		// holds 800x600. Music=ON brings the title music back.
		File.WriteAllText(r.DataFile("settings.txt"), Settings(r).Replace("ModeFullscreen=OFF", "ModeFullscreen=ON").Replace("Music=OFF", "Music=ON"));
		screens = Screens(r.Play("wait 5;show"));
		Assert.Contains("screen 1920x1080 fullscreen", screens[0]);
		Assert.Contains("audio v_Source_Music: playing Screen_TitleMenu", screens[0]);
		NoErrors(r.Output);
	}

	[Fact]
	public void J31_DebugLogWrittenInTheDataFolder()
	{
		var r = new PlayerRun();
		r.Play("wait 1");
		// The log file is written even in a one-second run, and the default run reports
		// LinuxPlayer.
		string log = File.ReadAllText(r.LogFile());
		Assert.Contains("VERSION=100", log);
		Assert.Contains("PLATFORM=LinuxPlayer", log);
	}

	// A settings file that cannot be read is replaced by the defaults, and the start asks for the language again.
	[Fact]
	public void DamagedSettingsFile_AsksForLanguageAgain()
	{
		var r = new PlayerRun();
		r.Play(FirstStart);
		// The width "wide" is not a number. The file is then rejected whole, the GERMAN line
		// included, so the language prompt comes again and the defaults, such as width 980, are
		// written back with English.
		File.WriteAllText(r.DataFile("settings.txt"), "Language=GERMAN\nWindowWidth=wide\n");
		string[] screens = Screens(r.Play("wait 5;show;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 1;show"));
		Assert.Contains("button v_OptionsLanguage/v_Objects[0] disabled", screens[0]);
		Assert.StartsWith("SceneTitleMenu", screens[1]);
		Assert.Contains("Language=ENGLISH", Settings(r));
		Assert.Contains("WindowWidth=980", Settings(r));
		NoErrors(r.Output);
	}
}
