// Stand-in for the NGUI UI library (2.x): the sprite atlas; written for this project.
using UnityEngine;

/// <summary>
/// A sheet of sprites drawn with one material. Its name is the object's name.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;

	// Would rebuild every sprite that uses this atlas; nothing is drawn here.
	public void MarkAsDirty() { }
}
