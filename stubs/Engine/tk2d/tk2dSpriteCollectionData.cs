// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection. The art is blank, so the collection maps
// sprite names to ids, handing out the next id the first time a name is asked for; the same name always gives the
// same id, and each id gives back its name.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];

	internal readonly tk2dSpriteNames Names = new tk2dSpriteNames();

	public int GetSpriteIdByName(string name)
	{
		return Names.GetId(name);
	}
}

/// <summary>
/// The name table of a sprite collection. Sprites that were given no collection share one table.
/// </summary>
internal sealed class tk2dSpriteNames
{
	internal static readonly tk2dSpriteNames Shared = new tk2dSpriteNames();

	private readonly List<string> m_Names = new List<string>();
	private readonly Dictionary<string, int> m_Ids = new Dictionary<string, int>();

	internal int GetId(string name)
	{
		int id;
		if (!m_Ids.TryGetValue(name, out id))
		{
			id = m_Names.Count;
			m_Names.Add(name);
			m_Ids.Add(name, id);
		}
		return id;
	}

	internal string GetName(int id)
	{
		return (id >= 0 && id < m_Names.Count) ? m_Names[id] : null;
	}

	internal List<string> NamesWithPrefix(string prefix)
	{
		List<string> result = new List<string>();
		for (int i = 0; i < m_Names.Count; i++)
		{
			if (m_Names[i].StartsWith(prefix, System.StringComparison.Ordinal))
			{
				result.Add(m_Names[i]);
			}
		}
		return result;
	}
}
