using System;
using UnityEngine;

/// <summary>
/// The game's random numbers (App.rand), with UnityEngine.Random's ranges: the int range leaves
/// out max. ResetSeed_Time starts a new sequence from the clock.
/// </summary>
public class SeedRandom
{
	System.Random rand;

	public SeedRandom()
	{
		ResetSeed_Time();
	}

	public void ResetSeed_Time()
	{
		rand = new System.Random((int)(DateTime.Now.Ticks & 0x7FFFFFFF));
	}

	/// <summary>
	/// min up to max - 1; min when max is not above min.
	/// </summary>
	public int Range(int min, int max)
	{
		if (max <= min)
			return min;

		return rand.Next(min, max);
	}

	/// <summary>
	/// min up to max; never past max.
	/// </summary>
	public float Range(float min, float max)
	{
		if (max <= min)
			return min;

		return min + (float)rand.NextDouble() * (max - min);
	}
}
