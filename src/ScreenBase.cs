/////////////////////////////////////////////////////////////////////////////////
///
/// ScreenBase is the base class for the scenes.
/// It contains services for those scenes, e.g. basic
/// functionality like fading in and out.
/// Every scene must provide exactly one script inheriting from ScreenBase to be used
/// as the scenes controller script.
///
/// All classes that only provide additional functionality (PopupHelp, ...)
/// should not inherit from ScreenBase, but from Popup.
///
/////////////////////////////////////////////////////////////////////////////////



using UnityEngine;
using System.Collections.Generic;
using Extensions;



/// <summary>
/// Abstract controller for a scene. Start runs the shared setup and then calls SetupScreen once.
/// Update calls RunScreen every frame until FadeToScene switches to fading, and then loads the
/// target scene once the fader is done. The static fields keep their values across scene loads.
/// </summary>
public abstract class ScreenBase : MonoBehaviour
{
    public readonly static float DefaultFadeTime = 3f; // the default fading time

    /// <summary>
    /// COUNT marks the scene as unknown. Start works out the scene from the loaded level's name
    /// only while this still holds COUNT.
    /// </summary>
    public static eScenes CurrentScene = eScenes.COUNT;
    /// <summary>
    /// Reset to COUNT when Start loads a saved game.
    /// </summary>
    public static eScenes PreviousScene = eScenes.COUNT;

    // prefabs that are used in every scene
    public PrefabManager v_PrefabManager;

    public PopupHelp v_Popup_Help;
    public PopupPause v_Popup_Pause;
    public Popup v_Popup_QuestLog;
    public PopupAchievement v_Popup_Achievement;

    public Material v_Mat_HeroGhost;
    public Transform v_SkyTiled;

    /// <summary>
    /// This is static, so the colour set in FadeToScene is still there after the scene load. The
    /// next scene's Start then fades in from that same colour.
    /// </summary>
    static Fading.eFadingColors mFadingColor;
    /// <summary>
    /// Start creates this only while it is still null.
    /// </summary>
    public static AudioControl audioControl;    

    // the currently running screen
    public static ScreenBase current = null;


    // sceneLoadNew... used when starting a new game/continuing a current
    static bool sceneLoadNew = false;

    /// <summary>
    /// While this is true, Update shows a red error message for as long as the screen is running.
    /// </summary>
    public static bool ShowDebugErrors = false;

    /// <summary>
    /// Spawned in Start. FadeToScene calls fader.changeToColor, so FadeToScene must not run before
    /// Start has spawned it; Start itself only calls FadeToScene after the spawn.
    /// </summary>
    protected Fading fader;
    private eScenes mTargetScene; // the scene that is loaded after fading out

    /// <summary>
    /// Running changes to Fading only through FadeToScene, and no shown code changes it back.
    /// </summary>
    private enum ScreenState { Running = 0, Fading = 1 };
    ScreenState mState;
    Camera mCamera; // the camera on this scene's object
    /// <summary>
    /// Holds one entry per hero, in the same order as heroes. It is filled in InitializeHeroes, so
    /// RefreshHeroMaterials needs that method to have run first.
    /// </summary>
    private List<Material> mHeroOriginalMat; // original heroes' materials

    // contains all heroes in this scene
    public CharacterHero[] heroes;

    /// <summary>
    /// Start sets this only when a valid saved game is loaded, and clears it right after
    /// SetupScreen, so only code called from SetupScreen can read it.
    /// </summary>
    protected EncryptedReader checkpoint;
    public List<Item> items;

    /// <summary>
    /// Created on the first frame that shows the debug errors and reused after that.
    /// </summary>
    tk2dTextMesh mError;

    /// <summary>
    /// Called once from Start, after any saved state is loaded and before the sky is tiled and the
    /// load screen is hidden. It is not called when Start fades on to the saved game's scene.
    /// </summary>
    protected abstract void SetupScreen();

    /// <summary>
    /// Called every frame from Update while the state is Running.
    /// </summary>
    protected abstract void RunScreen();

    /// <summary>
    /// Unity calls Awake, and Start calls it again, so every step here runs twice when a scene
    /// starts.
    /// </summary>
    private void Awake()
    {
        Debugger.InitLogging();

        Application.targetFrameRate = 60;

        // GetMouseWorldPosition reads the camera through this field. FadeToScene sets it to null,
        // so that method needs a screen that has not begun fading out.
        ScreenBase.current = this;

        SaveManager.Initialize();

        // initialized the prefabmanager of this, otherwise NULL
        PrefabManager.pPrefabManagerGlobalInstance = v_PrefabManager;
    }

    /// <summary>
    /// Runs in this order: show the load screen, load settings and progress, find the scene, audio,
    /// fade in, load the saved game and maybe fade on to its scene, SetupScreen, sky tiling, save
    /// stats, hide the load screen, refresh the UI.
    /// </summary>
    private void Start()
    {
        Debugger.InitLogging();
        // initialisation of anything, connecting services etc
        Awake();

        // SceneInitializer must be on the same object, because si is used without a null check.
        var si = this.GetComponent<SceneInitializer>();
        si.ShowLoadscreen();

        if (Application.isEditor)
        {
            SaveManager.LoadSettings();
            SaveManager.SaveSettings();
        }

        DebugUtil.LoadAll();

        GUIUpdateTranslation();

        OverlandDeco.TreeAnimations.Clear();

        // In the editor, progress is loaded here only if the achievements are not loaded yet.
        if (Application.isEditor && !BattleLog.AreAchievementsLoaded())
        {
            SaveManager.LoadProgress();
        }

        // automaticall assign current scene to values when it can be assigned
        if (CurrentScene == eScenes.COUNT)
        {
            // Example: "Levels/SceneTown.unity" becomes "SceneTown.unity", then "SceneTown", then
            // "eSceneTown".
            string curSceneName = Application.loadedLevelName;
            curSceneName = curSceneName.Substring(curSceneName.LastIndexOf('/') + 1);
            curSceneName = "e" + curSceneName.Split('.')[0];

            CurrentScene = GameUtils.ParseEnum<eScenes>(curSceneName);

            // After the parse, this loop compares the name with enum values 0 to 12 and uses the
            // first value whose name matches.
            for (int i = 0; i < 13; ++i)
            {
                if (curSceneName == ((eScenes)i).ToString())
                {
                    CurrentScene = (eScenes)i;
                    break;
                }
            }
        }

        if (!Application.isMobilePlatform)
        {
            Cursor.SetCursor(v_PrefabManager.v_Cursor, new Vector2(0f, 0f), CursorMode.Auto);
        }

        // fill hero values
        heroes = new CharacterHero[3];

        GameBalance.Recalculate();

        GameUtils.pPause = false;

        if (audioControl == null)
        {
            audioControl = AudioControl.Instantiate(v_PrefabManager.v_Prefab_AudioControl);
        }

        // Fades in over 0.5 s from the colour the previous scene faded out to. In the first scene
        // this is the enum's default value.
        fader = PrefabManager.Spawn(v_PrefabManager.v_Prefab_Fading).GetComponent<Fading>();
        fader.start(mFadingColor, 0.5f);

        mState = ScreenState.Running;

        mCamera = gameObject.GetComponent<Camera>();
        
        // A pending saved-game load counts only in gameplay scenes. Anywhere else the flag is
        // cleared and the scene starts normally.
        if(sceneLoadNew && !IsGameplayScene(CurrentScene))
        {
            sceneLoadNew = false;
        }

        // Loads the saved state. If it is valid and was saved in another scene, this fades at
        // once, in black with zero duration, to that scene with loadNew true, so that scene's
        // Start runs this load again. The return skips SetupScreen and leaves the load screen up.
        if (sceneLoadNew)
        {
            PreviousScene = eScenes.COUNT;

            SaveManager.LoadGameState();

            if (GameState.IsValid())
            {
                checkpoint = SaveManager.LoadCheckpoint();

                if (SaveManager.GetCurrentScene() != CurrentScene)
                {
                    FadeToScene(SaveManager.GetCurrentScene(), true, Fading.eFadingColors.Black, 0f);
                    return;
                }
            }
            else
            {
                checkpoint = null;
            }
        }

        SetupScreen();
        TileSkyBackground();
        // The save reader is closed and checkpoint cleared once SetupScreen has read what it
        // needs.
        SaveManager.CloseReader();
        checkpoint = null;

        // Stats are saved only in gameplay scenes that have a valid game state.
        if (IsGameplayScene(CurrentScene) && GameState.IsValid())
        {
            SaveManager.SaveStats();
        }

        si.HideLoadscreen();

        sceneLoadNew = false;
        // Runs after SetupScreen so that the button colliders and text meshes match what the setup
        // built.
        RefreshUI();

        // an achievement unlocked while the scene before faded out shows here
        BattleLog.UpdateAchievements();
    }

    /// <summary>
    /// InputManager is updated every frame, in both states.
    /// </summary>
    private void Update()
    {
        InputManager.Update();

        switch (mState)
        {
            // normal state
            case ScreenState.Running:

                if (ShowDebugErrors)
                {
                    if(mError == null)
                    {
                        mError = PrefabManager.Spawn(v_PrefabManager.v_Prefab_TextMesh).GetComponent<tk2dTextMesh>();
                        mError.SetLocalPosition(160f, 226f, 2f);
                        mError.SetColor(Color.red);
                        mError._shadowMode = tk2dBaseSprite.iEfShadow.Under;

                        mError.SetText("DUMP THE DEBUG LOG AND SAVEFILES AND CONTACT THE PROGRAMMER!");

                        var topic = PrefabManager.Spawn(v_PrefabManager.v_Prefab_TextMesh).GetComponent<tk2dTextMesh>();
                        topic.transform.parent = mError.transform;
                        topic.SetLocalPosition(0f, 8f, 0f);
                        topic.SetColor(Color.red);
                        topic._shadowMode = tk2dBaseSprite.iEfShadow.Under;
                        topic.SetText("ERRORS DETECTED!");

                        topic.gameObject.AddComponent<Flicker>();
                        topic.GetComponent<Flicker>().setFrequence(0.5f);
                    }

                    mError.Show();
                }

                RunScreen();
                break;

            case ScreenState.Fading:
                // While fading, RunScreen no longer runs. Each frame checks the fader, and the
                // target scene loads once the fade has finished.
                if (fader.isDone())
                {
                    GameUtils.LoadScene(mTargetScene);
                }
                break;
        }
    }

    /// <summary>
    /// Stores loadNew in the static sceneLoadNew so that the next scene's Start can read it. It
    /// also clears current, disables all buttons and starts the fade; Update then loads pScene.
    /// Without a fadingColor, the enum's zero value is used.
    /// </summary>
    public void FadeToScene(eScenes pScene, bool loadNew = false, Fading.eFadingColors fadingColor = default(Fading.eFadingColors), float fadingDuration = 0f)
    {
        SaveManager.CloseReader();

        sceneLoadNew = loadNew;
        ScreenBase.current = null;

        GameUtils.DisableAllButtons();

        mFadingColor = fadingColor;
        fader.changeToColor(mFadingColor, fadingDuration);

        mTargetScene = pScene;
        mState = ScreenState.Fading;
    }

    // gets the mouse pointer position in the world space
    public static Vector2 GetMouseWorldPosition()
    {
        // ScreenToWorldPoint returns a Vector3, and assigning it to a Vector2 drops z.
        Vector2 m = ScreenBase.current.mCamera.ScreenToWorldPoint(Input.mousePosition);

        // undo the zoom of the camera
        m.x /= tk2dCamera.inst.transform.localScale.x;
        // Example: with a camera scale of 2, a world x of 100 becomes 50.
        m.y /= tk2dCamera.inst.transform.localScale.y;

        return m;
    }

    // loads the heroes of this scene and connects their item buttons
    protected void InitializeHeroes()
    {
        // Vendor data is cleared every time heroes are loaded, except in the tavern.
        if (CurrentScene != eScenes.eSceneTavern)
        {
            GameState.ClearVendors();
        }

        mHeroOriginalMat = new List<Material>();

        // The flag is true only when this screen is a BattleLogic.
        GameState.LoadHeroesForScene(ref heroes, this is BattleLogic);
        // Every entry of heroes must be set by LoadHeroesForScene, because the loop uses each one
        // without a null check.
        for (int i = 0; i < heroes.Length; i++)
        {
            // Saves each hero's material before any ghost swap, so RefreshHeroMaterials can put it
            // back later.
            mHeroOriginalMat.Add(heroes[i].GetComponent<Renderer>().material);

            heroes[i].SetSelectHandler(EventSelectHero);

            // Checks 2 active slots and, below, 3 passive slots, so those arrays need at least
            // that many entries. Empty slots are skipped.
            for (int k = 0; k < 2; k++)
            {
                if (heroes[i].ActiveItems[k] != null)
                {
                    var btn = heroes[i].ActiveItems[k].GetComponentInChildren<tk2dButton>();
                    btn.ButtonDownEvent += OnItemButtonDown;
                }
            }

            for (int k = 0; k < 3; k++)
            {
                if (heroes[i].PassiveItems[k] != null)
                {
                    var btn = heroes[i].PassiveItems[k].GetComponentInChildren<tk2dButton>();
                    btn.ButtonDownEvent += OnItemButtonDown;
                }
            }

            for (int k = 0; k < heroes[i].ActiveSkills.Length; k++)
            {
                // Each active skill needs a child named "Selector" that has a tk2dButton. Like the
                // item buttons, it sends presses to OnItemButtonDown.
                var btn = heroes[i].ActiveSkills[k].transform.FindChild("Selector").GetComponent<tk2dButton>();
                btn.ButtonDownEvent += OnItemButtonDown;
            }
        }

        RefreshHeroMaterials();
    }

    /// <summary>
    /// Living heroes get their saved material back. Each dead hero gets a new copy of
    /// v_Mat_HeroGhost that keeps the hero's own _MainTex, so the ghost shows the same picture.
    /// </summary>
    protected void RefreshHeroMaterials()
    {
        for(int i = 0; i < heroes.Length; ++i)
        {
            if(heroes[i].IsAlive())
            {
                heroes[i].GetComponent<Renderer>().material = mHeroOriginalMat[i];
            }
            else
            {
                Material ghost = new Material(v_Mat_HeroGhost);
                ghost.SetTexture("_MainTex", mHeroOriginalMat[i].GetTexture("_MainTex"));
                heroes[i].GetComponent<Renderer>().material = ghost;
            }
        }
    }

    /// <summary>
    /// With false, the list is built again from every item of the current run. With true, the
    /// existing list must already exist, and only run items with no matching Item are spawned.
    /// Example: the run holds A and B and the list holds A's Item, so only B is spawned.
    /// </summary>
    protected void RefreshItems(bool onlyBackpack = false)
    {
        if (!onlyBackpack)
        {
            items = new List<Item>();
        }

        for (int i = 0; i < GameState.CurrentRun.Items.Count; i++)
        {
            bool add = true;
            var dataItem = GameState.CurrentRun.Items[i];

            if (onlyBackpack)
            {
                foreach (Item i2 in items)
                {
                    if (i2.GetItemData() == dataItem)
                    {
                        add = false;
                        break;
                    }
                }
            }

            if (add)
            {
                // Only Active2, Passive and Potion items spawn an object here, and each one's
                // button is wired to OnItemButtonDown.
                switch (GameState.CurrentRun.Items[i].ItemType)
                {
                    case eItemTypes.Active2:
                        {
                            items.Add(Item.InstantiateItemActive(GameState.CurrentRun.Items[i].ActiveItemRef));
                            items.Last().GetComponentInChildren<tk2dButton>().ButtonDownEvent += OnItemButtonDown;
                            break;
                        }
                    case eItemTypes.Passive:
                        {
                            items.Add(PrefabManager.Spawn(v_PrefabManager.v_Prefab_ItemPassive).GetComponent<ItemPassive>());
                            items.Last().UpdateVisuals(GameState.CurrentRun.Items[i]);
                            items.Last().GetComponentInChildren<tk2dButton>().ButtonDownEvent += OnItemButtonDown;
                            break;
                        }
                    case eItemTypes.Potion:
                        {
                            items.Add(PrefabManager.Spawn(v_PrefabManager.v_Prefab_ItemPotion).GetComponent<ItemPotion>());
                            items.Last().UpdateVisuals(GameState.CurrentRun.Items[i]);
                            items.Last().GetComponentInChildren<tk2dButton>().ButtonDownEvent += OnItemButtonDown;
                            break;
                        }
                }

                // New item objects start hidden.
                items.Last().Hide();
            }
        }
    }

    /// <summary>
    /// Skips empty and dead heroes, so the list can be empty.
    /// </summary>
    public List<CharacterHero> GetLivingHeroes()
    {
        List<CharacterHero> heroList = new List<CharacterHero>();
        for(int i = 0; i < heroes.Length; ++i)
        {
            if(heroes[i] != null && heroes[i].IsAlive())
            {
                heroList.Add(heroes[i]);
            }
        }

        return heroList;
    }

    // scenes where the returning to scene before fightning matters
    public static bool IsGameplayScene(eScenes e)
    {
        // In these scenes, Start honours a pending saved-game load and saves stats.
        return e == eScenes.eSceneInventory ||
            e == eScenes.eSceneBattle ||
            e == eScenes.eSceneRoomTreasure ||
            e == eScenes.eSceneTown ||
            e == eScenes.eSceneTavern ||
            e == eScenes.eSceneLibrary ||
            e == eScenes.eSceneTemple ||
            e == eScenes.eSceneOverland;
    }
    
    // removes an item from the list or unequips it from its hero
    public void RemoveItem(
        Item removeDataReference,
        ref List<Item> aList,
        bool destroyGameObject)
    {
        // completely remove?
        if (aList.Contains(removeDataReference))
        {
            // An item found in the given list is removed from the list and from the run's items.
            GameState.CurrentRun.Items.Remove(removeDataReference.GetItemData());
            aList.Remove(removeDataReference);
        }
        // no...? only unequip it from hero
        else
        {
            // Otherwise every slot that holds the item is cleared, both on the scene hero and in
            // the run's hero data, which use the same slot indices.
            for (int i = 0; i < heroes.Length; ++i)
            {
                for (int ii = 0; ii < heroes[i].ActiveItems.Length; ++ii)
                {
                    if (heroes[i].ActiveItems[ii] == removeDataReference)
                    {
                        heroes[i].ActiveItems[ii] = null;
                        GameState.CurrentRun.Heroes[i].ActiveEquipment[ii] = null;
                    }
                }

                for (int iii = 0; iii < heroes[i].PassiveItems.Length; ++iii)
                {
                    if (heroes[i].PassiveItems[iii] == removeDataReference)
                    {
                        heroes[i].PassiveItems[iii] = null;
                        GameState.CurrentRun.Heroes[i].Accessories[iii] = null;
                    }
                }
            }
        }

        // remove gameobjects?
        if (destroyGameObject)
        {
            // The object is destroyed in either branch when asked.
            Destroy(removeDataReference.gameObject);
        }
    }

    // calculate the positions of all tiled-in background sprites
    protected void TileSkyBackground()
    {
        // Scenes without a tiled sky skip this step.
        if (v_SkyTiled == null)
        {
            return;
        }

        // this will be used as the model
        var skySpriteModel = v_SkyTiled.GetComponentInChildren<tk2dSprite>().gameObject;
        var width = skySpriteModel.transform.GetWidth();
        // Example: if ReferenceWidth were 480 and width 128, ceil(3.75) gives 4. The model stays
        // at x 0 and three clones are placed at 128, 256 and 384.
        var clones = Mathf.CeilToInt(SceneInitializer.ReferenceWidth / width);

        for (int i = 1; i < clones; ++i)
        {
            var sprite = (Instantiate(skySpriteModel) as GameObject).GetComponent<tk2dSprite>();
            sprite.SetParent(v_SkyTiled);
            sprite.SetLocalPosition(width * i, 0f, 0f);
        }
    }

    /// <summary>
    /// These hooks do nothing unless a scene overrides them.
    /// </summary>
    public virtual void WriteCheckpoint(EncryptedWriter writer)
    {

    }
    public virtual void ReadCheckpoint(EncryptedReader reader)
    {

    }

    /// <summary>
    /// Called only from EventButtonSaveAndExit, before the fade to the title menu.
    /// </summary>
    protected virtual void OnScreenExit()
    {

    }

    /////
    /// generic GUI functions for each scene
    /// 
    /// 
    private static void GUIUpdateTranslation()
    {
        // The true argument also finds inactive children. Any text mesh under the camera whose
        // text starts with "GUI" has that text parsed as an EnumKey and replaced with the
        // localized string.
        Component[] transforms = tk2dCamera.inst.transform.GetComponentsInChildren(typeof(Transform), true);
        for(int i = 0; i < transforms.Length; ++i)
        {
            var txtmsh = transforms[i].GetComponent<tk2dTextMesh>();
            if(txtmsh != null && txtmsh.text.StartsWith("GUI"))
            {
                var eText = GameUtils.ParseEnum<EnumKey>(txtmsh.text);

                txtmsh.SetText(GetLocalizedText(eText));
            }
        }
    }

	private static void GUIUpdateCommit()
	{
		// FindObjectsOfType returns only active objects. Commit rebuilds each text mesh.
		var textMeshes = FindObjectsOfType(typeof(tk2dTextMesh));
        for (int i = 0; i < textMeshes.Length; ++i)
        {
			((tk2dTextMesh)textMeshes[i]).Commit();
        }
	}

    // ONLY to be used when a gui button changes its size/position - 
    // which should be invisibly worked around
    private static void GUIUpdateColliders()
    {
        var buttons = FindObjectsOfType(typeof(tk2dButton));
        for (int i = 0; i < buttons.Length; ++i)
        {
            // only update it when its visible
            if (((tk2dButton)buttons[i]).IsVisible())
            {
                ((tk2dButton)buttons[i]).ForceUpdateCollider();
            }
        }
    }
    
    // needs to be called on every scene start and every GUI update
    public static void RefreshUI()
    {
        // Colliders are updated first, then the text meshes are committed.
        GUIUpdateColliders();
        GUIUpdateCommit();
    }


    protected static string GetLocalizedText(EnumKey e)
    {
        return TextTable.GetText(e);
    }

    static public string GetLanguageCode()
    {
        // Only German maps to "GER". Every other language falls back to "ENG".
        switch (GameDefaults.CurrentLanguage)
        {
            case GameDefaults.eLanguages.German: return "GER";
        }

        return "ENG";
    }


    /// helper functions
    /// 
    public static void SetCheckboxSprite(tk2dSprite aSprite, bool pCheckbox)
    {
        // Both sprite names must exist in the sprite's collection.
        aSprite.SetSprite(pCheckbox ? "Checkbox_Checked" : "Checkbox_Unchecked");
    }


    // gets called, when an item button is pressed
    public void OnItemButtonDown(tk2dButton button)
    {
        // The Item is taken from the button's direct parent. If the parent has none,
        // EventSelectItem gets null.
        EventSelectItem(button.transform.parent.gameObject.GetComponent<Item>());
    }

    public void EventButtonHelp()
    {
        v_Popup_Help.Open();
    }

    public void EventButtonPause()
    {
        v_Popup_Pause.Open();
    }

    public void EventButtonQuestLog()
    {
        v_Popup_QuestLog.Open();
    }

    public void EventButtonSaveAndExit()
    {
        OnScreenExit();
        // Fades in black with zero duration and loadNew false, so the title menu starts without
        // loading a saved game.
        FadeToScene(eScenes.eSceneTitleMenu, false, Fading.eFadingColors.Black, 0f);
    }

    /// <summary>
    /// InitializeHeroes registers this as the select handler for every hero.
    /// </summary>
    protected virtual void EventSelectHero( CharacterHero aHero )
    {

    }

    /// <summary>
    /// Receives the Item behind any wired item or skill button.
    /// </summary>
    protected virtual void EventSelectItem(Item pItem)
    {
        
    }

    public virtual void EventShopClosed()
    {

    }
}
