// Stand-in for 2D Toolkit's tk2dButton, with the game's additions (pActiveParent, pAllButtonsBlocked,
// pCustomValue, ForceUpdateCollider, triggerOnMouseDownInsteadOfUp). A press raises ButtonDownEvent, then
// ButtonUpEvent, then ButtonPressedEvent and sends messageName to targetObject. Presses come from the mouse
// (a click inside the button's collider box, taken from its renderer's bounds) or from the player (Press).
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	/// <summary>When set, only buttons inside this object's hierarchy react (an open popup or shop).</summary>
	public static Transform pActiveParent;
	/// <summary>When set, no button reacts (while popups move in or out).</summary>
	public static bool pAllButtonsBlocked;

	public GameObject targetObject;
	public string messageName = string.Empty;

	public string buttonDownSprite = string.Empty;
	public string buttonUpSprite = string.Empty;
	public string buttonPressedSprite = string.Empty;

	// While held down the button is scaled by targetScale (reached over scaleTime seconds); after a press the
	// pressed sprite shows for pressedWaitTime seconds. The scenes set them; unset, a press changes neither.
	public float targetScale = 1f;
	public float scaleTime;
	public float pressedWaitTime;

	public bool triggerOnMouseDownInsteadOfUp;

	/// <summary>A value the owner stores on the button (e.g. a tab index).</summary>
	public int pCustomValue;

	// Subscriptions and press state belong to this instance; a copy (Instantiate) starts without them.
	[field: System.NonSerialized] public event ButtonHandlerDelegate ButtonDownEvent;
	[field: System.NonSerialized] public event ButtonHandlerDelegate ButtonUpEvent;
	[field: System.NonSerialized] public event ButtonHandlerDelegate ButtonPressedEvent;

	[System.NonSerialized] private bool m_HasCollider;
	[System.NonSerialized] private Vector3 m_ColliderSize;

	[System.NonSerialized] private bool m_IsDown;
	[System.NonSerialized] private bool m_Scaling;
	[System.NonSerialized] private bool m_IsScaled;
	[System.NonSerialized] private Vector3 m_BaseScale;
	[System.NonSerialized] private Vector3 m_ScaleFrom;
	[System.NonSerialized] private Vector3 m_ScaleTo;
	[System.NonSerialized] private float m_ScaleTimer;
	[System.NonSerialized] private float m_PressedSpriteTimer;

	/// <summary>Whether the button takes input now: enabled, active, not blocked and inside the active parent.</summary>
	internal bool AcceptsInput
	{
		get
		{
			if (!enabled || !gameObject.activeInHierarchy || pAllButtonsBlocked)
			{
				return false;
			}
			return pActiveParent == null || IsInside(transform, pActiveParent);
		}
	}

	private static bool IsInside(Transform t, Transform parent)
	{
		for (Transform c = t; c != null; c = c.parent)
		{
			if (c == parent)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>Sizes the collider box to the renderer's current bounds (after the button changed its size).</summary>
	public void ForceUpdateCollider()
	{
		Renderer r = GetComponent<Renderer>();
		m_HasCollider = r != null;
		m_ColliderSize = m_HasCollider ? r.bounds.size : Vector3.zero;
	}

	/// <summary>
	/// Presses and releases the button as a click inside it would: down, up, then pressed (events and message).
	/// Returns false, doing nothing, when the button takes no input.
	/// </summary>
	internal bool Press()
	{
		if (!AcceptsInput)
		{
			return false;
		}
		ButtonDown();
		ButtonUp(!triggerOnMouseDownInsteadOfUp);
		return true;
	}

	private void Start()
	{
		ForceUpdateCollider();
	}

	private void Update()
	{
		UpdateScale(Time.deltaTime);
		if (m_PressedSpriteTimer > 0f)
		{
			m_PressedSpriteTimer -= Time.deltaTime;
			if (m_PressedSpriteTimer <= 0f)
			{
				ShowSprite(buttonUpSprite);
			}
		}

		if (Input.GetMouseButtonDown(0) && !m_IsDown)
		{
			if (AcceptsInput && TopmostButtonUnderMouse() == this)
			{
				ButtonDown();
			}
		}
		else if (m_IsDown && !Input.GetMouseButton(0))
		{
			ButtonUp(!triggerOnMouseDownInsteadOfUp && AcceptsInput && TopmostButtonUnderMouse() == this);
		}
	}

	private void ButtonDown()
	{
		m_IsDown = true;
		ShowSprite(buttonDownSprite);
		ScaleTo(targetScale);
		if (ButtonDownEvent != null)
		{
			ButtonDownEvent(this);
		}
		if (triggerOnMouseDownInsteadOfUp)
		{
			ButtonPressed();
		}
	}

	private void ButtonUp(bool pressed)
	{
		m_IsDown = false;
		ShowSprite(buttonUpSprite);
		ScaleTo(1f);
		if (ButtonUpEvent != null)
		{
			ButtonUpEvent(this);
		}
		if (pressed)
		{
			ButtonPressed();
		}
	}

	private void ButtonPressed()
	{
		if (!string.IsNullOrEmpty(buttonPressedSprite) && pressedWaitTime > 0f)
		{
			ShowSprite(buttonPressedSprite);
			m_PressedSpriteTimer = pressedWaitTime;
		}
		if (ButtonPressedEvent != null)
		{
			ButtonPressedEvent(this);
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName);
		}
	}

	private void ShowSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName))
		{
			return;
		}
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			sprite.SetSprite(spriteName);
		}
	}

	// Tweens the button to factor times the scale it had when the press began, over scaleTime.
	private void ScaleTo(float factor)
	{
		if (!m_Scaling && !m_IsScaled)
		{
			m_BaseScale = transform.localScale;
		}
		m_IsScaled = factor != 1f;
		m_ScaleFrom = transform.localScale;
		m_ScaleTo = m_BaseScale * factor;
		m_ScaleTimer = 0f;
		m_Scaling = true;
		UpdateScale(0f);
	}

	private void UpdateScale(float deltaTime)
	{
		if (!m_Scaling)
		{
			return;
		}
		m_ScaleTimer += deltaTime;
		float t = scaleTime > 0f ? Mathf.Clamp01(m_ScaleTimer / scaleTime) : 1f;
		transform.localScale = Vector3.Lerp(m_ScaleFrom, m_ScaleTo, t);
		m_Scaling = t < 1f;
	}

	// The mouse point in world space, through the camera of the tk2d camera object.
	private static bool MouseWorldPoint(out Vector3 point)
	{
		point = Vector3.zero;
		if (tk2dCamera.inst == null)
		{
			return false;
		}
		Camera cam = tk2dCamera.inst.GetComponent<Camera>();
		if (cam == null)
		{
			return false;
		}
		point = cam.ScreenToWorldPoint(Input.mousePosition);
		return true;
	}

	private bool ContainsWorldPoint(Vector3 point)
	{
		if (!m_HasCollider)
		{
			return false;
		}
		Vector3 centre = transform.position;
		return Mathf.Abs(point.x - centre.x) <= m_ColliderSize.x * 0.5f &&
			Mathf.Abs(point.y - centre.y) <= m_ColliderSize.y * 0.5f;
	}

	// Of all buttons whose collider holds the mouse, the one nearest the camera (smallest z) takes the click.
	private static tk2dButton TopmostButtonUnderMouse()
	{
		Vector3 point;
		if (!MouseWorldPoint(out point))
		{
			return null;
		}
		tk2dButton best = null;
		Object[] buttons = FindObjectsOfType(typeof(tk2dButton));
		for (int i = 0; i < buttons.Length; i++)
		{
			tk2dButton b = (tk2dButton)buttons[i];
			if (!b.gameObject.activeInHierarchy || !b.ContainsWorldPoint(point))
			{
				continue;
			}
			if (best == null || b.transform.position.z < best.transform.position.z)
			{
				best = b;
			}
		}
		return best;
	}
}
