// Stand-in for the NGUI UI library (2.x): its widgets; written for this project.
// Nothing is drawn here: a widget keeps the values that the game's code sets and reads, and the host's
// "show" command prints the text of the active labels in place of a renderer.
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Base of the drawn UI elements (labels, sprites, textures).
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;

	public Transform cachedTransform
	{
		get { return transform; }
	}

	/// <summary>
	/// Size of the widget before its transform's scale is applied.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	// Asks for the widget to be rebuilt; there is no drawing to rebuild.
	public virtual void MarkAsChanged() { }

	// Would scale the widget to its pixel size; with no art there is no pixel size to take.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	// NGUI's colour codes "[rrggbb]" and "[-]" take no room.
	static readonly Regex color_code = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

	string m_text = "";

	/// <summary>
	/// The label's text; null is kept as an empty text.
	/// </summary>
	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}

	/// <summary>
	/// There is no font here: each character is one unit wide and each line one unit high, so x is
	/// the length of the longest line and y the number of lines.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = color_code.Replace(m_text, "").Split('\n');
			int width = 0;
			foreach (string line in lines)
			{
				if (line.Length > width) width = line.Length;
			}
			return new Vector2(width, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>
	/// The atlas's material, or null when the sprite has no atlas.
	/// </summary>
	public Material material
	{
		get { return atlas != null ? atlas.spriteMaterial : null; }
	}
}

/// <summary>
/// A sprite drawn in nine slices; here the same as a sprite.
/// </summary>
public class UISlicedSprite : UISprite
{
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
