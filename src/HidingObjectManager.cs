/*
 * Hides GameObjects by moving them to a far-off local position and remembers each one's previous
 * local position so Show can restore it. The map is the only state. Hiding an object that is
 * already hidden is ignored, so its saved position is never overwritten with the hide position,
 * and showing an object that is not in the map does nothing. Clear forgets all saved positions
 * without moving any object back.
 */
using System.Collections.Generic;

using UnityEngine;



public class HidingObjectManager

{
    private Dictionary<GameObject, Vector3> m_hiding_object_map;



    /// <summary>
    /// Only localPosition is changed, so the object stays active and keeps its rotation and scale
    /// while off screen.
    /// </summary>
    private static Vector3 HIDE_POS = new Vector3(20000f, 20000f, 0f);



    public HidingObjectManager()

    {
        m_hiding_object_map = new Dictionary<GameObject, Vector3>();

    }



    public void Hide(GameObject go)

    {

        if (m_hiding_object_map.ContainsKey(go)) return;



        // The position is recorded before the move. Show restores this value and removes the
        // entry.
        m_hiding_object_map[go] = go.transform.localPosition;

        go.transform.localPosition = HIDE_POS;

    }



    public void Hide(params GameObject[] gos)

    {

        foreach (GameObject go in gos)

            Hide(go);

    }



    public void Hide(List<GameObject> go_list)

    {

        foreach (GameObject go in go_list)

            Hide(go);

    }



    public void Show(GameObject go)

    {

        if (m_hiding_object_map.ContainsKey(go) == false) return;



        go.transform.localPosition = m_hiding_object_map[go];

        m_hiding_object_map.Remove(go);

    }



    public void Show(params GameObject[] gos)

    {

        foreach (GameObject go in gos)

            Show(go);

    }



    public void Show(List<GameObject> go_list)

    {

        foreach (GameObject go in go_list)

            Show(go);

    }



    public void SetVisible(GameObject go, bool is_visible)

    {

        if (is_visible)

            Show(go);

        else

            Hide(go);

    }



    public void Clear()

    {

        m_hiding_object_map.Clear();

    }



    public bool IsHiding(GameObject go)

    {

        return m_hiding_object_map.ContainsKey(go);

    }

}
