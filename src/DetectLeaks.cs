//ObjectType+Size NameList
//For Memory Leak Detect
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using System.Linq;

public class DetectLeaks : MonoBehaviour {

    /// <summary>
    /// Collect fills both lists only while it builds the report text and clears them at the end, so
    /// between clicks the component holds no references to the found textures.
    /// </summary>
    private List<UnityEngine.Object> m_l_obj = new List<UnityEngine.Object>();
    private List<KeyValuePair<string, int>> m_l_contents = new List<KeyValuePair<string, int>>();

	GUIStyle style = new GUIStyle();
	string str_object_size = string.Empty;
    string str_contents = string.Empty;
    Vector2 scrollPosition = Vector2.zero;
    Vector2 scrollPosition2 = Vector2.zero;

    /// <summary>
    /// Hiding only stops the two scroll panes from drawing; the report strings are kept and
    /// reappear on the next toggle.
    /// </summary>
    bool b_show = true;

	// Use this for initialization
	void Start () {
		style.normal.textColor = Color.red;
	}
	
	/// <summary>
	/// Lays out three columns side by side: type counts, type and name per object, and a stack of
	/// buttons. Both text areas are editable, so typed edits are stored back into the strings that
	/// SaveFile writes.
	/// </summary>
	void OnGUI()
	{
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        if (b_show)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            str_object_size = GUILayout.TextArea(str_object_size);
            GUILayout.EndScrollView();
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        if (b_show)
        {
            scrollPosition2 = GUILayout.BeginScrollView(scrollPosition2);
            str_contents = GUILayout.TextArea(str_contents);
            GUILayout.EndScrollView();
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        if (GUILayout.Button("Show/Hide", GUILayout.Height(100f)))
        {
            b_show = !b_show;
        }
		if(GUILayout.Button ("Collect", GUILayout.Height(100f)))				//Get List()
        {
            m_l_obj.Clear();
            m_l_contents.Clear();

            str_contents = string.Empty;
			str_object_size = string.Empty;

            // Only Texture2D objects are searched, including inactive ones and loaded assets, so
            // typeCounter's keys are the runtime type names of those objects.
            UnityEngine.Object[] arr = Resources.FindObjectsOfTypeAll(typeof(Texture2D));
            Dictionary<string, int> typeCounter = new Dictionary<string, int>();

            //DataList by Object Type
            foreach (UnityEngine.Object tex2d in arr)
            {
                string type = tex2d.GetType().ToString();
                if (typeCounter.ContainsKey(type))
                {
                    typeCounter[type]++;
                }
                else
                {
                    typeCounter[type] = 1;
                }
                m_l_obj.Add(tex2d);
            }
            foreach (KeyValuePair<string, int> pair in typeCounter)
            {
                m_l_contents.Add(pair);
            }
            // The comparison puts nextPair before firstPair, which gives descending counts: {A:3,
            // B:5} prints "B:5" and then "A:3".
            m_l_contents.Sort((KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) =>
            {
                return nextPair.Value.CompareTo(firstPair.Value);
            });
            foreach (KeyValuePair<string, int> pair in m_l_contents)
			{
                str_object_size += pair.Key + ":" + pair.Value + "\n";
			}

            //ObjectName list by ObjectType
            m_l_obj.Sort((UnityEngine.Object origObj, UnityEngine.Object nextObj) =>
            {
                // Objects are ranked by how many objects share their type, so the most common type
                // comes first. List.Sort is not stable, so the order within one type is not fixed.
                string origType = origObj.GetType().ToString();
                string nextType = nextObj.GetType().ToString();
                int origPair = typeCounter[origType];
                return typeCounter[nextType].CompareTo(origPair);
            });
            foreach (UnityEngine.Object data in m_l_obj)
            {
                // Each line has the form "TypeName:objectName", one line per found object.
                str_contents += data.GetType().ToString() + ":" + data.name + "\n";
            }

            m_l_obj.Clear();
            m_l_contents.Clear();
		}

        if (GUILayout.Button("Destroy", GUILayout.Height(100f)))
        {
            // Searches every GameObject and destroys those whose name contains "prf_plane". The
            // `if (o)` test uses Unity's object truth check to skip objects that are already
            // destroyed.
            UnityEngine.Object[] obj = Resources.FindObjectsOfTypeAll(typeof(GameObject));
            foreach (UnityEngine.Object o in obj)
            {
                if (o)
                {
                    string type = o.GetType().ToString();
                    if (type.Contains("GameObject") && o.name.Contains("prf_plane"))
                    {
                        // Debug here is the empty logger from Debugger.cs, so this line and the
                        // log in MakeTextFile print nothing.
                        Debug.Log(string.Format("Destory:{0}:{1}", type, o.name));
                        Destroy(o);
                    }
                }
            }
        }
        if (GUILayout.Button("UnloadUnusedAsset", GUILayout.Height(100f)))
        {
            Resources.UnloadUnusedAssets();
        }
        if (GUILayout.Button("GC.Collect", GUILayout.Height(100f)))
        {
            for (int i = 0; i < 8; i++) System.GC.Collect();
        }
		if(GUILayout.Button ("SaveFile", GUILayout.Height(100f)))			//render file to Device:SDCard:Android:Data:PackageName:File:file Name.txt
		{
			// Writes typecount.txt and type_name.txt in persistentDataPath, holding the current
			// text of the two panes.
			MakeTextFile ("typecount", str_object_size);
			MakeTextFile ("type_name", str_contents);
		}
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();
    }
    
	// This action render file by text into phone file.
	private void MakeTextFile(string name, string data)
	{
        // File.CreateText creates the file, or overwrites it if it already exists.
        string filePath = Application.persistentDataPath + "/" + name + ".txt"; 
		StreamWriter writer = File.CreateText (filePath);
		
		try
		{
			writer.Write(data);
		}
		catch(IOException e)
		{
			Type t = e.GetType();
		}
		writer.Close();
		Debug.Log("OK: file created: " + filePath);
	}
}
