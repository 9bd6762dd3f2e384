/*
 * Wraps a GameObject with a half size and an offset so it can be read as a box in local space and
 * moved within limits. GetPosition adds the offset to the local position, the four edge getters
 * add or subtract the half size from it, and MoveClamped places the object within optional bounds.
 */
using UnityEngine;
using Extensions;

public class PositionedObject
{
	public GameObject target;
	Vector2 halfSize;
	Vector2 offset;

	public PositionedObject(GameObject obj, Vector2 size, Vector2 scaleoffset)
	{
		target = obj;
		// Half of each dimension is rounded once here, so every edge is the offset position plus
		// or minus this fixed value.
		halfSize = new Vector2(GameUtils.Round(size.x * 0.5f), GameUtils.Round(size.y * 0.5f));
		offset = scaleoffset;
	}
	
	public Vector2 GetPosition()
	{
		return new Vector2(target.GetLocalPosition().x + offset.x,
							target.GetLocalPosition().y + offset.y);
	}

	public void MoveClamped(Vector2 pos, float[] v_Bounds)
	{
		Vector2 newPos = pos + offset;

		// A null array skips clamping; otherwise entries 3 and 2 limit x and entries 1 and 0 limit
		// y, so it needs at least four entries.
		if(v_Bounds != null)
		{
			newPos.x = GameUtils.Clamp(newPos.x, v_Bounds[3], v_Bounds[2]);
			newPos.y = GameUtils.Clamp(newPos.y, v_Bounds[1], v_Bounds[0]);
        }

        target.SetLocalPosition(newPos);
	}

	public float GetTop()
	{
		return GetPosition().y + halfSize.y;
	}

	public float GetBottom()
	{
		return GetPosition().y - halfSize.y;
	}

	public float GetRight()
	{
		return GetPosition().x + halfSize.x;
	}

	public float GetLeft()
	{
		return GetPosition().x - halfSize.x;
	}
}
