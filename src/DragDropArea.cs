/*
 * DragDropArea lets the player drag one of its objects with the mouse and drop
 * it on another: entering and leaving another object's area and dropping on it
 * are reported to the handlers. Dropped elsewhere, the object goes back.
 */

using UnityEngine;
using System.Collections.Generic;
using Extensions;

public class DragDropArea
{
    public delegate void EnterHandler(Vector2 areaPosition);
    public delegate void LeaveHandler();
    public delegate void DropHandler(GameObject target);

    private List<PositionedObject> mAreas;
    private float[] mBounds;            // top, bottom, right, left of the dragged object's position
    private EnterHandler mOnEnter;
    private LeaveHandler mOnLeave;
    private DropHandler mOnDrop;

    private PositionedObject mDragged;  // null while nothing is dragged
    private Vector3 mStartPosition;
    private Vector2 mStartMouse;
    private PositionedObject mHovered;

    public DragDropArea(List<PositionedObject> areas, float[] bounds, EnterHandler onEnter, LeaveHandler onLeave, DropHandler onDrop)
    {
        mAreas = areas;
        mBounds = bounds;
        mOnEnter = onEnter;
        mOnLeave = onLeave;
        mOnDrop = onDrop;
    }

    // starts dragging the object that was pressed
    public void EventSelectHero(PositionedObject selected, Vector2 mousePosition)
    {
        mDragged = selected;
        mStartPosition = selected.target.GetLocalPosition();
        mStartMouse = mousePosition;
        mHovered = null;
    }

    // called each frame: moves the dragged object with the mouse and drops it when the button is released
    public void Update(bool mouseReleased, Vector2 mousePosition)
    {
        if (mDragged == null)
        {
            return;
        }

        // MoveClamped places the object at the given position plus its offset
        Vector2 offset = mDragged.GetPosition() - (Vector2)mDragged.target.GetLocalPosition();
        mDragged.MoveClamped((Vector2)mStartPosition + (mousePosition - mStartMouse) - offset, mBounds);

        PositionedObject hovered = null;
        foreach (PositionedObject area in mAreas)
        {
            if (area.target != mDragged.target
                && mousePosition.x >= area.GetLeft() && mousePosition.x <= area.GetRight()
                && mousePosition.y >= area.GetBottom() && mousePosition.y <= area.GetTop())
            {
                hovered = area;
                break;
            }
        }

        if (hovered != mHovered)
        {
            if (mHovered != null)
            {
                mOnLeave();
            }

            if (hovered != null)
            {
                mOnEnter(hovered.GetPosition());
            }

            mHovered = hovered;
        }

        if (mouseReleased)
        {
            mDragged.target.SetLocalPosition(mStartPosition.x, mStartPosition.y, mStartPosition.z);
            mDragged = null;

            if (mHovered != null)
            {
                mHovered = null;
                mOnDrop(hovered.target);
            }
        }
    }
}
