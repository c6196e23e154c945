using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects the tutorial creates (App.tr), kept so that the tutorial's end can destroy them.
/// </summary>
public class TutorialResources
{
	public List<GameObject> t_res = new List<GameObject>();
}
