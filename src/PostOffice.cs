using UnityEngine;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;

public delegate void OnRegCldServer();

/// <summary>
/// Singleton bridge to the Java push activity. Incoming messages are queued in l_msg for
/// PostOfficeTest to show.
/// </summary>
public class PostOffice : MonoBehaviour {

    private const int	MAX_CHECK_RESULT_CNT = 5;		//!< 결과값 확인용 체크 횟수
    private const float CHECK_RESULT_TIME    = 1.0f;	//!< 결과값 확인용 체크 주기
    private const float CHECK_MESSAGE_TIME   = 1.0f;	//!< 공지사항 수신 확인용 체크 주기
   
	#region New PUSH API
	public string			IphoneAddress = string.Empty;
    public string           AndroidAddress = string.Empty;
	
    public string			sendID = string.Empty;	 //!< sendID	- application project number
    public string			apiKey = string.Empty;	 //!< apikey	- application api key
    public string			regid = string.Empty;	 //!< Device Regist ID. 
    public List<string>		l_msg = new List<string>();	//message list
    #endregion

    #region private
    private static PostOffice p_instance;
    private AndroidJavaClass clazz = null;
    private string unregistered;
    private string error;
    #endregion

    #region public
    public OnRegCldServer	cb_reg;
    public bool				b_regresult = false;	////reg server success - fail
    #endregion

    /// <summary>
    /// Postoffice singleton instance function.
    /// </summary>
    /// <returns></returns>
    public static PostOffice Instance()
    {
        // check is nothing
        if (p_instance == null)
        {
            // Reuses a PostOffice already in the scene, and otherwise creates one on a new
            // "PostOffice" object.
            p_instance = GameObject.FindObjectOfType(typeof(PostOffice)) as PostOffice;
        }
        
        // check to make new Singletone Instance
        if (p_instance == null)
        {
            GameObject obj = new GameObject("PostOffice");
            p_instance = obj.AddComponent(typeof(PostOffice)) as PostOffice;
        }

        // Return 
        return p_instance;
    }

    public void StartLoop()
    {
        InvokeRepeating("CheckReceivedMsg", 0.0f, CHECK_MESSAGE_TIME);
    }

	/// <summary>
	/// Regist to server push service.
	/// </summary>
    public void RegCldServer()
    {
		// Missing keys are only logged, and registration still goes ahead.
		if( apiKey == string.Empty || sendID == string.Empty )
			Debug.LogError("regcldServer apikey or sendiId are not initialize");

		Debug.Log(string.Format("Android : RegcldServer Start!"));
		
		// for Android

        // 국가별 패키지명
        switch ( App.conf.country_code )
        {
            // The Java class depends on the country's package. Any other country code leaves clazz
            // as it was.
            case Conf.LOCALE_COUNTRY.Korean:
                this.clazz = new AndroidJavaClass("com.nortator.dmkr_google.DorlevioPushActivity");
                break;
            case Conf.LOCALE_COUNTRY.English:
                this.clazz = new AndroidJavaClass("com.nortator.glodmkr.google.DorlevioPushActivity");
                break;
            case Conf.LOCALE_COUNTRY.Japan:
                this.clazz = new AndroidJavaClass("jp.co.daldatra.android.devilmakertokyo.DorlevioPushActivity");
                break;
            case Conf.LOCALE_COUNTRY.Taiwan:
                this.clazz = new AndroidJavaClass("com.jaldarex.devilmaker_and_TW.DorlevioPushActivity");
                break;
            default:
                break;
        }
        
        clazz.SetStatic("sendID", sendID);
        clazz.SetStatic("apiKey", apiKey);

        // if not receive the id, set game object so can receive
        // message from the Java push activity
        clazz.SetStatic("gameObjectName", this.name);
        
        //Call Register
		Debug.Log(string.Format("Android : gcmRegistrar() Call"));
        // The Java side reads these statics, so they are set before gcmRegistrar runs.
        clazz.CallStatic("gcmRegistrar");
		Debug.Log(string.Format("Android : gcmRegistrar() Call end"));
	}

	/// <summary>
	/// Saves the reg.
	/// </summary>
	/// <param name="reg">Reg.</param>
    public void SaveRegID(string reg)
    {
        Debug.Log(string.Format("Android : RegSvcServer() Start!"));
        // The id is stored even when empty. An empty id opens a confirm dialog whose button calls
        // PostOfficeTest.TryRegisterRegid, so PostOfficeTest.Instance must already be set. A
        // non-empty id is passed on to the title screen.
        this.regid = reg;

        clazz.SetStatic("registrationID", reg);
        if( regid == string.Empty )
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK),
                                PostOfficeTest.Instance.gameObject, "TryRegisterRegid");
        }
        else
        {
            App.sm.PeekComp<ScTitle>().RegisteredRegID();
        }
    }
    
    /// <summary>
    /// Sends the WWW data to server at last.
    /// </summary>
    /// <returns>The WWW.</returns>
    /// <param name="wwwform">Wwwform.</param>
    private IEnumerator SendWWW(WWWForm wwwform)
    {
        Debug.Log(string.Format("Android : SendWWW() Start!"));

        //www message send to web server
        WWW w = new WWW(AndroidAddress, wwwform);
        //AN success, keep going
        yield return w ;

        //Couldn't reach server
        if (w.error != null)
        {
            Debug.Log(string.Format("Anroid : SendWWW()'s w == null!"));
            print (w.error) ;
        }
        //Upload success
        else
        {
            Debug.Log(string.Format("Anroid :SendWWW()'s w =! null"));
            print ("Finished Uploading Screenshot");
        }

        Debug.Log(string.Format("Android : SendWWW() End!"));
    }

    /// <summary>
    /// Bytes array to string.
    /// </summary>
    /// <returns>The array to string.</returns>
    /// <param name="ba">Ba.</param>
    private string ByteArrayToString(byte[] ba) {
        // Two hex characters per byte, for example {0x0A, 0xFF} gives "0AFF". An empty array gives
        // an empty string.
        StringBuilder hex = new StringBuilder(ba.Length * 2);
        for (int i = 0; i < ba.Length; i++) {
            hex.Append(ba[i].ToString("X2"));
        }
        return hex.ToString();
    }
    #region Push Messages Call back function

    /// <summary>
    /// This function callback by push cloud server
    /// this message can get only one time when regist push service
    /// call back function from the Java push activity
    /// </summary>
    /// <param name="reg">Reg.</param>
    public void OnRegistered(string reg)
    {
        // save registered id
        Instance().SaveRegID(reg);
    }


    /// <summary>
    /// call back function from the Java push activity
    /// This function callback by push cloud server
    /// </summary>
    /// <param name="msg">Message.</param>
    public void OnMessage(string msg)
    {
        
        Debug.Log(string.Format("unity-OnMessage In"));

        // Messages are only queued here. PostOfficeTest.Update shows them one at a time.
        Instance().CheckReceivedMsg(msg);
        
    }
    
    /// <summary>
    /// Raises the unregistered event.
    /// </summary>
    /// <param name="unreg">Unreg.</param>
    public void OnUnregistered(string unreg)
    {
        Debug.LogError("OnUnregisterd Called msg : " + unreg);
        this.unregistered = unreg;
        Debug.Log(this.unregistered);
    }
    
    /// <summary>
    /// Raises the error event.
    /// </summary>
    /// <param name="err">Error.</param>
    public void OnError(string err)
    {
        Debug.LogError("OnError Calld msg : "+err);
        this.error = err;
        Debug.Log(this.error);
    }

	/// <summary>
	/// Checks the received message.
	/// </summary>
	/// <param name="msg">Message.</param>
    public void CheckReceivedMsg(string msg)
    {
        
        this.l_msg.Add(msg);
    }

	/// <summary>
	/// Called when [application focus].
	/// </summary>
    void OnApplicationFocus()
    {
        // Both handlers do nothing until RegCldServer has set clazz.
        if (this.clazz != null)
            this.clazz.SetStatic<bool>("onPause", true);
    }
    
    /// <summary>
    /// Called when [application pause].
    /// </summary>
    void OnApplicationPause()
    {
        if (this.clazz != null)    
            this.clazz.SetStatic<bool>("onPause", false);
    }
    
    /// <summary>
    /// Called when [application quit].
    /// </summary>
    void OnApplicationQuit()
    {
        // Clears the singleton and stops any repeating invoke started by StartLoop.
        p_instance = null;
        CancelInvoke();
    }
    #endregion

}
