/*
 * Loads or clones prefabs from Resources; every method builds the path as "Prefabs/" plus the
 * given name.
 */
using UnityEngine;

/// <summary>
/// 리소스 폴더에 존재하는 프리팹을 로드하거나 인스턴트화 합니다.
/// </summary>
public static class PrefabHelper
{
    public static T InstantiatePrefab<T>(string pref_name) where T : UnityEngine.Component
    {
        // Instantiating a component clones its whole GameObject and returns the copy's matching
        // component.
        return Object.Instantiate(PrefabHelper.LoadPrefab<T>(pref_name)) as T;
    }

    public static T LoadPrefab<T>(string pref_name) where T : UnityEngine.Component
    {
        return (Resources.Load("Prefabs/" + pref_name, typeof(GameObject)) as GameObject).GetComponent<T>();
    }


    public static GameObject InstantiatePrefab(string pref_name)
    {
        return Object.Instantiate(Resources.Load("Prefabs/" + pref_name, typeof(GameObject))) as GameObject;
    }

    public static GameObject InstantiatePrefab(string pref_name, Vector3 p)
    {
        // The clone is placed at p with identity rotation.
        return Object.Instantiate(Resources.Load("Prefabs/" + pref_name, typeof(GameObject)), p, Quaternion.identity) as GameObject;
    }

    public static GameObject LoadPrefab(string pref_name)
    {
        // Returns the loaded asset itself, not a copy. The result is null when no GameObject
        // exists at that path.
        return Resources.Load("Prefabs/" + pref_name, typeof(GameObject)) as GameObject;
    }
}
