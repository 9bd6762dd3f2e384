/*
 * Scenery that shows a dialogue event's art at a given position and records which option was
 * chosen. It never recycles, because Reposition does nothing.
 */
using UnityEngine;
using Extensions;


public class OverlandEvent : OverlandDeco
{
    DialogueData m_EventData = null;
    int m_ChosenOption = -1;

    public void Initialize(DialogueData eventData, float speed, float positionX)
    {
        m_EventData = eventData;
        m_ChosenOption = -1;
        scrollSpeed = speed;
        depthOffset = 0;
        v_Animation.Initialize(true, m_EventData.v_ArtFilePath, true );
        v_Animation.FlipX(scrollSpeed > 0);
        this.SetLocalPosition( positionX, 0f );
        ApplyDepth();
        // Example: speed 1 and width 40 shift the art by -20.
        v_Animation.TranslateX(-speed*v_Animation.GetWidth()*0.5f);
    }

    public DialogueData GetEventData()
    {
        return m_EventData;
    }

    public int GetCurrentIndex()
    {
        return m_ChosenOption;
    }

	public ItemState GetChosenOutcome()
	{
		// m_ChosenOption is -1 until SetChosenOption is called.
		return m_EventData.Outcomes[m_ChosenOption];
	}

    protected override void Reposition()
    {
    }

    public void SetChosenOption( int id )
    {
        m_ChosenOption = id;
    }
}
