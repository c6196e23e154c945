/*
 * Instance wrapper that forwards every prefab load and instantiate call unchanged to the static
 * PrefabHelper, so callers can reach prefab helpers through an object.
 */
using UnityEngine;


public class Prefab
{
    public Prefab()
    {}

    public T InstantiatePrefab<T>(string pref_name) where T : Component
    {
        return PrefabHelper.InstantiatePrefab<T>(pref_name);
    }

    public T LoadPrefab<T>(string pref_name) where T : Component
    {
        return PrefabHelper.LoadPrefab<T>(pref_name);
    }

    public GameObject InstantiatePrefab(string pref_name)
    {
        return PrefabHelper.InstantiatePrefab(pref_name);
    }

    public GameObject InstantiatePrefab(string pref_name, Vector3 p)
    {
        return PrefabHelper.InstantiatePrefab(pref_name, p);
    }

    public GameObject LoadPrefab(string pref_name)
    {
        return PrefabHelper.LoadPrefab(pref_name);
    }
}
