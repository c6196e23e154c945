using UnityEngine;

/// <summary>
/// The math helpers the formulas call through App.math.
/// </summary>
public class Nmath
{
	public float Floor(float f)
	{
		return Mathf.Floor(f);
	}

	public int FloorToInt(float f)
	{
		return Mathf.FloorToInt(f);
	}
}
