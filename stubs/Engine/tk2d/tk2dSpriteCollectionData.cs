// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a sprite collection, i.e. a list of sprite definitions whose
// index is the sprite id. The art is blank, so asking for a name the collection does not hold yet adds a blank
// definition of that name: the same name always gives the same id, and each id gives back its name.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];

	public int GetSpriteIdByName(string name)
	{
		return GetOrAddSpriteId(ref spriteDefinitions, name);
	}

	internal static int GetOrAddSpriteId(ref tk2dSpriteDefinition[] definitions, string name)
	{
		for (int i = 0; i < definitions.Length; i++)
		{
			if (definitions[i] != null && definitions[i].name == name)
			{
				return i;
			}
		}
		System.Array.Resize(ref definitions, definitions.Length + 1);
		definitions[definitions.Length - 1] = new tk2dSpriteDefinition { name = name };
		return definitions.Length - 1;
	}
}
