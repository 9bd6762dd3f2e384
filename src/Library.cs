/*
 * Runs the library screen as a small state machine that RunScreen advances every frame.
 * SetupScreen places the three heroes at the start X, starts them walking to their stop points,
 * creates the shop stock if it does not exist yet, and spawns the single librarian NPC. Once every
 * hero has stopped, the decision interface appears. Talking and shopping hide it, and their end
 * callbacks bring it back. Leaving walks the heroes back to the start and fades to town once they
 * have all stopped, while the librarian's speech bubble is refreshed from the current state on
 * every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class Library : ScreenBase {
	
    /// <summary>
    /// Entering becomes Waiting once all heroes stop, and Waiting becomes Talking, Shopping or
    /// Leaving through the buttons. Talking and Shopping both return to Waiting.
    /// </summary>
    enum LibraryState
    {
		Entering,
		Waiting,
		Talking,
		Shopping,
        Leaving
	}
	
	public GameObject v_Container_InterfaceDecision;
	public GameObject v_Container_InterfaceTalking;
	public Talkbox v_Talkbox;
	public GameObject v_ContainerNPCs;
	public Shop v_Shop;
	
	private LibraryState _eState;
    private List<NPC> _lNPCs;
	private SpeechBubble _cSpeechBubbleCurrent;
	
    private static readonly float _kfSPEECH_BUBBLE_DURATION = 2f;
    
    private static readonly float _kfY_POSITION_HEROES = 86f;
    
    /// <summary>
    /// Per-hero X offsets are added to both the start and stop positions to keep the heroes 32
    /// apart, so hero 0 stops at 110 + 32 = 142 and hero 2 stops at 110 - 32 = 78.
    /// </summary>
    private static readonly float[] _karrX_OFFSET_HEROES = new float[3]{32, 0, -32};
    
    // where the heroes enter and leave
    private static readonly float _kfX_POSITION_HEROES_START = -65;
    
    // where the heroes stop in front of the librarian
    private static readonly float _kfX_POSITION_HEROES_STOP = 110;
    
    /// <summary>
    /// The librarian stands to the right of the heroes' stop points and is turned left to face
    /// them.
    /// </summary>
    private static readonly float _kfX_POSITION_NPC = 220;
		
	public override void WriteCheckpoint(EncryptedWriter pData)
	{
		// Records the library as the last town location; nothing is written to pData.
		Town.s_eLastTownToken = Town.eTownTokens.Library; 
		
	}

    protected override void SetupScreen()
    {
		_cSpeechBubbleCurrent = null;
    	
        _eState = LibraryState.Entering;
			
        // EventTalkingDone is handed to the talkbox here, so finishing a talk brings back the
        // decision interface.
        v_Talkbox.BeginSequence(EventTalkingStarted, EventTalkingDone, null);
		
		ScreenBase.audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Library);
	
        _SetupHeroes();
        // if the shop stock has not been created yet, create it
		if(GameState.CurrentRun.LibraryStock == null)
            ItemFactory.InitializeShop();
		
		RefreshItems(false);
		
		ComponentExtensions.Hide(v_Shop);
		ComponentExtensions.Hide(v_Container_InterfaceDecision);
		ComponentExtensions.Hide(v_Container_InterfaceTalking);
		
        // This must run before the first RunScreen, which reads the first entry of _lNPCs on every
        // frame.
        _InitializeNPCs();
    }

    private void _SetupHeroes()
    {
        InitializeHeroes();
        for (int i = 0; i < 3; i++)
        {
            CharacterHero hero = heroes[i];
            ComponentExtensions.SetLocalPosition(hero, _kfX_POSITION_HEROES_START + _karrX_OFFSET_HEROES[i], _kfY_POSITION_HEROES, 270f);
            hero.SetItemsVisible(false);
			hero.SetPassiveItemsVisible(false);
            hero.AddAnimationBehavior();
			hero.AddMoveBehavior();
	
            // Hero 1 walks from -65 to 110. The second argument is 1000 in the editor and
            // Temple.HeroWalkSpeed otherwise.
            hero.MoveBehavior.WalkToX(_kfX_POSITION_HEROES_STOP + _karrX_OFFSET_HEROES[i], (Application.isEditor ? 1000f : Temple.HeroWalkSpeed));
            hero.AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 1, -1);
            hero.AnimationBehavior.SetDirection(eDirections.Right);            
        }
    }

    void _InitializeNPCs()
    {
        _lNPCs = new List<NPC>();        
        
        NPC npcNew = PrefabManager.Spawn(v_PrefabManager.v_Prefab_NPC).GetComponent<NPC>();
        ComponentExtensions.SetParent(npcNew, v_ContainerNPCs.transform);
        ComponentExtensions.SetLocalPosition(npcNew, _kfX_POSITION_NPC, 0f, -4f);
        npcNew.Setup(GameState.GetNpcData(NpcDatabase.Librarian), false, 0, 0);
        npcNew.SetFacing(eDirections.Left);
       
	   _lNPCs.Add(npcNew);
    }
    
    private void _MoveCharacterHeroes(eDirections eDirection)
    {
        for (int i = 0; i < heroes.Length; ++i)
            heroes[i].AnimationBehavior.SetDirection(eDirection);
    }

    private void _LoopCharacterHeroes(BehaviorAnimation.eAnimations eAnimation)
    {
        for (int i = 0; i < heroes.Length; ++i)
            heroes[i].AnimationBehavior.PlayAnimation(eAnimation, 1, -1);            
    }

    protected override void RunScreen()
    {
		if(GameUtils.pPause)
			return;
			
        // Any value other than eScenes.COUNT marks a return from another scene. Resetting it to
        // COUNT makes this block run only once, skipping the walk-in and opening the shop straight
        // away.
        if (ScreenBase.PreviousScene != eScenes.COUNT)
        {
            ScreenBase.PreviousScene = eScenes.COUNT;
            _ShowInterfaceDecision();
            EventButtonDecisionBuy();
        }		


        // bubbles for NPCS
        _UpdateThoughtBubbles();
		
        switch(_eState)
        {
		case LibraryState.Entering:
			bool bAllStopped = true;
			for(int i =0;i < heroes.Length; ++i)
			{
	            // if any one of the heroes is moving then don't show the options
				if(heroes[i].MoveBehavior.IsMoving()){
	                bAllStopped = false;
	                break;
				}
			}
			
            // enable interface and halt the heroes
            if(bAllStopped)
			{
				// This also sets the state to Waiting, so the check stops after the first frame in
				// which all heroes are still.
				_ShowInterfaceDecision();
			}
			
			break;
            
        case LibraryState.Leaving:
			
			// wait until the heroes have stopped walking
			bool bAllLeft = true;
			for(int i =0;i < heroes.Length; ++i)
			{
				if(heroes[i].MoveBehavior.IsMoving()){
	                bAllLeft = false;
	                break;
				}
			}
			
			if(bAllLeft)
				FadeToScene(eScenes.eSceneTown, false, Fading.eFadingColors.Black, 0f);
            break;
        }

    }

    void _ShowInterfaceDecision()
    {
        for (int i = 0; i < heroes.Length; ++i)
        {
            CharacterHero hero = heroes[i];
            hero.MoveBehavior.Stop();
            hero.AnimationBehavior.PlayAnimation( BehaviorAnimation.eAnimations.LoopStanding, 1, -1 );
            hero.AnimationBehavior.SetDirection(eDirections.Right);            
            // Snaps each hero to its stop X, so calling this before the walk ends, as the
            // return-from-scene path does, still leaves the heroes lined up.
            ComponentExtensions.SetLocalX(hero, _kfX_POSITION_HEROES_STOP + _karrX_OFFSET_HEROES[i]);
        }
        
        _eState = LibraryState.Waiting;
		
		ComponentExtensions.Show(v_Container_InterfaceDecision);
		ComponentExtensions.Hide(v_Container_InterfaceTalking);
        
    }
    
    void _LeaveLibrary()
    {
        for (int i = 0; i < heroes.Length; ++i)
        {
            CharacterHero hero = heroes[i];
            hero.AnimationBehavior.PlayAnimation( BehaviorAnimation.eAnimations.LoopWalking, 1, -1 );
            hero.AnimationBehavior.SetDirection(eDirections.Left);
                        
            // Walks back to the same start X that _SetupHeroes used.
            hero.MoveBehavior.WalkToX(_kfX_POSITION_HEROES_START + _karrX_OFFSET_HEROES[i], Temple.HeroWalkSpeed);
        
        }
        
        _eState = LibraryState.Leaving;
		
		ComponentExtensions.Hide(v_Container_InterfaceDecision);
		ComponentExtensions.Hide(v_Container_InterfaceTalking);
    }


    void _StartTalking()
    {
		// Hides the librarian's bubble before the talk starts; the bubble is null until the first
		// _UpdateThoughtBubbles call.
		if(_cSpeechBubbleCurrent != null)
			_cSpeechBubbleCurrent.HideDialog();
				
        
        _eState = LibraryState.Talking;	  

		ComponentExtensions.Hide(v_Container_InterfaceDecision);
		ComponentExtensions.Show(v_Container_InterfaceTalking);
         
        v_Talkbox.StartNpcTalk(ComponentExtensions.First<NPC>(_lNPCs), Talkbox.TalkSource.NpcTalk, false);
    }

    void EventTalkingStarted()
    {
    }

    void EventTalkingDone()
    {
		_ShowInterfaceDecision();
    }

    private void _UpdateThoughtBubbles()
    {
		 _cSpeechBubbleCurrent = ComponentExtensions.First<NPC>(_lNPCs).v_SpeechBubble;
    
        // While entering or waiting, the bubble is re-shown for _kfSPEECH_BUBBLE_DURATION whenever
        // it is hidden. It is hidden while talking or shopping and left alone while leaving.
        if(_eState == LibraryState.Entering || _eState == LibraryState.Waiting)
        {
            if(!_cSpeechBubbleCurrent.IsVisible())
                _cSpeechBubbleCurrent.Show(ComponentExtensions.First<NPC>(_lNPCs), _kfSPEECH_BUBBLE_DURATION);
        }
        else if (_eState != LibraryState.Leaving)
            _cSpeechBubbleCurrent.HideDialog();
    
    }

    protected override void OnScreenExit()
    {
        SaveManager.SaveStats();
    }

    // Mouse events
    // Talk
	public void EventButtonDecisionTalk()
    {
        _StartTalking();
    }
    
    // Leave
    public void EventButtonDecisionLeave()
    {
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
        _LeaveLibrary();
        // Records are saved when leaving is chosen, and stats are saved when the screen exits.
        SaveManager.SaveRecords();
    }
    
    // Buy
    public void EventButtonDecisionBuy()
    {
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
        _eState = LibraryState.Shopping;
		_cSpeechBubbleCurrent = ComponentExtensions.First<NPC>(_lNPCs).v_SpeechBubble;
		if(_cSpeechBubbleCurrent.IsVisible())
        	_cSpeechBubbleCurrent.HideDialog();
		
        // stop the heroes from repeated animations and idling
        foreach(CharacterHero cCharacterHero in heroes)
			cCharacterHero.AnimationBehavior.Stop();
			
		
		// OpenShop keeps this very list, so items sold to the shop are added to
		// GameState.CurrentRun.LibraryStock.
		v_Shop.OpenShop(ref GameState.CurrentRun.LibraryStock, ScreenBase.GetLocalizedText(EnumKey.Shop_Library), "NPC_LibraryLibrarian_Idle_1");
		
		ComponentExtensions.Hide(v_Container_InterfaceDecision);
		ComponentExtensions.Hide(v_Container_InterfaceTalking);
    }
    
    // Front end events
    protected override void EventSelectItem(Item iItem)
    {
		// Item selections are forwarded to the shop only while shopping.
		if(_eState == LibraryState.Shopping)
			v_Shop.EventSelectItem(iItem);
    }

    public override void EventShopClosed()
    {
        _ShowInterfaceDecision();
    }
}
