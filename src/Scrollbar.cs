/*
 * Maps an integer scroll value between zero and v_ScrollValueMax onto a draggable handle and an
 * optional content object. End buttons move the target by v_ScrollPerClick and Update eases toward
 * it with a timer whose length grows with distance, while dragging the handle sets the value
 * directly from the mouse. The handle is placed between two end positions derived from the
 * buttons, and the content is offset by the raw value. Initialize runs its body once and may be
 * called before Start.
 */
using UnityEngine;
using Extensions;

public class Scrollbar : MonoBehaviour
{
    //
    // Editor Variables
    //
    public tk2dButton v_Button_Begin;
    public tk2dButton v_Button_End;
    public tk2dSprite v_Handle;
    public tk2dSprite v_HandleHighlight;
    public GameObject v_ScrollArea;

    public int v_ScrollPerClick = 20;
    public int v_ScrollValueMax = 200;
    public float v_ScrollSpeed = 300f;

    //
    // Variables
    //
    private bool m_Init;
    /// <summary>
    /// Target value, the value the current animation started from, and the value currently shown;
    /// all stay within zero to v_ScrollValueMax.
    /// </summary>
    private int m_ScrollValueDestination;
    private int m_ScrollValueComplete;
    private int m_ScrollValue;
    /// <summary>
    /// Handle positions for value zero and for the maximum, each offset by one handle size from its
    /// button.
    /// </summary>
    private Vector2 v_ScrollValueBegin;
    private Vector2 v_ScrollValueEnd;
    private bool m_Vertical;
    private bool m_Dragging;
    private float m_MouseOffset;

    private Timer m_Timer;


    //
    // Events
    //
    void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        if( m_Init )
        {
            return;
        }
        m_Init = true;

        v_Button_Begin.ButtonDownEvent += OnBeginClick;
        v_Button_End.ButtonDownEvent += OnEndClick;
        v_Handle.GetComponent<tk2dButton>().ButtonDownEvent += OnHandlePressed;
        v_HandleHighlight.transform.localPosition = new Vector2( 0.5f, -0.5f );

        m_ScrollValueDestination = m_ScrollValueComplete = m_ScrollValue = 0;
        // Orientation is inferred from the two buttons: differing heights mean a vertical bar.
        m_Vertical = ( v_Button_Begin.GetLocalPosition().y != v_Button_End.GetLocalPosition().y );
        m_Timer = new Timer( Timer.eTimerModes.Once, 1.0f, false );

        if( m_Vertical )
        {
            v_ScrollValueBegin = new Vector2( 0, v_Button_Begin.GetLocalPosition().y - v_Handle.GetHeight() );
            v_ScrollValueEnd = new Vector2( 0, v_Button_End.GetLocalPosition().y + v_Handle.GetHeight() );
        }
        else
        {
            v_ScrollValueBegin = new Vector2( v_Button_Begin.GetLocalPosition().x + v_Handle.GetWidth(), -1 );
            v_ScrollValueEnd = new Vector2( v_Button_End.GetLocalPosition().x - v_Handle.GetWidth(), -1 );
        }

        v_Handle.SetLocalPosition( v_ScrollValueBegin );
        if( v_ScrollArea )
        {
            v_ScrollArea.SetLocalPosition( new Vector2( 0, 0 ) );
        }
        m_Dragging = false;
    }


    //
    // Events
    //
    void Update()
    {
        bool tShow = false;

        if( m_Dragging )
        {
            // Find how far along the handle is
            float tMouseOffset = 0;
            float tPercentage = 0;

            if( m_Vertical )
            {
                // The grab offset recorded on press is subtracted so the handle does not jump to
                // the cursor.
                tMouseOffset = ( ScreenBase.GetMouseWorldPosition().y + v_Handle.GetHeight() ) - m_MouseOffset - transform.GetWorldPosition().y;
                // Fraction of the track covered, turned into a value and applied immediately
                // below; at 0.5 with a maximum of 200 the value becomes 100, and SetValue clamps
                // it so dragging past either end gives zero or the maximum.
                tPercentage = tMouseOffset / ( v_ScrollValueEnd.y - v_ScrollValueBegin.y );
                v_Handle.SetLocalY( GameUtils.Clamp( v_ScrollValueBegin.y + tMouseOffset, v_ScrollValueEnd.y, v_ScrollValueBegin.y ) );
            }
            else
            {
                tMouseOffset = ScreenBase.GetMouseWorldPosition().x - v_Handle.GetWidth() - m_MouseOffset - transform.GetWorldPosition().x;

                tPercentage = tMouseOffset / ( v_ScrollValueEnd.x - v_ScrollValueBegin.x );
                v_Handle.SetLocalX( GameUtils.Clamp( v_ScrollValueBegin.x + tMouseOffset, v_ScrollValueBegin.x, v_ScrollValueEnd.x ) );
            }

            // Set new value (direct)
            SetValue( GameUtils.RoundToInt( tPercentage * v_ScrollValueMax ), true );
            tShow = true;

            // Setting mouse up always sets drag back to false
            if( Input.GetMouseButtonUp( 0 ) )
            {
                m_Dragging = false;
            }
        }
        else
        {
            // Move to destination
            if( m_Timer.IsActive() )
            {
                // Linear ease from the start value to the target; going from 0 to 20 at half
                // progress gives 10.
                m_ScrollValue = m_ScrollValueComplete + GameUtils.RoundToInt( m_Timer.GetProgress() * ( m_ScrollValueDestination - m_ScrollValueComplete ) );

                tShow = true;
                SetScrollValuePosition();
            }

            // Done? Stop
            if( m_Timer.IsFinished() )
            {
                m_Timer.Stop();
                // Once the timer ends the value lands exactly on the target, and the timer is
                // stopped.
                m_ScrollValue = m_ScrollValueDestination;

                tShow = true;
                SetScrollValuePosition();
            }
        }

        // Show highlight dependant on if we're dragging it dude
        v_HandleHighlight.SetVisible( m_Dragging );

        // Update when shown
        if( tShow )
        {
            SetScrollAreaPosition();
        }
    }


    private void SetScrollValuePosition()
    {
        if( IsScrollable() )
        {
            // Interpolates between the two end positions by GameUtils.RatioClamped of the value
            // against the maximum; an unscrollable bar parks the handle at the start.
            v_Handle.SetLocalPosition( v_ScrollValueBegin + ( ( v_ScrollValueEnd - v_ScrollValueBegin ) * GameUtils.RatioClamped( m_ScrollValue, v_ScrollValueMax ) ) );
        }
        else
        {
            v_Handle.SetLocalPosition( v_ScrollValueBegin );
        }
    }

    private void SetScrollAreaPosition()
    {
        // Move scroller
        if( v_ScrollArea != null )
        {
            Vector2 tAreaPosition = new Vector2();
            if( IsScrollable() )
            {
                if( m_Vertical )
                {
                    // Vertical content moves up by the value and horizontal content moves left by
                    // it; an unscrollable bar leaves it at the origin.
                    tAreaPosition = new Vector2( 0, m_ScrollValue );
                }
                else
                {
                    tAreaPosition = new Vector2( -m_ScrollValue, 0 );
                }
            }
            v_ScrollArea.SetLocalPosition( tAreaPosition );
        }
    }


    //
    // Public
    //
    public void SetValue(
        int _ScrollValueDestination,
        bool _Immediate = false )
    {
        // The currently shown value becomes the animation start, so an interrupted animation
        // continues from where it is rather than jumping.
        m_ScrollValueComplete = m_ScrollValue;
        _ScrollValueDestination = GameUtils.ClampInt( _ScrollValueDestination, 0, v_ScrollValueMax );
        if( _Immediate )
        {
            m_Timer.Stop();
            m_ScrollValue = _ScrollValueDestination;
        }
        else
        {
            // Duration is the distance from the previous target divided by v_ScrollSpeed, e.g. a
            // step of 20 at speed 300 gives about 0.067.
            m_Timer.StartNew( Mathf.Abs( _ScrollValueDestination - m_ScrollValueDestination ) / v_ScrollSpeed, 0 );
            m_ScrollValue = m_ScrollValueComplete;
        }
        m_ScrollValueDestination = _ScrollValueDestination;

        if( _Immediate )
        {
            SetScrollValuePosition();
            SetScrollAreaPosition();
        }
    }

    public bool IsScrollable()
    {
        return v_ScrollValueMax > 0;
    }
    public int GetValue()
    {
        return m_ScrollValue;
    }


    //
    // Event
    //
    public void OnBeginClick(
        tk2dButton _Button
        )
    {
        if( IsScrollable() )
        {
            // Steps from the target rather than the shown value, so quick repeated clicks add up
            // before the animation finishes.
            SetValue( m_ScrollValueDestination - v_ScrollPerClick );
        }
    }

    public void OnEndClick(
        tk2dButton _Button
        )
    {
        if( IsScrollable() )
        {
            SetValue( m_ScrollValueDestination + v_ScrollPerClick );
        }
    }

    public void OnHandlePressed(
        tk2dButton _Button
        )
    {
        if( !IsScrollable() )
        {
            return;
        }

        // Stop moving
        m_Timer.Stop();

        // Allow dragging
        m_Dragging = true;
        // Any running animation was stopped above so it cannot fight the drag; this stores where
        // on the handle it was grabbed along the scroll axis so Update keeps that point under the
        // cursor.
        Vector2 tOffset = ScreenBase.GetMouseWorldPosition() - (Vector2)_Button.GetWorldPosition();
        if( m_Vertical )
        {
            m_MouseOffset = tOffset.y;
        }
        else
        {
            m_MouseOffset = tOffset.x;
        }
    }

}
