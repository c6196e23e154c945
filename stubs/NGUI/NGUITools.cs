// Stand-in for the NGUI UI library (2.x): its static helpers; written for this project.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// The first component of type T on the object or on one of its parents, or null.
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;

		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
