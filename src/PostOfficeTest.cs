/*
 * Shows incoming push messages one at a time in a pop-up box and sets up the PostOffice push
 * registration. Awake records the singleton, fills in PostOffice's server address and keys, and
 * creates the box hidden and far off-screen. Update takes the oldest queued message from
 * PostOffice.l_msg only while no box is showing. TryRegisterRegid is invoked by name from
 * PostOffice's unstable-network confirm dialog to retry registration.
 */
using UnityEngine;
public class PostOfficeTest : MonoBehaviour {

    private bool            b_showpushmsg = false;          //!< Show Push Message On Window
    public GameObject       prf_pmb;                        //!< Prefab of Push Window

    private static PostOfficeTest s_inst = null;
    /// <summary>
    /// Returns null until Awake has run.
    /// </summary>
    public static PostOfficeTest Instance
    {
        get { return s_inst; }
    }
	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
        s_inst = this;

        //Set access key for push cloud server
		PostOffice.Instance().AndroidAddress = "http://push.example:14790/dev/push/register";
		PostOffice.Instance().sendID = "YOUR_PUSH_SENDER_ID";		//project number
		PostOffice.Instance().apiKey = "YOUR_PUSH_API_KEY";	//api key

        // A y of 99999 puts the prefab far away from the visible area.
        var pos = new Vector3(0.0f, 99999.0f, 0.0f);

        prf_pmb = App.prefab.InstantiatePrefab("Dial/PushBox", pos);
        prf_pmb.SetActiveR(false);
    }
    
    public void TryRegisterRegid()
    {
        prf_pmb.SetActiveR(true);
        PostOffice.Instance().RegCldServer();
        App.fn.PlaySoundSituation(Def.SOUND_SITUATION.ENTER_TITLE,true);
        App.sm.PeekComp<ScTitle>().EnableLogin();
    }
    
    void Update()
    {
        // b_showpushmsg stays true through the down animation, the hold, and the up animation;
        // only CplShowPushMessage clears it.
        if( PostOffice.Instance().l_msg.Count > 0 && !b_showpushmsg )
        {
            string strmsg = PostOffice.Instance().l_msg[0];
            ShowPushMessage(strmsg);
            PostOffice.Instance().l_msg.RemoveAt(0);
        }
    }
    
    void ShowPushMessage(string strmsg)
    {
        prf_pmb.transform.FindChild("lbl_push_text").GetComponent<UILabel>().text = strmsg;
        prf_pmb.animation.Play("push_down");
        Debug.Log("There is a message: " + strmsg);
        // Hide delay is the down clip length plus 4.5 s; a 0.5 s clip hides after 5.0 s.
        Invoke("HidePushMessage", prf_pmb.animation.GetClip("push_down").length + 4.5f);
        b_showpushmsg = true;
        
        App.fn.PlaySoundSituation(Def.SOUND_SITUATION.ENTER_TITLE,true);
    }
    void HidePushMessage()
    {
        prf_pmb.animation.Play("push_up");
        Debug.Log("Hiding...");
        Invoke("CplShowPushMessage", prf_pmb.animation.GetClip("push_up").length);
    }
    
    void CplShowPushMessage()
    {
        b_showpushmsg = false;
    }
}
