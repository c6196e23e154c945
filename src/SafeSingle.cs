using System;
using UnityEngine;

/// <summary>
/// A float kept masked in memory, like SafeInt: its bits are stored XOR a mask.
/// </summary>
public class SafeSingle
{
	static System.Random mask_rand = new System.Random();

	int mask = mask_rand.Next(1, int.MaxValue);
	int masked_bits;

	public SafeSingle()
	{
		Set(0f);
	}

	public float Get()
	{
		return BitConverter.Int32BitsToSingle(masked_bits ^ mask);
	}

	public void Set(float value)
	{
		masked_bits = BitConverter.SingleToInt32Bits(value) ^ mask;
	}
}
