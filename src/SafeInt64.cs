using UnityEngine;

/// <summary>
/// A long kept masked in memory, like SafeInt.
/// </summary>
public class SafeInt64
{
	static System.Random mask_rand = new System.Random();

	long mask = ((long)mask_rand.Next(1, int.MaxValue) << 32) | (uint)mask_rand.Next(1, int.MaxValue);
	long masked_value;

	public SafeInt64()
	{
		Set(0);
	}

	public long Get()
	{
		return masked_value ^ mask;
	}

	public void Set(long value)
	{
		masked_value = value ^ mask;
	}
}
