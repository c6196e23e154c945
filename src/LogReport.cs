/*
 * Forwards logged exceptions to a remote URL as form posts. Awake registers CaptureLog with
 * Unity's log callback. The first callback after App.db has loaded stores the game data version
 * and post URL, and from then on exceptions are sent only when App.lp.log_flag is 1. Each report
 * is posted from a coroutine that waits for the end of the frame and then polls the request every
 * frame until it finishes, errors, or the shared time_out reaches five seconds. time_out is a
 * single field reset for each report, so concurrent reports count against the same timer.
 */
using System;

using System.Collections;

using UnityEngine;



public class LogReport : MonoBehaviour

{
    private const float TIMEOUT_SEC = 5f;



    private float time_out;



    private string postURL;

    

    private string game_data_version;

    private string server_version;



    private bool url_set;



    public LogReport()

    {
        postURL = string.Empty;

        // These labels are sent as they are until CaptureLog replaces them. server_version is
        // refreshed on every report, game_data_version only once.
        game_data_version = "before load";

        server_version = "before load";

    }



    void Awake()

    {

        Application.RegisterLogCallback(CaptureLog);

    }



    string JSONSerialize(object body)

    {

        return MiniJSON.Json.Serialize(body);

    }
    
    private IEnumerator TimerWWW(WWW www)
    {
        DebugEmptyLogger.Log("timer www");
        // yield return 0 resumes on the next frame, so time_out accumulates frame time until the
        // request is done, reports an error, or reaches 5 seconds.
        while ((!www.isDone && string.IsNullOrEmpty(www.error)) && this.time_out < 5f)
        {
            this.time_out += Time.deltaTime;
            DebugEmptyLogger.Log(this.time_out);
            yield return 0;
        }
        yield break;
    }

    private IEnumerator SendDebugToServer(WWWForm form)
    {
        yield return new WaitForEndOfFrame();
        WWW www = new WWW(postURL, form);
        yield return StartCoroutine(TimerWWW(www));
        if (time_out > 2.9999f)
        {
            DebugEmptyLogger.Log("timeout");
        }
        yield break;
    }
	
	private void CaptureLog(string logString, string stackTrace, LogType type)
    {
        // The URL is read only once. After url_set is true, later changes to App.lp.log_url are
        // not picked up.
        if (App.db.IsLoaded && !url_set)
        {
            game_data_version = App.conf.GameDataVersion;
            postURL = App.lp.log_url;
            url_set = true; 
        }

        if (type == LogType.Exception && App.lp.log_flag == 1 && url_set)
        {
            server_version = App.sv.server_version;

            WWWForm form = new WWWForm();
            form.AddField("uid", App.my.Get_useruid());
            form.AddField("country", (int)App.conf.country_code);
            form.AddField("username", App.my.user_info.Get_nickname());
            // The log text and the stack trace are joined into one field, separated by CRLF.
            form.AddField("msg", "logString = " + logString + "\r\nstackTrace = " + stackTrace);
            form.AddField("utime", App.clock.GetSyncUtcUnixTime().ToString());
            form.AddField("app_ver", App.conf.version.version());
            form.AddField("gamedata_ver", game_data_version);
            form.AddField("device", SystemInfo.deviceModel);
            form.AddField("os_ver", SystemInfo.operatingSystem);
            form.AddField("server_ver", server_version);
            time_out = 0;
            StartCoroutine(SendDebugToServer(form));
        }
    }
}
