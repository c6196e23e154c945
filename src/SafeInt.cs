using UnityEngine;

/// <summary>
/// An int kept masked in memory, so that a memory scanner does not find the card's stat as it is
/// shown. Read and write it only through Get and Set.
/// </summary>
public class SafeInt
{
	static System.Random mask_rand = new System.Random();

	int mask = mask_rand.Next(1, int.MaxValue);
	int masked_value;

	public SafeInt()
	{
		Set(0);
	}

	public int Get()
	{
		return masked_value ^ mask;
	}

	public void Set(int value)
	{
		masked_value = value ^ mask;
	}
}
