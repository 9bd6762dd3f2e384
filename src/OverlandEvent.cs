using UnityEngine;
using Extensions;


public class OverlandEvent : OverlandDeco
{
    DialogueData m_Dungeon = null;
    int m_Id = -1;

    public void Initialize(DialogueData dungeon, float speed, float positionX)
    {
        m_Dungeon = dungeon;
        m_Id = -1;
        scrollSpeed = speed;
        depthOffset = 0;
        v_Animation.Initialize(true, m_Dungeon.v_ArtFilePath, true );
        v_Animation.FlipX(scrollSpeed > 0);
        this.SetLocalPosition( positionX, 0f );
        ApplyDepth();
        v_Animation.TranslateX(-speed*v_Animation.GetWidth()*0.5f);
    }

    public DialogueData GetEventData()
    {
        return m_Dungeon;
    }

    public int GetCurrentIndex()
    {
        return m_Id;
    }

	public ItemState GetCurrentEntry()
	{
		return m_Dungeon.m_MasterRoomList[m_Id];
	}

    protected override void Reposition()
    {
    }

    public void SetCurrentIndex( int id )
    {
        m_Id = id;
    }
}
