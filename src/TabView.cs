/*
 * Turns a set of tab objects into an exclusive tab view: on first initialization each tab is reset
 * to the origin and its button, which must share its index, is wired to show only that tab.
 * Selecting a tab also moves an optional marker to the button plus v_MarkerOffset and refreshes
 * the UI.
 */
using UnityEngine;
using Extensions;

public class TabView : MonoBehaviour
{
    //
    // Editor Variables
    //
    public Vector2 v_MarkerOffset;
    public Transform[] v_Tabs;
    public tk2dButton[] v_Buttons;
    public Transform v_Marker;

    //
    // Variables
    //
    private bool m_Init;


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

        for( int i = 0; i < v_Tabs.Length; i++ )
        {
            v_Tabs[i].SetLocalPosition( 0f, 0f );
            v_Buttons[i].ButtonPressedEvent += EventButtonTab;
            // The index is stored on the button so one shared handler can tell which tab to show.
            v_Buttons[i].pCustomValue = i;
        }

        SetTab( 0 );
    }


    //
    // Events
    //
    private void SetTab(
        int _TabIndex
        )
    {
        v_Tabs.Hide();
        v_Tabs[_TabIndex].Show();
        if( v_Marker != null )
        {
            v_Marker.SetLocalPosition( (Vector2)v_Buttons[_TabIndex].GetLocalPosition() );
            v_Marker.Translate( v_MarkerOffset );
        }
        ScreenBase.RefreshUI();
    }

    public void EventButtonTab(
        tk2dButton _Button
        )
    {
        SetTab( _Button.pCustomValue );
        ScreenBase.audioControl.PlayMenuSound( AudioControl.eSoundsMenu.SwitchToggle );
    }
}
