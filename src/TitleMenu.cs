/*
 * Runs the title screen. SetupScreen loads settings and progress, starts the title music, builds
 * the version label, creates the three timers, rearranges the menu buttons and sets up the
 * continue button. RunScreen then, each frame, drops the logo, blinks the continue button, counts
 * down the abandon popup, nudges the logo base to match the chain animation, and restarts through
 * the splash screen when the language was changed in options. The UI callbacks lead to campaign
 * selection, loading a save, other scenes or quitting, and they share the timers and the
 * m_BackFromPopup flag with RunScreen.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using Extensions;


public class TitleMenu : ScreenBase
{
    #region CONSTANTS
    private const float SHOW_START_BUTTON_DELAY = 4f;
    private const float LOGO_FALL_DURATION = 2f;
    /// <summary>
    /// The logo is lerped in local Y from this value down to LogoBottomYPosition over
    /// LOGO_FALL_DURATION.
    /// </summary>
    private const float LogoTopYPosition = 400f; 
    private const float LogoBottomYPosition = 208f;
    #endregion

    public tk2dTextMesh v_TextMesh_Version;
    public tk2dButton v_Button_Continue;
    public Popup v_Popup_AbandonGame;
    public Popup v_Popup_SaveFailed;
    public Popup v_Popup_CampaignSelect;
    public tk2dButton v_Button_Popup_NewGameStart;

    public Transform v_Logo;
    public tk2dSprite v_Logo_Bottom;
    public Animation2D v_Logo_ChainLeft;
    public Animation2D v_Logo_ChainRight;

    public Container[] v_Campaigns;
    public tk2dButton[] v_Buttons;


    private Timer m_AbandonCountdown;
    private Timer m_Blinker;
    private tk2dSprite m_ButtonContinueSprite;
    private Timer m_LogoFallTimer;
    /// <summary>
    /// Set only when options are opened from this screen, so RunScreen checks for a language change
    /// only after that.
    /// </summary>
    private bool m_BackFromPopup;

    void Awake() {}

    protected override void SetupScreen()
    {
        m_BackFromPopup = false;

        SaveManager.LoadSettings();      
        SaveManager.LoadProgress();

        audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_TitleMenu);

        string _Version = GameState.saveVersion.ToString();
        // Puts a dot after the first character, e.g. "12" becomes "Version 1.2".
        _Version = "Version " + _Version.Substring(0, 1) + "." + _Version.Substring(1);
        v_TextMesh_Version.SetText(_Version);

        m_AbandonCountdown = new Timer(Timer.eTimerModes.Once, SHOW_START_BUTTON_DELAY, true);
        // Toggles at a quarter of the fall duration (2 / 4 = 0.5), but it starts only when
        // UpdateButtonContinue finds save files.
        m_Blinker = new Timer(Timer.eTimerModes.Toggle, LOGO_FALL_DURATION / 4, false);
        m_LogoFallTimer = new Timer(Timer.eTimerModes.Once, LOGO_FALL_DURATION, false);
        m_LogoFallTimer.Start();
        m_ButtonContinueSprite = v_Button_Continue.GetComponent<tk2dSprite>();

        // Each move reads a position that earlier lines may already have overwritten, so order
        // matters: button 6 takes button 3's spot before button 5 reads it, leaving button 5 at
        // button 3's original position and button 6 hidden.
        v_Buttons[0].SetLocalPosition(v_Buttons[1].GetLocalPosition());              
        v_Buttons[1].SetLocalPosition(v_Buttons[2].GetLocalPosition());
        v_Buttons[2].SetLocalPosition(v_Buttons[4].GetLocalPosition());
        v_Buttons[4].SetLocalPosition(v_Buttons[6].GetLocalPosition());
        v_Buttons[6].SetLocalPosition(v_Buttons[3].GetLocalPosition());
        v_Buttons[3].SetLocalPosition(v_Buttons[5].GetLocalPosition());
        v_Buttons[5].SetLocalPosition(v_Buttons[6].GetLocalPosition());
        v_Buttons[6].Hide();

        UpdateButtonContinue();
    }

    
    protected override void RunScreen()
    {        
        // Logo fall down
        if (m_LogoFallTimer.IsActive()) v_Logo.SetLocalY(GameUtils.Lerp(LogoTopYPosition, LogoBottomYPosition, m_LogoFallTimer.GetProgress()));        
        // Snaps to the exact bottom position, which the last lerp may not have reached, then
        // starts both chain animations.
        if (m_LogoFallTimer.IsFinished())
        {
            v_Logo.SetLocalY(LogoBottomYPosition);
            v_Logo_ChainLeft.Play();
            v_Logo_ChainRight.Play();
            m_LogoFallTimer.Stop();
        }
        
        // Button - Continue has a game saved
        if (m_Blinker.IsActive())
        {
            // Alternates the continue button's tint between white and green on each toggle.
            if (m_Blinker.CalculateToggled())            
                m_ButtonContinueSprite.color = Color.white;            
            else            
                m_ButtonContinueSprite.color = Color.green;            
        }
     
        // Popup - NewGame will be overwritten    
        if (v_Popup_AbandonGame.IsVisible())
        {           
            // While counting down, the start button stays disabled and shows the seconds left,
            // e.g. progress 0.3 gives (1 - 0.3) * 4 = 2.8, shown as 3.
            if (m_AbandonCountdown.IsActive())
            {
                v_Button_Popup_NewGameStart.enabled = false;
                v_Button_Popup_NewGameStart.SetText(GameUtils.RoundToInt((1f - m_AbandonCountdown.GetProgress()) * SHOW_START_BUTTON_DELAY).ToString());                
            }
            else if (!v_Button_Popup_NewGameStart.enabled)
            {
                // The enabled check above makes this run once per countdown, restoring the button
                // and its localized label.
                v_Button_Popup_NewGameStart.SetEnabled(true, true);
                v_Button_Popup_NewGameStart.SetText(GetLocalizedText(EnumKey.GUI_TM_B_Abandon));
            }
        }

        // Logo chain sprite              
        switch (v_Logo_ChainLeft.GetCurrentFrame())
        {            
            // Shifts the logo base with the left chain's frame: frame 1 gives -2, frame 3 gives 0
            // and every other frame gives -1.
            case 1: v_Logo_Bottom.SetLocalX(-2f); break;
            case 3: v_Logo_Bottom.SetLocalX(0f); break;
            default: v_Logo_Bottom.SetLocalX(-1f); break;
        }
        
        // Options Language has changed
        if (m_BackFromPopup && !v_Popup_Pause.IsOpen() && v_Popup_Pause.GetCurrentLanguage() != GameDefaults.CurrentLanguage)
        {
            // Reached only after options were opened here, the pause popup has closed and its
            // language differs from the current one. The settings are saved, and the scene fades
            // to the splash screen with its intro skipped. The return ends this frame's work.
            GameDefaults.CurrentLanguage = v_Popup_Pause.GetCurrentLanguage();
            SaveManager.SaveSettings();
            DebugUtil.ResetLoaded();
            // restart the game to get back to splash screen
            Splashscreen.SkipIntro = true;
            FadeToScene(eScenes.eSceneSplashscreen, false, Fading.eFadingColors.Black, 0f);
            return; 
        }
	}


    // Enables the continue button only if a save game is present
    private void UpdateButtonContinue()
    {
        // Called at setup, after abandoning and after deleting, so the button and its blinking
        // follow the current save state.
        if (SaveManager.HasSaveFiles())
        {
            v_Button_Continue.SetEnabled(true, true);
            m_Blinker.Start();
        }
        else
        {
            v_Button_Continue.SetEnabled(false, true);
            m_Blinker.Stop();
        }
    }


    private void ShowCampaignSelect()
    {
        SaveManager.LoadProgress();
        
        // Assumes at least three campaign containers, each with objects 0 description, 1
        // first-level name, 2 button and 3 forward arrow.
        for (int i = 0; i < 3; i++)
        {           
            // Campaign keys are 1-based, so i = 0 looks up KeyPrefix + "1".
            v_Campaigns[i].v_Objects[1].GetComponent<tk2dTextMesh>().SetText(NpcDatabase.GetCampaignEntry(NpcDatabase.KeyPrefix + (i + 1).ToString()).GetLevel(1).Name);
            tk2dButton _Button = v_Campaigns[i].v_Objects[2].GetComponent<tk2dButton>();
            // The difficulty text key is Campaign_Difficulty_1 plus i, so the difficulty keys must
            // follow each other in order.
            _Button.SetText(GetLocalizedText(EnumKey.GUI_GL_T_Campaign) + " "+ (i + 1).ToString() + "\n("+GetLocalizedText(EnumKey.Campaign_Difficulty_1 + i)+") ");

            if (BattleLog.IsCampaignUnlocked((SaveData.eCampaigns)i))
            {
                _Button.SetEnabled(true, true);
                v_Campaigns[i].v_Objects[0].GetComponent<tk2dTextMesh>().SetText(string.Empty); // hide description
                v_Campaigns[i].v_Objects[3].Hide();  // Hide forward arrow
            }
            else
            {
                _Button.SetEnabled(false, true);
                string _Description = GetLocalizedText(EnumKey.TitleMenu_Campaign_Locked);
                // Uses the 0-based index, so for the third campaign (i = 2) the "*" becomes "2".
                _Description = _Description.Replace("*", i.ToString());
                v_Campaigns[i].v_Objects[0].GetComponent<tk2dTextMesh>().SetText(_Description);
                v_Campaigns[i].v_Objects[3].Show();  // Show forward arrow
            }
        }
        
        v_Popup_CampaignSelect.Open();
    }


    private void EnterSelectedCampaign(SaveData.eCampaigns _Campaign)
    {
        // Checks the unlock again, so a callback for a locked campaign creates no save data and
        // changes no scene.
        if (!BattleLog.IsCampaignUnlocked(_Campaign))
            return;

        GameState.CreateSaveData(_Campaign);
        FadeToScene(eScenes.eSceneTavern, false, Fading.eFadingColors.Black, 0f);   
    }


    private void OnPressedContinueGame()
    {         
        // If loading fails, the player is offered to delete the save instead of continuing.
        if (SaveManager.LoadGameState())
        {
            FadeToScene(SaveManager.GetCurrentScene(), true, Fading.eFadingColors.Black, 0f);
        }
        else
            DeleteSaveGameWarning();
    }


    private void DeleteSaveGameWarning()
    {
        v_Popup_SaveFailed.Open();
        v_Popup_SaveFailed.SlotContainer.GetTextMesh(0).SetText(GetLocalizedText(EnumKey.GUI_TM_T_Delete));        
    }
    

    #region UI_CALLBACKS
    public void EventButtonNewGame()
    {
        // With a save present, the player must wait out the countdown before the start button in
        // the abandon popup is enabled.
        if (SaveManager.HasSaveFiles())
        {
            // Start a new game counting down, 
            // to ensure the save game will not be aborted by mistake
            m_AbandonCountdown.Start();
            v_Popup_AbandonGame.Open();
            v_Button_Popup_NewGameStart.SetEnabled(false, true);
        }
        else
        {
            ShowCampaignSelect();
        }
    }


    public void EventButtonContinue()
    {          
        OnPressedContinueGame();
    }


    public void EventButtonGraveyard()
    {
        FadeToScene(eScenes.eSceneGraveyard, false, Fading.eFadingColors.Black, 0f);
    }


    public void EventButtonAchievements()
    {
        FadeToScene(eScenes.eSceneProgress, false, Fading.eFadingColors.Black, 0f);
    }


    public void EventButtonOptions()
    {
        m_BackFromPopup = true;
        v_Popup_Pause.OpenFromTitle();
    }


    public void EventButtonCredits()
    {
        FadeToScene(eScenes.eSceneCredits, false, Fading.eFadingColors.Black, 0f);
    }


    public void EventButtonExit()
    {        
        SaveManager.SaveSettings();
        Application.Quit();
    }


    // Popup
    public void EventPopupNewGameWarningButtonYesAbandon()
    {
        // The continue button is refreshed first, since the backup may change which save files
        // exist.
        bool _HadAnAbandon = GameState.BackupSaveGameIfAbandoned();      

        UpdateButtonContinue();
          
        v_Popup_AbandonGame.Close(!_HadAnAbandon);

        // Campaign selection opens only when a backup happened; otherwise the delete-save popup is
        // shown.
        if (_HadAnAbandon)         
            ShowCampaignSelect();       
        else
            DeleteSaveGameWarning();
    }


    // Popup
    public void EventPopupDeleteSaveDelete()
    {
        // Refreshes the continue button after deleting, so it is disabled and stops blinking if no
        // save files remain.
        SaveManager.DeleteStatsRecordsAndCheckpoints();
        UpdateButtonContinue();
        v_Popup_SaveFailed.Close(false);
    }  


    /// <summary>
    /// Each campaign button callback passes its own campaign value to EnterSelectedCampaign.
    /// </summary>
    public void EventCampaign1()
    {
        EnterSelectedCampaign(SaveData.eCampaigns.Campaign1);
    }


    public void EventCampaign2()
    {
        EnterSelectedCampaign(SaveData.eCampaigns.Campaign2);
    }


    public void EventCampaign3()
    {
        EnterSelectedCampaign(SaveData.eCampaigns.Campaign3);
    }
    #endregion
}
