// Stand-in for 2D Toolkit's tk2dTextMesh, with the game's additions (SetText, SetColor, _shadowMode). Nothing is
// drawn: the text is what the screen shows. Commit builds the "mesh", i.e. measures the text with a fixed-width font
// (CharWidth per character, LineHeight per line) and gives that size to the object's renderer (its bounds).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	internal const float CharWidth = 4f;
	internal const float LineHeight = 8f;

	// Whether a shadow is drawn under the text (tk2dBaseSprite.iEfShadow.Under is ForceMode.With).
	public tk2dSpriteDefinition.ForceMode _shadowMode = tk2dSpriteDefinition.ForceMode.Without;

	private string m_Text = string.Empty;
	private Color m_Color = Color.white;

	public string text
	{
		get { return m_Text; }
		set
		{
			m_Text = value;
		}
	}

	public Color color
	{
		get { return m_Color; }
		set
		{
			m_Color = value;
		}
	}

	public void SetText(string newText)
	{
		text = newText;
		Commit();
	}

	public void SetColor(Color newColor)
	{
		color = newColor;
		Commit();
	}

	// Like the mesh renderer a text mesh requires, the renderer is added with the text mesh.
	private void Awake()
	{
		if (GetComponent<Renderer>() == null)
		{
			gameObject.AddComponent<Renderer>();
		}
		Commit();
	}

	public void Commit()
	{
		Vector2 meshDimensions = GetMeshDimensionsForString(m_Text);
		Renderer meshRenderer = GetComponent<Renderer>();
		if (meshRenderer != null)
		{
			meshRenderer.meshSize = new Vector3(meshDimensions.x, meshDimensions.y, 0f);
		}
	}

	/// <summary>Width of the longest line and height of all lines, in the fixed-width font.</summary>
	public Vector2 GetMeshDimensionsForString(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return Vector2.zero;
		}
		string[] lines = str.Split('\n');
		int longest = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			longest = Mathf.Max(longest, lines[i].Length);
		}
		return new Vector2(longest * CharWidth, lines.Length * LineHeight);
	}
}
