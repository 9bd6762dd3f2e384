// Stand-in for 2D Toolkit's tk2dSprite: the concrete sprite component, and its factory that adds one to an object.
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite
{
	public static tk2dSprite AddComponent(GameObject go, tk2dSpriteCollectionData spriteCollection, int spriteId)
	{
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.Collection = spriteCollection;
		sprite.spriteId = spriteId;
		return sprite;
	}
}
