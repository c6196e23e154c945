/*
 * Shows and removes a single blocking loading popup. ShowWaitReceive creates it only if none
 * exists and gives it a 2000x2000 box collider. HideWaitReceive destroys it, so the next show
 * creates a fresh one.
 */
using UnityEngine;

public class WaitReceive
{
    GameObject go;
    //!< 네트워크 통신 대기중 쓰이는 팝업을 화면에 보여준다.

    public void ShowWaitReceive()
    {
        if (go != null)
            return;

        go = App.prefab.InstantiatePrefab("Dial/dlg_loading");
        go.transform.localPosition = new Vector3(0.0f, 0.0f, -150.0f);
        BoxCollider bc = go.FGetComp<BoxCollider>();
        bc.center = new Vector3(0.0f, 0.0f, 1.0f);
        bc.size = new Vector3(2000.0f, 2000.0f, 1.0f);
    }
    public void HideWaitReceive()
    {
        if (go != null)
        {
            GameObject.Destroy(go);
            go = null;
        }
    }
}
