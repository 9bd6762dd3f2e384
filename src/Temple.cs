/*
 * Runs the temple screen as a state machine driven by fState. SetupScreen places the heroes so
 * they walk in, spawns the goddess NPC and prepares the revive effect objects. RunScreen runs
 * every frame: it refreshes the speech bubble, then waits for the heroes to stop, steps through
 * the revive animation, or waits for them to walk out before fading to town. Button events switch
 * between the decision, talk, potion shop and revive panels. HideAllPanels hides every panel,
 * so each caller sets fState first and then shows the one panel it needs.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class Temple : ScreenBase {

	#region Classes, Enumerations and Attributes

	/// <summary>
	/// Each value matches the panel that is visible. Walking, Leaving and ReviveEffect are also
	/// polled in RunScreen to detect when they finish.
	/// </summary>
	enum TempleState {
		Walking,
		Decision,
		Talking,
		PotionShop,
		Revive,
		ReviveEffect,
		Leaving
	}

	/// <summary>
	/// Stages run in declaration order, and RunScreen advances each time fReviveTimer finishes.
	/// </summary>
	enum ReviveStage {
		RayIn,
		ReaperIn,
		ReaperOut,
		RayOut
	}

	#endregion


	#region Variables (private)

	//States & Switchers
	private TempleState							fState = TempleState.Walking;
	/// <summary>
	/// FadeReviveAnimation resets this to RayIn before every revive, so a leftover RayOut from the
	/// last revive is harmless.
	/// </summary>
	private ReviveStage							fReviveState = ReviveStage.RayIn;

	//Userinterface
	public GameObject							v_Container_InterfaceDecision;
	public GameObject							v_Container_InterfaceTalking;
	public GameObject							v_Container_InterfaceRevive;
	public GameObject							v_Container_InterfacePotionShop;
	public Talkbox								v_Talkbox;

	//GameObjects
	public GameObject							v_ContainerNPCs;
	public tk2dButton							v_ButtonGoToRevive;
	/// <summary>
	/// Indexed by the rank of a dead hero among dead heroes, not by hero index.
	/// SetUserinterfaceRevive and ReviveHeroEvent count the same way, so a slot always maps to the
	/// same hero.
	/// </summary>
	public tk2dButton[]							v_ButtonsRevive;
	public HeroDisplay[]						v_HeroDisplays;
	public tk2dTextMesh[]						v_ReviveCosts;
	public tk2dTextMesh							v_Textmesh_Gold;

	public tk2dTextMesh							v_PotionShop_Gold;
	public tk2dTextMesh							v_PotionShop_NameSmall;
	public tk2dTextMesh							v_PotionShop_NameBig;
	public tk2dTextMesh							v_PotionShop_CountSmall;
	public tk2dTextMesh							v_PotionShop_CountBig;
	public tk2dTextMesh							v_PotionShop_CostSmall;
	public tk2dTextMesh							v_PotionShop_CostBig;
	public tk2dButton							v_PotionShop_ButtonSmall;
	public tk2dButton							v_PotionShop_ButtonBig;

	public GameObject							v_Container_ReviveEffect;
	public tk2dSprite							v_ReviveEffect_Ray;
	public Animation2D							v_ReviveEffect_Reaper;

	//Classes & Structs
	List<NPC>									fNPCs;
	/// <summary>
	/// Used for the particle burst that starts when the ray has fully faded in.
	/// </summary>
	EffectSet									fReviveEffectSet = new EffectSet(EffectTypes.eEffectTypesImpact.MagicMissileExplosion, EffectTypes.eEffectSounds.Heal, EffectTypes.eEffectTypesProjectile.Soul, EffectTypes.eEffectSounds.HeroRevival, -1f);

	//References
	SpeechBubble								fSpeechBubble = null;
	PixelEffect									fReviveReaperEffect;
	/// <summary>
	/// Times every revive stage. Each stage sets its own duration with StartNew before it starts.
	/// </summary>
	Timer										fReviveTimer;
	/// <summary>
	/// Triangle-mode timer that swings the reaper left and right while it descends.
	/// </summary>
	Timer										fReviveTimerPeak;

	#endregion


	#region Variables (const)

	//Walking into the temple
	const float HERO_Y = 86.0f;
	/// <summary>
	/// Per-hero x offsets that keep the three heroes 32 units apart on both the walk in and the
	/// walk out.
	/// </summary>
	readonly static float[] STOP_ORDER_OFFSET = { 32, 0, -32 };

	//Walking out of the temple
	public readonly static float HeroWalkSpeed = 90.0f;
	/// <summary>
	/// Both the start x of the walk in and the target x of the walk out, so heroes leave the way
	/// they came. For example, hero 0 starts at -65+32 = -33.
	/// </summary>
	const float WALKING_STOP_OUT_OF_TEMPLE = -65.0f;

	//NPCs
	const float WALK_IN_STOP_X = 95.0f;

	//GameObjects
	const float GODDESS_NPC_X_POS = 200;

	//Times
	const float SPEECHBUBBLE_DELAY_SHOW = 2.0f;
	const float REVIVE_TIME_RAY = 1.5f;
	const float REVIVE_TIME_PEAK = 6.0f;
	const float REVIVE_TIME_PEAK_END = 1.0f;
	const float REVIVE_EFFECT_PEAK_SCALE = 8.0f;
	const float REVIVE_EFFECT_PEAK_SWING_X = 10.0f;

	#endregion


	#region ScreenBase Init

	public override void WriteCheckpoint(EncryptedWriter a_Writer) {
		// Nothing is written; a checkpoint in the temple only records the town state.
		Town.fCurrentTownState = Town.eTownStates.Templek; //since we come from the temple
	}

	/// <summary>
	/// The talkbox callbacks are set before anything can start a talk, so the end of a talk always
	/// returns to the decision panel. fSpeechBubble is reset because SetGUITalking closes it only
	/// when it is non-null.
	/// </summary>
	protected override void SetupScreen() {
		fSpeechBubble = null;
		fState = TempleState.Walking;


		//set talkbox callbacks
		v_Talkbox.BeginSequence(new Talkbox.AdvanceHandler(TalkCallbackBeforeTalk), new Talkbox.AdvanceHandler(TalkCallbackAfterTalk), null);

		audioControl.PlayMusic(AudioControl.eMusicTracks.Screen_Temple);

		// InitWalking calls InitializeHeroes, so it must run before anything touches the heroes
		// array.
		InitWalking();
		// Hides every panel so nothing is clickable while the heroes walk in.
		HideAllPanels();
		InitNPCs();

		InitRevive();
	}

	/// <summary>
	/// Saves stats on leaving, in addition to the saves made at each purchase or revive.
	/// </summary>
	protected override void OnScreenExit() {
		SaveManager.SaveStats();
	}

	void InitRevive() {
		//Spawn effect object
		fReviveReaperEffect = PrefabManager.Spawn(v_PrefabManager.v_Prefab_Effect).GetComponent<PixelEffect>();
		fReviveReaperEffect.Hide();


		//Revive Timers
		fReviveTimer = new Timer(Timer.eTimerModes.Once, 1f, false);
		fReviveTimerPeak = new Timer(Timer.eTimerModes.Triangle, 1f, false);
	}

	#endregion


	#region InitWalking

	private void InitWalking() {

		InitializeHeroes();

		// The loop is fixed at three heroes, which matches the three entries of STOP_ORDER_OFFSET.
		for (int i = 0; i < 3; i++) {
			CharacterHero lChar = heroes[i];

			//The Hero is walking into the Temple (seen in the beginning of the screen).
			lChar.SetLocalPosition(WALKING_STOP_OUT_OF_TEMPLE + STOP_ORDER_OFFSET[i], HERO_Y, 80);
			lChar.SetItemsVisible(false);
			lChar.SetPassiveItemsVisible(false);
			lChar.AddAnimationBehavior();
			lChar.AddMoveBehavior();
			// Target x is 95 plus the offset: 127, 95 and 63 for heroes 0 to 2, keeping the
			// spacing they started with.
			lChar.MoveBehavior.WalkToX(WALK_IN_STOP_X + STOP_ORDER_OFFSET[i], HeroWalkSpeed);

			lChar.AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 1, -1f);
			lChar.AnimationBehavior.SetDirection(eDirections.Right);
		}
	}

	#endregion


	#region InitNPCs

	/// <summary>
	/// The list holds only the goddess; talking and the speech bubble always use its first entry.
	/// </summary>
	private void InitNPCs() {
		fNPCs = new List<NPC>();

		NPC npc = PrefabManager.Spawn(v_PrefabManager.v_Prefab_NPC).GetComponent<NPC>();
		npc.SetParent(v_ContainerNPCs);
		npc.SetLocalPosition(GODDESS_NPC_X_POS, 0, -4);
		npc.Setup(GameState.GetNpcData(NpcDatabase.TempleGoddess), false, 0f, 0f);
		// Faces left, toward the heroes who enter from the left.
		npc.SetFacing(eDirections.Left);

		fNPCs.Add(npc);
	}

	#endregion


	//Heroes Walking
	#region Heroes/NPC Walking

	private void ChangeCharactersWalkDirectionInTempel(eDirections direction) {
		for (int i = 0; i < heroes.Length; i++) {
			heroes[i].AnimationBehavior.SetDirection(direction);
		}
	}

	private void ChangeCharactersAnimationInTempel(BehaviorAnimation.eAnimations animation) {

		for (int i = 0; i < heroes.Length; i++) {
			heroes[i].AnimationBehavior.PlayAnimation(animation, 1, -1f);
		}
	}

	#endregion



	#region HideAllPanels, SetGUI (private)

	/// <summary>
	/// Hides all panels and the revive effect; it does not set fState.
	/// </summary>
	private void HideAllPanels() {
		v_Container_InterfaceDecision.Hide();
		v_Container_InterfaceTalking.Hide();
		v_Container_InterfaceRevive.Hide();
		v_Container_InterfacePotionShop.Hide();
		v_Container_ReviveEffect.Hide();
	}

	/// <summary>
	/// Fills revive slots in order of dead heroes. For example, if hero 0 is alive and heroes 1 and
	/// 2 are dead, slot 0 shows hero 1 and slot 1 shows hero 2.
	/// </summary>
	private void SetUserinterfaceRevive() {
		for (int i = 0; i < v_HeroDisplays.Length; i++) {
			v_HeroDisplays[i].Clear();
			v_HeroDisplays[i].Hide();
		}

		int lCount = -1;
		for (int i = 0; i < heroes.Length; i++) {

			if (!heroes[i].IsAlive()) {

				lCount++;

				v_HeroDisplays[lCount].SetHero(heroes[i]);

				// The revive price is the hero's power from GameBalance; ReviveHeroEvent
				// recomputes it the same way before charging.
				int lCost = GameBalance.GetReviveCost(heroes[i]);

				v_ReviveCosts[lCount].SetText(GameUtils.FormatThousands(lCost));
				// Uses >=, so having exactly the price is enough; a red label marks a revive the
				// player can't afford.
				if (GameState.CurrentRun.GetGold() >= lCost) {
					v_ReviveCosts[lCount].SetColor(Color.white);

					v_ButtonsRevive[lCount].SetEnabled(true, true);
				}
				else {
					v_ReviveCosts[lCount].SetColor(Color.red);

					v_ButtonsRevive[lCount].SetEnabled(false, true);
				}
			}
		}

		fState = TempleState.Revive;
		HideAllPanels();
		v_Container_InterfaceRevive.Show();

		v_Textmesh_Gold.SetText(GameUtils.FormatThousands(GameState.CurrentRun.GetGold()));
	}

	/// <summary>
	/// Rebuilds every label, count and button state from the inventory. It is called again after
	/// each purchase so the shop never shows stale gold or counts.
	/// </summary>
	private void SetUserinterfacePotionShop() {
		fState = TempleState.PotionShop;
		HideAllPanels();
		v_Container_InterfacePotionShop.Show();

		v_PotionShop_Gold.SetText(GameUtils.FormatThousands(GameState.CurrentRun.GetGold()));


		v_PotionShop_CountSmall.SetText(GameState.CurrentRun.GetPotionCount(ItemPotion.PotionSize.Small).ToString() + " x");
		v_PotionShop_CountBig.SetText(GameState.CurrentRun.GetPotionCount(ItemPotion.PotionSize.Big).ToString() + " x");

		v_PotionShop_NameSmall.SetText(GetLocalizedText(EnumKey.Potion_Name_Small));
		v_PotionShop_NameBig.SetText(GetLocalizedText(EnumKey.Potion_Name_Big));


		v_PotionShop_CostSmall.SetText(GameUtils.FormatThousands(GameBalance.GetPotionPrice(ItemPotion.PotionSize.Small)));
		v_PotionShop_CostBig.SetText(GameUtils.FormatThousands(GameBalance.GetPotionPrice(ItemPotion.PotionSize.Big)));

		//small
		if (GameState.CurrentRun.GetGold() >= GameBalance.GetPotionPrice(ItemPotion.PotionSize.Small)) {
			v_PotionShop_CostSmall.SetColor(Color.white);

			v_PotionShop_ButtonSmall.SetEnabled(true, true);
		}
		else {
			v_PotionShop_CostSmall.SetColor(Color.red);

			v_PotionShop_ButtonSmall.SetEnabled(false, true);
		}

		//big
		if (GameState.CurrentRun.GetGold() >= GameBalance.GetPotionPrice(ItemPotion.PotionSize.Big)) {
			v_PotionShop_CostBig.SetColor(Color.white);

			v_PotionShop_ButtonBig.SetEnabled(true, true);
		}
		else {
			v_PotionShop_CostBig.SetColor(Color.red);

			v_PotionShop_ButtonBig.SetEnabled(false, true);
		}
	}

	/// <summary>
	/// Gold is checked again even though the button is disabled when gold is too low. Gold is
	/// removed before the potion is added, and records are saved only on a purchase, but the shop
	/// is refreshed either way.
	/// </summary>
	void PotionButtonPressedLogic(ItemPotion.PotionSize p_potion) {
		//test if enough gold is there
		int lPrice = GameBalance.GetPotionPrice(p_potion);

		if (GameState.CurrentRun.GetGold() >= lPrice) {
			GameState.CurrentRun.SpendGold(lPrice);
			GameState.CurrentRun.AddPotions(p_potion, 1);

			SaveManager.SaveRecords();

			audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Buy);
		}

		SetUserinterfacePotionShop();
	}

	#endregion



	#region WalkOut, SetGUITalking (private)

	/// <summary>
	/// Reverses the walk in: heroes turn left and head back to their start x. RunScreen then waits
	/// in Leaving until all of them stop.
	/// </summary>
	private void WalkOutOfTemple() {
		for (int i = 0; i < heroes.Length; i++) {

			CharacterHero lChar = heroes[i];

			lChar.AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopWalking, 1, -1f);
			lChar.AnimationBehavior.SetDirection(eDirections.Left);
			lChar.MoveBehavior.WalkToX(WALKING_STOP_OUT_OF_TEMPLE + STOP_ORDER_OFFSET[i], HeroWalkSpeed);
		}

		fState = TempleState.Leaving;
		HideAllPanels();
	}

	/// <summary>
	/// Only swaps the decision panel for the talking panel rather than calling HideAllPanels. The
	/// talkbox's after-talk callback later restores the decision panel through
	/// ChangeHeroStatesToStanding.
	/// </summary>
	private void SetGUITalking() {
		if (fSpeechBubble != null) {
			fSpeechBubble.HideDialog();
		}

		fState = TempleState.Talking;

		v_Container_InterfaceDecision.Hide();
		v_Container_InterfaceTalking.Show();

		v_Talkbox.StartNpcTalk(ComponentExtensions.First<NPC>(fNPCs), Talkbox.TalkSource.NpcTalk, false);
	}

	#endregion


	#region SetGUIDecision (private)

	//For the user, after the talking animation
	private void ChangeHeroStatesToStanding() {
		// Shared return path to the decision panel after the walk in, a finished talk, leaving the
		// shop, cancelling a revive, or the end of the revive effect.
		for (int i = 0; i < heroes.Length; i++) {
			heroes[i].AnimationBehavior.PlayAnimation(BehaviorAnimation.eAnimations.LoopStanding, 1, -1f);
			heroes[i].AnimationBehavior.SetDirection(eDirections.Right);
		}

		fState = TempleState.Decision;
		HideAllPanels();
		v_Container_InterfaceDecision.Show();

		// Re-evaluated each time the decision panel opens, so the revive button turns off once no
		// hero is dead.
		CheckSomethingReviveable();
	}

	#endregion


	#region Talkbox

	/// <summary>
	/// Passed to BeginSequence as the before-talk handler and left empty.
	/// </summary>
	private void TalkCallbackBeforeTalk() {
	}

	private void TalkCallbackAfterTalk() {
		ChangeHeroStatesToStanding();
	}

	#endregion



	//Support
	#region isInTalkingState (private)

	bool isInTalkingState(bool callInTalkingStatePrematurely = false) {
		// Closes the talkbox and returns true when the state is not Talking or when forced. While
		// talking and not forced, it returns false and leaves the talkbox open.
		if (fState != TempleState.Talking || callInTalkingStatePrematurely) {
			v_Talkbox.Close();

			return true;
		}
		return false;
	}

	#endregion


	#region UpdateTalking (private)

	/// <summary>
	/// Runs every frame before the state switch. The bubble is re-shown with a two-second delay in
	/// idle states, closed during Talking and ReviveEffect, and left as it is while Leaving.
	/// </summary>
	private void UpdateTalking() {
		fSpeechBubble = ComponentExtensions.First<NPC>(fNPCs).v_SpeechBubble;

		if (fState == TempleState.Walking || fState == TempleState.Decision ||
			fState == TempleState.PotionShop || fState == TempleState.Revive) {

			if (!fSpeechBubble.IsVisible()) {
				fSpeechBubble.Show(ComponentExtensions.First<NPC>(fNPCs), SPEECHBUBBLE_DELAY_SHOW);
			}
		}
		else if (fState != TempleState.Leaving) {
			fSpeechBubble.HideDialog();
		}
	}

	#endregion


	#region CheckSomethingReviveable (private)

	/// <summary>
	/// The fixed count of three matches InitWalking. The button that opens the revive panel is
	/// enabled only if at least one hero is dead.
	/// </summary>
	private void CheckSomethingReviveable() {
		//needed to disable buttons
		bool lAreHeroesDead = false;

		for (int i = 0; i < 3; i++) {
			if (!heroes[i].IsAlive()) {
				lAreHeroesDead = true;
				break;
			}
		}

		v_ButtonGoToRevive.SetEnabled(lAreHeroesDead, true);
	}

	#endregion



	#region ReviveHero (Event)

	/// <summary>
	/// Walks the heroes in the same order as SetUserinterfaceRevive, counting only dead ones until
	/// the count equals the slot. A slot with no matching dead hero does nothing.
	/// </summary>
	private void ReviveHeroEvent(int p_slot) {
		CharacterHero lChar = null;

		int lCurrCounter = -1;
		for (int i = 0; i < heroes.Length; i++) {
			if (!heroes[i].IsAlive()) {
				lCurrCounter++;

				//we found the correct one
				if (lCurrCounter == p_slot) {
					lChar = heroes[i];

					break;
				}
			}
		}

		if (lChar != null) {
			int lReviveCost = GameBalance.GetReviveCost(lChar);

			if (GameState.CurrentRun.GetGold() >= lReviveCost) {
				GameState.CurrentRun.SpendGold(lReviveCost);
				GameState.CurrentRun.Revives++;
				// Health is restored and stats are saved before the effect plays, so the revive
				// counts even if the screen is left mid-animation.
				lChar.ResetHealth();

				//save
				SaveManager.SaveStats();
				BattleLog.UpdateAchievements();

				//set revive stuff
				fState = TempleState.ReviveEffect;
				HideAllPanels();

				// The effect is centered on the revived hero's x; all effect positions below are
				// local to that container.
				FadeReviveAnimation(lChar.GetLocalPosition().x);
			}
		}
	}

	#endregion



	//Revive
	#region FadeReviveAnimation

	private void FadeReviveAnimation(float p_referenceHeroXpos) {
		//prepare animations
		fReviveState = ReviveStage.RayIn;

		// The ray fades in over 1.5 seconds, starting from alpha 0.
		fReviveTimer.StartNew(REVIVE_TIME_RAY, 0);

		//Container Effect - intialize
		v_Container_ReviveEffect.Show();
		v_Container_ReviveEffect.SetLocalX(p_referenceHeroXpos);

		v_ReviveEffect_Reaper.SetAlpha(1);
		v_ReviveEffect_Reaper.SetLocalX(0);
		// The reaper starts fully opaque at y 170, the same point the particle burst starts from.
		v_ReviveEffect_Reaper.SetLocalY(170);

		ComponentExtensions.SetAlpha(v_ReviveEffect_Ray, 0);

		//particles
		fReviveReaperEffect.SetParent(v_Container_ReviveEffect);
		// The particles are moved into the effect container so they follow the hero's x.
		fReviveReaperEffect.SetLocalZ(-1);
	}

	#endregion







	#region FadeReviveAnimationUpdate (protected)

	/// <summary>
	/// Returns early while paused, so no state advances and no stage changes. UpdateTalking runs
	/// before the switch every frame.
	/// </summary>
	protected override void RunScreen() {
		if (GameUtils.pPause) {
			return;
		}

		UpdateTalking();

		switch (fState) {
		case TempleState.Walking:
			bool lHeroesStopped = true;
			for (int i = 0; i < heroes.Length; i++) {
				if (heroes[i].MoveBehavior.IsMoving()) {
					lHeroesStopped = false;
					break;
				}
			}

			// Fires once, because ChangeHeroStatesToStanding moves the state to Decision.
			if (lHeroesStopped) {
				ChangeHeroStatesToStanding();
			}

			break;
		case TempleState.Leaving:
			bool lHeroesFinished = true;
			for (int i = 0; i < heroes.Length; i++) {

				if (heroes[i].MoveBehavior.IsMoving()) {
					lHeroesFinished = false;
					break;
				}
			}

			if (lHeroesFinished) {
				FadeToScene(eScenes.eSceneTown, false, Fading.eFadingColors.Black, 0f); //lead back into the City
			}
			break;
		case TempleState.Decision:
			break;
		case TempleState.ReviveEffect:
			switch (fReviveState) {
			case ReviveStage.RayIn:
				// The ray alpha follows the timer factor; RayOut uses 1 minus the factor to mirror
				// this fade.
				ComponentExtensions.SetAlpha(v_ReviveEffect_Ray, fReviveTimer.GetProgress());

				if (fReviveTimer.IsFinished()) {
					fReviveTimer.StartNew(REVIVE_TIME_PEAK, 0);
					// The sway period is 6 / (8 - 0.5) = 0.8 seconds, so the reaper swings about
					// seven and a half times during the 6-second descent.
					fReviveTimerPeak.StartNew(REVIVE_TIME_PEAK / (REVIVE_EFFECT_PEAK_SCALE - 0.5f), 0);
					// The burst runs from y 170 to y 16 over the same 6 seconds, matching the
					// reaper's path.
					fReviveReaperEffect.InitBurst(new Vector2(0, 170), new Vector2(0, 16), fReviveEffectSet, REVIVE_TIME_PEAK);
					fReviveState = ReviveStage.ReaperIn;
				}
				break;
			case ReviveStage.ReaperIn:
				// x swings between 0 and 10 by the triangle factor, and the sprite flips whenever
				// the timer runs backward.
				v_ReviveEffect_Reaper.SetLocalX(fReviveTimerPeak.GetTriangleFac() * REVIVE_EFFECT_PEAK_SWING_X);
				v_ReviveEffect_Reaper.FlipX(!fReviveTimerPeak.GetLerpForward());

				// The reaper eases from y 170 down to y 16 over the 6-second peak.
				v_ReviveEffect_Reaper.SetLocalY(GameUtils.LerpEaseInOut(170, 16, fReviveTimer.GetProgress()));

				if (fReviveTimer.IsFinished()) {
					fReviveTimer.StartNew(REVIVE_TIME_PEAK_END, 0);
					fReviveTimerPeak.SetFinished();
					fReviveState = ReviveStage.ReaperOut;

					// Hero materials are refreshed only here, so the revived hero's look changes
					// at the end of the descent rather than at payment.
					RefreshHeroMaterials();
				}
				break;
			case ReviveStage.ReaperOut:
				// The reaper fades out over 1 second while the ray stays fully visible.
				v_ReviveEffect_Reaper.SetAlpha(1 - fReviveTimer.GetProgress());

				if (fReviveTimer.IsFinished()) {
					fReviveTimer.StartNew(REVIVE_TIME_RAY, 0);
					fReviveState = ReviveStage.RayOut;
				}
				break;
			case ReviveStage.RayOut:
				ComponentExtensions.SetAlpha(v_ReviveEffect_Ray, 1 - fReviveTimer.GetProgress());

				if (fReviveTimer.IsFinished()) {
					// The effect lasts 1.5 + 6 + 1 + 1.5 = 10 seconds in total before returning to
					// the decision panel.
					ChangeHeroStatesToStanding();
				}
				break;
			}
			break;
		}
	}

	#endregion



	#region Event Methods

	public void EventButtonDecisionTalk() {
		SetGUITalking();
	}

	/// <summary>
	/// The walk out starts first; records are saved while the heroes move.
	/// </summary>
	public void EventButtonDecisionLeave() {
		audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		WalkOutOfTemple();

		SaveManager.SaveRecords();
	}

	public void EventButtonDecisionBuy() {
		audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		SetUserinterfacePotionShop();
		RefreshUI();
	}

	public void EventButtonDecisionRevive() {
		audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		SetUserinterfaceRevive();
		RefreshUI();
	}

	public void EventButtonReviveCancel() {
		audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		ChangeHeroStatesToStanding();

		RefreshUI();
	}

	/// <summary>
	/// Slots 0 and 1 have buttons, matching the first two entries of v_ButtonsRevive.
	/// </summary>
	public void EventButtonRevive1() {
		ReviveHeroEvent(0);
	}

	public void EventButtonRevive2() {
		ReviveHeroEvent(1);
	}

	/// <summary>
	/// Returns straight to the decision panel, which also re-checks the revive button.
	/// </summary>
	public void EventButtonPotionShopBack() {
		audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);

		ChangeHeroStatesToStanding();
	}

	public void EventButtonBuyPotionSmall() {
		PotionButtonPressedLogic(ItemPotion.PotionSize.Small);
	}

	public void EventButtonBuyPotionBig() {
		PotionButtonPressedLogic(ItemPotion.PotionSize.Big);
	}

	#endregion
}
