/*
 * Shows a scrollable grid of items, laying them out in rows of m_ConfigColumnCount and showing two
 * rows at a time. Refresh is the single layout pass. Initialize, selection, the scroll calls and
 * the arrow events all change state and then call it. GetItemIndexAt and GetItemPosition convert
 * between grid cells and positions in the box's parent space, using the same spacing constants and
 * the current scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class ItemArrayBox : MonoBehaviour {
	// Constant ---------------------------------------------------------------
	private const float DISTANCE_BORDER = 0.0f;
	private const float DISTANCE_BUTTONS = 0.0f;
	private const float DISTANCE_Z = -10.0f;
	private const float DISTANCE_X = 35.0f;
	private const float DISTANCE_Y = 35.0f;
	// otherwise red arrows aren't visible
	private const float COLOR_ARROWS_DISABLED = 0.2f;
	
	// Links ------------------------------------------------------------------
	public GameObject	v_ArrowUp, v_ArrowDown;
	public tk2dSprite	v_SelectionMarker;
	// State ------------------------------------------------------------------
	private int								m_Scroll;
	private int								m_MaxScroll;
	private List<Item>						m_ItemList;
	private Item							m_ActiveItem;
	// Configuration ----------------------------------------------------------
	private int								m_ConfigRowCount;
	private int								m_ConfigColumnCount;
	
	// ------------------------------------------------------------------------
	public void Initialize(ref List<Item> d_ItemList, int d_RowCount = 2, int d_ColumnCount=4) {
		m_ConfigRowCount = d_RowCount;
		m_ConfigColumnCount = d_ColumnCount;
		m_ItemList = d_ItemList;
		v_SelectionMarker.Hide();
	}
	public void Refresh() {
		// Highest top row that still fills the second display row. With 10 items and 4 columns,
		// (9/4)-1 = 1, so rows 1 and 2 can be shown. With 5 items, (4/4)-1 = 0, so the box cannot
		// scroll.
		m_MaxScroll = ((m_ItemList.Count-1) / m_ConfigColumnCount) - 1;
		m_Scroll = GameUtils.ClampInt(m_Scroll, 0, m_MaxScroll);
		UpdateScrollArrowStatus();
		for(int i=0; i<m_ItemList.Count; i++) {
			m_ItemList[i].SetParent(this);

			int row = i / m_ConfigColumnCount;
			int column = i - row*m_ConfigColumnCount;
			int dispRow = row-m_Scroll;
			// Only display rows 0 and 1 are laid out, whatever m_ConfigRowCount holds.
			if(dispRow==0 || dispRow==1) {
				m_ItemList[i].Show();
				m_ItemList[i].SetLocalPosition( GetPositionForRowColumn(dispRow, column) );
				m_ItemList[i].Click_SetEnabled(false);
			} else {
				// Hide
				m_ItemList[i].Hide();
				// Items outside the window are also moved far below it, at y -6000.
				m_ItemList[i].SetLocalPosition(0, -6000);
			}
		}
		// Selection marker
		if(m_ActiveItem!=null && m_ItemList.Contains(m_ActiveItem)) {
			v_SelectionMarker.Show();
			v_SelectionMarker.SetLocalPosition( m_ActiveItem.GetLocalPosition() );
		} else {
			v_SelectionMarker.Hide();
		}
	}
	// Position functions -----------------------------------------------------
	private Vector3 GetPositionForRowColumn(int d_dispRow, int d_column) {
		return new Vector3(	DISTANCE_BORDER + d_column*DISTANCE_X,
							DISTANCE_BORDER - d_dispRow*DISTANCE_Y,
							DISTANCE_Z);
	}
	public void SelectItem(Item d_Item) {
		m_ActiveItem = d_Item;
		Refresh();
	}
	public void ResetScroll() {
		m_Scroll = 0;
		Refresh();
	}
	public void ScrollToEnd() {
		// The first Refresh recomputes m_MaxScroll from the current list, so the scroll is not set
		// from a stale maximum.
		Refresh();
		m_Scroll = m_MaxScroll;
		Refresh();
	}
	// -----------------------------------------------------------------------------
	private void UpdateScrollArrowStatus() {
		// Up
		if(m_Scroll>0) {
			v_ArrowUp.GetComponent<tk2dButton>().enabled = true;
			v_ArrowUp.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
		} else {
			v_ArrowUp.GetComponent<tk2dButton>().enabled = false;
			v_ArrowUp.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, COLOR_ARROWS_DISABLED);
		}
		// Down
		if(m_Scroll<m_MaxScroll) {
			v_ArrowDown.GetComponent<tk2dButton>().enabled = true;
			v_ArrowDown.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
		} else {
			v_ArrowDown.GetComponent<tk2dButton>().enabled = false;
			v_ArrowDown.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, COLOR_ARROWS_DISABLED);
		}
	}
	// Get index from position ------------------------------------------------
	public int GetItemIndexAt(Vector2 d_Position, bool d_includeCancel) {
		// The y difference is flipped because rows grow downward: GetPositionForRowColumn
		// subtracts d_dispRow*DISTANCE_Y.
		float x = d_Position.x - this.GetLocalPosition().x;
		float y = this.GetLocalPosition().y - d_Position.y;
		if(x<-DISTANCE_X || y < -DISTANCE_Y || x>DISTANCE_X*m_ConfigColumnCount || y>DISTANCE_Y*m_ConfigRowCount)
			return -1;
		// Snaps to the nearest cell centre. For an offset of (40, 30): col = round(1.14) = 1 and
		// row = round(0.86) = 1. With scroll 1 the row becomes 2, giving index 2*4+1 = 9.
		int col = GameUtils.ClampInt( GameUtils.RoundToInt(x/DISTANCE_X), 0, m_ConfigColumnCount-1);
		int row = GameUtils.ClampInt( GameUtils.RoundToInt(y/DISTANCE_Y), 0, m_ConfigRowCount-1);
		row += m_Scroll;
		// With d_includeCancel the result may be Count, one past the last item.
		int maxIndex = GameUtils.ClampToZero( (d_includeCancel ? (m_ItemList.Count) : (m_ItemList.Count-1)) ); // One past the end, to append
		return GameUtils.ClampInt(row*m_ConfigColumnCount + col, 0, maxIndex);
	}
	
	public Vector2 GetItemPosition(int d_Index) {
		int row = d_Index / m_ConfigColumnCount;
		int col = d_Index - row*m_ConfigColumnCount;
		// This is the inverse of the layout in Refresh. Indices outside the visible rows give
		// positions outside the two-row window.
		Vector2 pos = GetPositionForRowColumn(row-m_Scroll, col);
		pos += (Vector2)this.GetLocalPosition();
		return pos;
	}
	
	// ------------------------------------------------------------------------
	public void EventScrollArrowUp() {
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
		// No bound check is made here. Refresh clamps the value, and UpdateScrollArrowStatus turns
		// off the arrow at each limit.
		m_Scroll--;
		Refresh();
	}
	public void EventScrollArrowDown() {
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.SwitchToggle);
		m_Scroll++;
		Refresh();
	}
}
