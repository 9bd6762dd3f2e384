/*
 * Runs a modal popup as a four-state machine that slides it between an off-screen and an on-screen
 * point while fading a dark backdrop. Open and Close set the state and restart one shared timer.
 * Update advances the slide and fade from the timer's progress and settles the state when the
 * timer finishes. While the popup moves, tk2dButton.pAllButtonsBlocked is true, and the finished
 * branches in Update set it back to false. Subclasses hook in through OnShown and OnUpdated.
 */
using UnityEngine;
using Extensions;

public class Popup : MonoBehaviour {
	// Private things ---------------------------------------------------------
	protected enum ePopupStates {
		Hidden, Appearing, Visible, Disappearing
	}

	// Constant ---------------------------------------------------------------
	private const float TRANSITION_TIME = 0.3f;
	private static readonly Vector2 ON_SCREEN_POSITION = new Vector2(160,120);
	private static readonly Vector2 OFF_SCREEN_POSITION = new Vector2(160,360);
	private const float DARKEN_STRENGTH = 0.74509805f;

	// Links ------------------------------------------------------------------
	public tk2dSprite v_DarkeningBackground;
	public Container SlotContainer;
	public bool v_Autostart;
	// State ------------------------------------------------------------------
	protected ePopupStates State;
	private Timer m_Timer;
	private bool m_Init;

	// ------------------------------------------------------------------------
	virtual protected void OnShown() {}
	virtual protected void OnUpdated() {}
	private void Start() { Init(); }
	private void Init() {
		// Start and Open both call Init. The guard means the setup, and OnShown, run only on the
		// first call.
		if(m_Init) return; 
		SlotContainer = GetComponent<Container>();
		m_Timer = new Timer(Timer.eTimerModes.Once, TRANSITION_TIME, true);
		if(v_Autostart) {
			this.SetLocalPosition(ON_SCREEN_POSITION);
			this.Show();
			State = ePopupStates.Visible;
			// With autostart the popup appears already open, skipping the Appearing slide and
			// leaving buttons unblocked.
			tk2dButton.pAllButtonsBlocked = false;
			m_Timer.Start();
			tk2dButton.pActiveParent = this.transform;
		} else {
			this.SetLocalPosition(OFF_SCREEN_POSITION);
			this.Hide();
			State = ePopupStates.Hidden;
		}
		m_Init = true;
		OnShown();
	}
	void Update() {
		switch(State) {
		case ePopupStates.Hidden:
			this.Hide();
			break;
		case ePopupStates.Appearing:
			v_DarkeningBackground.color = new Color(0,0,0,GameUtils.LerpEaseIn(0,DARKEN_STRENGTH,m_Timer.GetProgress()));
			transform.SetLocalPosition(GameUtils.LerpEaseIn(OFF_SCREEN_POSITION, ON_SCREEN_POSITION, m_Timer.GetProgress()));
			if(m_Timer.IsFinished()) {
				this.SetLocalPosition(ON_SCREEN_POSITION);
				State = ePopupStates.Visible;
				tk2dButton.pAllButtonsBlocked = false;
				ScreenBase.RefreshUI();
			}
			break;
		case ePopupStates.Disappearing:
			v_DarkeningBackground.color = new Color(0,0,0,GameUtils.LerpEaseOut(DARKEN_STRENGTH,0,m_Timer.GetProgress()));
			transform.SetLocalPosition(GameUtils.LerpEaseOut(ON_SCREEN_POSITION, OFF_SCREEN_POSITION, m_Timer.GetProgress()));
			if(m_Timer.IsFinished()) {
				this.SetLocalPosition(OFF_SCREEN_POSITION);
				State = ePopupStates.Hidden;
				tk2dButton.pAllButtonsBlocked = false;
				this.Hide();
			}
			break;
		}
		if(State!=ePopupStates.Hidden) {
			// Offsets the backdrop by the popup's own movement, so its local position is (0,-240)
			// at the off-screen start and (0,0) at rest.
			v_DarkeningBackground.SetLocalPosition(ON_SCREEN_POSITION - (Vector2)transform.GetLocalPosition());
		}
		OnUpdated();
	}
	
	public virtual void Open() {
		Open(false);
	}
	public void Open(bool d_Instantly) {
		GameUtils.pPause = true;
		Init();
		this.SetLocalPosition(OFF_SCREEN_POSITION);
		this.Show();
		State = ePopupStates.Appearing;
		// An instant open still passes through Appearing with a near-zero duration. The finish
		// branch in Update then does the snapping and the unblocking.
		m_Timer.StartNew(d_Instantly ? 0.0001f : TRANSITION_TIME, 0f);
		v_DarkeningBackground.color = GameUtils.TransparentColor;
		tk2dButton.pActiveParent = this.transform;
		tk2dButton.pAllButtonsBlocked = true;
		ScreenBase.RefreshUI();
	}
	public void Close(bool d_Instantly = false) {
		// Only an open or opening popup can close, so a repeated Close does nothing.
		if(State!=ePopupStates.Appearing && State!=ePopupStates.Visible)
			return;
		GameUtils.pPause = false;
		State = ePopupStates.Disappearing;
		m_Timer.StartNew(d_Instantly ? 0.0001f : TRANSITION_TIME, 0f);
		tk2dButton.pActiveParent = null;
		// Buttons stay blocked until Update finishes the Disappearing slide.
		tk2dButton.pAllButtonsBlocked = true;
	}
	public bool IsOpen() {
		return (State==ePopupStates.Appearing || State==ePopupStates.Visible);
	}

	public void SetSlotShown(int d_CntIndex, bool d_visible) {
		if(d_visible) {
			// A hidden slot is moved 50 units to the right of its shown spot.
			SlotContainer.GetButton(d_CntIndex).SetLocalPosition(0, -30);
		} else {
			SlotContainer.GetButton(d_CntIndex).SetLocalPosition(50, -30);
		}
	}

	public virtual void EventClose() {
		Close();
	}


}
