// Stand-in for 2D Toolkit's tk2dBaseSprite, with the game's additions to it (FlipX as a method, IsFlippedX,
// GetFrameCount, SetRandomFrame, iEfShadow). Nothing is drawn: a sprite keeps its collection, the id of the sprite
// definition it shows (and so its name), its colour and its mesh scale, whose x sign is the horizontal flip.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	/// <summary>Shadow modes of text meshes; they are values of the text mesh's shadow mode.</summary>
	public static class iEfShadow
	{
		// The shadow drawn under the text.
		public const tk2dSpriteDefinition.ForceMode Under = tk2dSpriteDefinition.ForceMode.With;
	}

	// The sprites of blank art that were given no collection share these definitions.
	private static tk2dSpriteDefinition[] s_SharedDefinitions = new tk2dSpriteDefinition[0];

	private tk2dSpriteCollectionData m_Collection;
	private int m_SpriteId;
	private Color m_Color = Color.white;
	private Vector3 m_Scale = Vector3.one;

	/// <summary>The collection the sprite ids refer to; null means the shared definitions of blank art.</summary>
	internal tk2dSpriteCollectionData Collection
	{
		get { return m_Collection; }
		set { m_Collection = value; }
	}

	private ref tk2dSpriteDefinition[] Definitions
	{
		get
		{
			if (m_Collection != null)
			{
				return ref m_Collection.spriteDefinitions;
			}
			return ref s_SharedDefinitions;
		}
	}

	/// <summary>The definition of the sprite shown (null when the id is outside the collection).</summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteDefinition[] definitions = Definitions;
			return (m_SpriteId >= 0 && m_SpriteId < definitions.Length) ? definitions[m_SpriteId] : null;
		}
	}

	/// <summary>The mesh scale; a negative x mirrors the sprite.</summary>
	internal Vector3 Scale
	{
		get { return m_Scale; }
		set { m_Scale = value; }
	}

	// Like the mesh renderer a sprite requires, the renderer is added with the sprite.
	private void Awake()
	{
		if (GetComponent<Renderer>() == null)
		{
			gameObject.AddComponent<Renderer>();
		}
	}

	public Color color
	{
		get { return m_Color; }
		set { m_Color = value; }
	}

	public int spriteId
	{
		get { return m_SpriteId; }
		set { m_SpriteId = value; }
	}

	public void SetSprite(string name)
	{
		spriteId = GetSpriteIdByName(name);
	}

	public void SetSprite(int newSpriteId)
	{
		spriteId = newSpriteId;
	}

	public int GetSpriteIdByName(string name)
	{
		return tk2dSpriteCollectionData.GetOrAddSpriteId(ref Definitions, name);
	}

	public void FlipX(bool flip)
	{
		m_Scale.x = flip ? -Mathf.Abs(m_Scale.x) : Mathf.Abs(m_Scale.x);
	}

	public bool IsFlippedX()
	{
		return m_Scale.x < 0f;
	}

	/// <summary>How many sprites of the collection have names starting with the prefix (the frames of one animation).</summary>
	public int GetFrameCount(string prefix)
	{
		return FrameNames(prefix).Count;
	}

	/// <summary>Shows one of the sprites whose names start with the prefix, chosen at random; none known, no change.</summary>
	public void SetRandomFrame(string prefix)
	{
		List<string> frames = FrameNames(prefix);
		if (frames.Count > 0)
		{
			SetSprite(frames[Random.Range(0, frames.Count)]);
		}
	}

	private List<string> FrameNames(string prefix)
	{
		List<string> names = new List<string>();
		tk2dSpriteDefinition[] definitions = Definitions;
		for (int i = 0; i < definitions.Length; i++)
		{
			if (definitions[i] != null && definitions[i].name != null && definitions[i].name.StartsWith(prefix, System.StringComparison.Ordinal))
			{
				names.Add(definitions[i].name);
			}
		}
		return names;
	}
}
