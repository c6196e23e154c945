/*
 * Reference-counts requests for a loading overlay. On increments the count and creates the overlay
 * if it is absent, Add_Count only increments, and Off decrements and destroys the overlay once the
 * count falls to zero or below. Cleanup resets the count and destroys the overlay whatever
 * requests remain. Calling Add_Count first raises the count without creating any overlay.
 */
using UnityEngine;



public class Loading

{
    private GameObject m_loading_obj;

    private int m_cnt;



    public bool IsOn

    {
        get { return m_loading_obj != null; }
    }



    public Loading()

    {

    }



    public void On()

    {

        ++m_cnt;



        CreateLoadingObj();



        DebugEmptyLogger.Log("on : "+m_cnt);

    }



    public void Add_Count()

    {

        ++m_cnt;



        DebugEmptyLogger.Log("on : " + m_cnt);

    }



    public void Off()

    {

        --m_cnt;



        DebugEmptyLogger.Log("off : "+m_cnt);



        if (m_cnt <= 0)

        {

            Cleanup();

        }
    }



    public void Cleanup()

    {

        m_cnt = 0;



        DestroyLoadingObj();
    }



    private void CreateLoadingObj()

    {

        if (m_loading_obj != null) return;



        m_loading_obj =  App.prefab.InstantiatePrefab("Dial/dlg_loading");

        // Placed at z -180 with a 2000 by 2000 collider, so it sits in front at that depth and its
        // collider spans a wide area.
        m_loading_obj.transform.localPosition = new Vector3(0, 0, -180f);



        BoxCollider collider = m_loading_obj.FGetComp<BoxCollider>();

        collider.center = new Vector3(0, 0, 1);

        collider.size = new Vector3(2000f, 2000f, 1);
    }



    private void DestroyLoadingObj()

    {

        if (m_loading_obj != null)

        {

            UnityEngine.Object.Destroy(m_loading_obj);

            m_loading_obj = null;

        }

    }

}
