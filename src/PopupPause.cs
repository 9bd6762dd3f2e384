/*
 * Runs the pause menu and its options tab: music and sound toggles, language choice and two
 * resolution modes. Open shows tab 0 and OpenFromTitle shows tab 1. Both call base.Open, then set
 * the language checkboxes for the current scene and redraw every checkbox in UpdateGui. Each
 * option handler changes a setting and calls UpdateGui again. Settings are saved on leaving the
 * options tab or on changing language.
 */
using UnityEngine;

public class PopupPause : Popup
{
	// Components
	public GameObject[] v_Tabs;
	public tk2dSprite v_CheckboxMusic;
	public tk2dSprite v_CheckboxSFX;
	/// <summary>
	/// In these containers sprite 0 is the checkbox. For the language ones, button 1 takes clicks
	/// and text meshes 2 and 3 are the labels for the enabled and disabled states. For the
	/// resolution ones, text mesh 1 is the label.
	/// </summary>
	public Container v_CheckboxEnglish;
	public Container v_CheckboxGerman;
	public Container v_CheckboxResolution1;
	public Container v_CheckboxResolution2;
	public tk2dButton v_ButtonExit;
	// Fields
	bool calledFromTitlemenu;
	/// <summary>
	/// The language picked in this popup; it is reset to GameDefaults.CurrentLanguage whenever the
	/// checkboxes are refreshed on open.
	/// </summary>
	GameDefaults.eLanguages selectedLanguage;

    protected override void OnShown()
    {
    }

    /// <summary>
    /// The language can only be changed from the title menu scene; elsewhere both buttons are
    /// disabled and show their alternate label.
    /// </summary>
    private void RefreshCheckboxLanguageActive()
	{
		selectedLanguage = GameDefaults.CurrentLanguage;
		
		if(CalledFromTitlemenu())
		{
			Extensions.ComponentExtensions.SetEnabled(v_CheckboxEnglish.GetButton(1), true, true);
			Extensions.ComponentExtensions.Show(v_CheckboxEnglish.GetTextMesh(2));
			Extensions.ComponentExtensions.Hide(v_CheckboxEnglish.GetTextMesh(3));

			Extensions.ComponentExtensions.SetEnabled(v_CheckboxGerman.GetButton(1), true, true);
			Extensions.ComponentExtensions.Show(v_CheckboxGerman.GetTextMesh(2));
			Extensions.ComponentExtensions.Hide(v_CheckboxGerman.GetTextMesh(3));
		}
		else
		{
			Extensions.ComponentExtensions.SetEnabled(v_CheckboxEnglish.GetButton(1), false, true);
			Extensions.ComponentExtensions.Hide(v_CheckboxEnglish.GetTextMesh(2));
			Extensions.ComponentExtensions.Show(v_CheckboxEnglish.GetTextMesh(3));

			Extensions.ComponentExtensions.SetEnabled(v_CheckboxGerman.GetButton(1), false, true);
			Extensions.ComponentExtensions.Hide(v_CheckboxGerman.GetTextMesh(2));
			Extensions.ComponentExtensions.Show(v_CheckboxGerman.GetTextMesh(3));
		}
	}
	public void OpenFromTitle()
	{	
		calledFromTitlemenu = true;
		SwitchTab(1);

		base.Open();

		RefreshCheckboxLanguageActive();
		UpdateGui();
	}
	public override void Open()
	{
        SwitchTab(0);

		base.Open();

		RefreshCheckboxLanguageActive();
		UpdateGui();
	}
    void HideTabs()
    {
        for(int i = 0; i < v_Tabs.Length; ++i)
            Extensions.ComponentExtensions.Hide(v_Tabs[i]);
    }
    void SwitchTab(int nr)
    {
        HideTabs();
        Extensions.ComponentExtensions.Show(v_Tabs[nr]);

        ScreenBase.RefreshUI();
    }
    void UpdateGui()
    {
        ScreenBase.SetCheckboxSprite(v_CheckboxMusic,	GameDefaults.MusicEnabled);
        ScreenBase.SetCheckboxSprite(v_CheckboxSFX, 		GameDefaults.SoundEnabled);
        ScreenBase.SetCheckboxSprite(v_CheckboxEnglish.GetSprite(0), 	 selectedLanguage == GameDefaults.eLanguages.English);
        ScreenBase.SetCheckboxSprite(v_CheckboxGerman.GetSprite(0),		 selectedLanguage == GameDefaults.eLanguages.German);
        ScreenBase.SetCheckboxSprite(v_CheckboxResolution1.GetSprite(0),	 tk2dCamera.pOptionsResolutionFullscreen);
        ScreenBase.SetCheckboxSprite(v_CheckboxResolution2.GetSprite(0),	!tk2dCamera.pOptionsResolutionFullscreen);

        // On mobile, when the largest resolution equals pixel-perfect, only the first option
        // remains: it is shown checked and disabled, and the second is hidden. Otherwise both get
        // mobile labels.
        if(Application.isMobilePlatform)
        {
            if(tk2dCamera.pResolutionMaximumIsEqualPixelPerfect)
            {
                // Forces the first box checked even when the fullscreen flag set above is false.
                ScreenBase.SetCheckboxSprite(v_CheckboxResolution1.GetSprite(0),	true);
                
                v_CheckboxResolution1.GetTextMesh(1).SetText(Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Options_ResolutionIsEqual));
                Extensions.ComponentExtensions.SetEnabled(v_CheckboxResolution1.GetComponent<tk2dButton>(), false, true);

                v_CheckboxResolution2.GetTextMesh(1).SetText("");
                Extensions.ComponentExtensions.Hide(v_CheckboxResolution2);
            }
            else 
            {
                v_CheckboxResolution1.GetTextMesh(1).SetText(Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Options_Checkbox_MobileFullscreen));
                Extensions.ComponentExtensions.SetEnabled(v_CheckboxResolution1.GetComponent<tk2dButton>(), true, true);

                v_CheckboxResolution2.GetTextMesh(1).SetText(Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Options_Checkbox_MobilePixelPerfect));
                Extensions.ComponentExtensions.Show(v_CheckboxResolution2);
            }
        }
        else 
        {
            v_CheckboxResolution1.GetTextMesh(1).SetText(Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Options_Checkbox_StandaloneFullscreen));
            v_CheckboxResolution2.GetTextMesh(1).SetText(Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Options_Checkbox_StandaloneWindowed));
        }
        // Every redraw, including the one after each toggle, ends by resuming music.
        ScreenBase.audioControl.ResumeMusic();
    }

    void PlayClickSound()
    {
        ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
    }
    bool CalledFromTitlemenu()
    {
        return ScreenBase.CurrentScene == eScenes.eSceneTitleMenu;
    }

    public GameDefaults.eLanguages GetCurrentLanguage()
    {
        return selectedLanguage;
    }
    void SetLanguage(GameDefaults.eLanguages language)
    {
        if(!CalledFromTitlemenu())
            return;

        selectedLanguage = language;
        PlayClickSound();
        UpdateGui();

        // Picking the language already in use only redraws; a different one saves settings and
        // closes the popup.
        if(selectedLanguage != GameDefaults.CurrentLanguage)
        {
            SaveManager.SaveSettings();
            Close(false);
        }
    }

    public void EventButtonOptions()
    {
        SwitchTab(1);
    }
    public void EventButtonOptionsBack()
    {
        // Settings are saved on every exit from the options tab, whichever way it leads.
        SaveManager.SaveSettings();

        if(calledFromTitlemenu)
            Close(false);
        else 
            SwitchTab(0);
    }

    public void EventCheckboxMusic()
    {
        // The setting is flipped before UpdateGui so the checkbox shows the new value.
        GameDefaults.MusicEnabled = !GameDefaults.MusicEnabled;
        UpdateGui();
        PlayClickSound();
    }
    public void EventCheckboxSFX()
    {
        GameDefaults.SoundEnabled = !GameDefaults.SoundEnabled;
        UpdateGui();
        PlayClickSound();
    }

    public void EventButtonResolution1()
    {
        // Option 1 turns fullscreen on and option 2 turns it off; the redraw then moves the check
        // mark.
        SceneInitializer.SetFullscreen(true);
        UpdateGui();
        PlayClickSound();
    }
    public void EventButtonResolution2()
    {
        SceneInitializer.SetFullscreen(false);
        UpdateGui();
        PlayClickSound();
    }


    public void EventCheckboxEnglish()
    {
        SetLanguage(GameDefaults.eLanguages.English);
    }
    public void EventCheckboxGerman()
    {
        SetLanguage(GameDefaults.eLanguages.German);
    }
}
