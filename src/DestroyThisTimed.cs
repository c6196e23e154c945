using UnityEngine;

/// <summary>
/// Destroys its object destroyTime seconds after it starts (battle effects).
/// </summary>
public class DestroyThisTimed : MonoBehaviour
{
	public float destroyTime = 1f;

	void Start()
	{
		Destroy(gameObject, destroyTime);
	}
}
