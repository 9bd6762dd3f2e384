/*
 * Runs the startup splash scene as a small state machine that Update advances every frame. It
 * fades in from black, shows the title for a time that depends on the platform, then loads the
 * title menu. If no saved settings were loaded, it first asks for a language and, on mobile or in
 * the editor, a screen scaling mode. One Timer is restarted for each timed phase. The UI handlers
 * only set flags, which Update copies into the OK buttons and checkbox sprites each frame.
 */
using UnityEngine;
using Extensions;

public class Splashscreen : MonoBehaviour
{
	/// <summary>
	/// When true, the Display phase lasts 0.1 s instead of the full title time. The FadeIn case
	/// resets it to false, so it only shortens one pass through this scene.
	/// </summary>
	public static bool SkipIntro = false;
	public PrefabManager v_PrefabManager;

	public tk2dSprite v_Fading;
	public Container v_OptionsLanguage;
	public Container v_OptionsResolutionENG;
	public Container v_OptionsResolutionGER;
	public GameObject v_Frame;

	public tk2dTextMesh v_TextMesh_Version;

	/// <summary>
	/// Static, so it keeps its value across scene loads: the resolution is applied and the Android
	/// controller is created only on the first Awake.
	/// </summary>
	private static bool hasInitializedStatics = false;

	private Timer myTimer;
	private SplashState currentMode;
	private bool needsLanguageSelect;
	private bool checkboxEnglish;
    private bool checkboxGerman;
	private Container myOptionsResolutionCurrent;
	private bool resolutionChosen;
	
	private readonly float FADE_IN_TIME = 0.3f;
	private readonly float TITLE_SCREEN_SHOW_TIME = 4;
	private readonly float TITLE_SCREEN_SHOW_TIME_MOBILE = 9;

	private enum SplashState
	{
		FadeIn,
		Display,
		LanguageSelect,
		ResolutionSelect,
		LoadTitle
	};

	void Awake()
	{
		Debugger.InitLogging();
		PrefabManager.pPrefabManagerGlobalInstance = v_PrefabManager;

		SaveManager.Initialize();
		// A failed settings load means this is a first run, so the language prompt is shown after
		// the title.
		needsLanguageSelect = !SaveManager.LoadSettings();
		if(!hasInitializedStatics)
		{
			SceneInitializer.ApplyResolution();
			if (Application.platform == RuntimePlatform.Android)
				new GameObject("AndroidGooglePlayServicesController").AddComponent<AndroidGooglePlayServicesController>();
			hasInitializedStatics = true;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		Debugger.InitLogging();
		v_Frame.Hide();
		v_OptionsLanguage.Hide();
		v_OptionsResolutionENG.Hide();
		v_OptionsResolutionGER.Hide();
		string tmp = GameState.saveVersion.ToString();
		// The first digit becomes the major part, so a saveVersion of 12 is shown as "Version
		// 1.2".
		tmp = "Version " + tmp.Substring(0, 1) + "." + tmp.Substring(1);
		v_TextMesh_Version.SetText(tmp);

		currentMode = SplashState.FadeIn;
		// The scene starts fully covered; FadeIn lowers this alpha to uncover it.
		v_Fading.SetAlpha(1);
		
		myTimer = new Timer(Timer.eTimerModes.Once, FADE_IN_TIME, true);
		myTimer.Start();
		
		ScreenBase.RefreshUI();
			
		if(!Application.isMobilePlatform)
		{
			Cursor.SetCursor(v_PrefabManager.v_Cursor, new Vector2(0, 0), CursorMode.Auto);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		myTimer.Update();
		switch (currentMode)
		{
			case SplashState.FadeIn:
				// Alpha follows the inverse of timer progress, so a progress of 0.25 gives an
				// alpha of 0.75.
				v_Fading.SetAlpha(1-myTimer.GetProgress());
				if (myTimer.IsFinished())
				{
					currentMode = SplashState.Display;
					v_Fading.SetAlpha(0);
					if(SkipIntro)
					{
						myTimer.StartNew(0.1f, 0f);
					}
					else
					{
						float tmp = TITLE_SCREEN_SHOW_TIME;
						if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
						{
							tmp = TITLE_SCREEN_SHOW_TIME_MOBILE;
						}
						myTimer.StartNew(tmp, 0f);
					}

					SkipIntro = false;
				}
				break;

			case SplashState.Display:
			{
				if (myTimer.IsFinished())
				{
					if (needsLanguageSelect)
					{
						currentMode = SplashState.LanguageSelect;
						v_OptionsLanguage.Show();
						v_OptionsLanguage.SetLocalPosition(160f, 120f);

						checkboxEnglish = false;
						checkboxGerman = false;

						// The OK button stays disabled until a language checkbox is picked.
						v_OptionsLanguage.GetButton(0).SetEnabled(false, true);

						ScreenBase.RefreshUI();
					}
					else
					{
						StartLoadingTitle();
					}
				}
				break;
			}

			case SplashState.LanguageSelect:
			{
				// SetEnabled is called only when the wanted state differs from the current one,
				// not on every frame.
				if((checkboxEnglish||checkboxGerman) != v_OptionsLanguage.GetButton(0).IsEnabled())
				{
					v_OptionsLanguage.GetButton(0).SetEnabled(checkboxEnglish||checkboxGerman, true);
				}
				ScreenBase.SetCheckboxSprite(v_OptionsLanguage.GetSprite(1),checkboxEnglish);
				ScreenBase.SetCheckboxSprite(v_OptionsLanguage.GetSprite(2),checkboxGerman);
				break;
			}

			case SplashState.ResolutionSelect:
			{
				if(resolutionChosen != myOptionsResolutionCurrent.GetButton(0).IsEnabled())
				{
					myOptionsResolutionCurrent.GetButton(0).SetEnabled(resolutionChosen, true);
				}
				// Both checkboxes stay empty until a choice is made; after that, exactly one shows
				// the fullscreen flag.
				ScreenBase.SetCheckboxSprite(myOptionsResolutionCurrent.GetSprite(1),resolutionChosen && tk2dCamera.pOptionsResolutionFullscreen);
				ScreenBase.SetCheckboxSprite(myOptionsResolutionCurrent.GetSprite(2),resolutionChosen && !tk2dCamera.pOptionsResolutionFullscreen);
				break;
			}

			case SplashState.LoadTitle:
				if (myTimer.IsFinished())
				{
					GameUtils.LoadScene(eScenes.eSceneTitleMenu);
				}
				break;
		}

	}

	void StartLoadingTitle()
	{
		v_Frame.Hide();
		currentMode = SplashState.LoadTitle;
		// The title scene loads after a 0.1 s wait in the LoadTitle state.
		myTimer.StartNew(0.1f, 0f);
	}

	/// <summary>
	/// The two language checkboxes exclude each other, like radio buttons.
	/// </summary>
	public void EventCheckboxEnglish()
	{
		checkboxEnglish = true;
		checkboxGerman = false;
	}
	public void EventCheckboxGerman()
	{
		checkboxEnglish = false;
		checkboxGerman = true;
	}

	public void EventButtonLanguageOk()
	{
		v_OptionsLanguage.Hide();
		// Any selection other than German falls back to English.
		if (checkboxGerman)
		{
			myOptionsResolutionCurrent = v_OptionsResolutionGER;
			GameDefaults.CurrentLanguage = GameDefaults.eLanguages.German;
		}else{
			myOptionsResolutionCurrent = v_OptionsResolutionENG;
			GameDefaults.CurrentLanguage = GameDefaults.eLanguages.English;
		}
		SaveManager.SaveSettings();

		if(Application.isMobilePlatform || Application.isEditor)
		{
			// The scaling prompt is skipped when the largest resolution already equals the
			// pixel-perfect one, because then both options would look the same.
			if(!tk2dCamera.pResolutionMaximumIsEqualPixelPerfect)
			{
				v_Frame.Show();
				currentMode = SplashState.ResolutionSelect;
				myTimer.StartNew(0.1f, 0f);
				
				myOptionsResolutionCurrent.Show();
				myOptionsResolutionCurrent.SetLocalPosition(160f, 120f);
				
				myOptionsResolutionCurrent.GetButton(0).SetEnabled(false, true);
				resolutionChosen = false;
				
				ScreenBase.RefreshUI();
			}else{
				StartLoadingTitle();
			}
		}else{
			StartLoadingTitle();
		}
	}

	public void EventCheckboxFullscreen()
	{
		tk2dCamera.pOptionsResolutionFullscreen = true;
		// The camera matrix is rebuilt at once, so the chosen scaling is visible before OK is
		// pressed.
		tk2dCamera.inst.UpdateCameraMatrix();
		resolutionChosen = true;
	}
	public void EventCheckboxPixelPerfect()
	{
		tk2dCamera.pOptionsResolutionFullscreen = false;
		tk2dCamera.inst.UpdateCameraMatrix();
		resolutionChosen = true;
	}

	public void EventButtonResolutionOk()
	{
		// Settings are saved a second time, after the language save, now that the scaling choice
		// has been made.
		SaveManager.SaveSettings();
		myOptionsResolutionCurrent.Hide();
		StartLoadingTitle();
	}
}
