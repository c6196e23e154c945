using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the game: builds the start scene's root objects with their components, as the
/// engine would from the start scene, runs the engine stand-in's frame loop and carries out the typed
/// commands (tap, drag, type, wait, show, quit), and what the device sends (pause, resume, back, push).
/// "show" stands in for the renderer.
/// </summary>
public static class Host
{
	static bool in_background;

	/// <summary>The start scene's roots; with leaks, the debug overlay DetectLeaks on Manager too.</summary>
	public static void BuildStartScene(bool leaks)
	{
		var manager = new GameObject("Manager");
		manager.AddComponent<GoScreenManager>();
		manager.AddComponent<GoSoundManager>();
		manager.AddComponent<GoTextureLinker>();
		manager.AddComponent<GoAtlasManager>();
		manager.AddComponent<LogReport>();
		if (leaks)
			manager.AddComponent<DetectLeaks>();
		manager.AddComponent<GuiEntryPoint>();
		new GameObject("ReceiverObject");
	}

	/// <summary>
	/// What the engine sends every object of the scene when the application goes to the background
	/// (focus lost, then paused) or comes back (resumed, then focused); once at start-up too.
	/// </summary>
	public static void Pause(bool paused)
	{
		foreach (string message in paused ? new[] { "OnApplicationFocus", "OnApplicationPause" } : new[] { "OnApplicationPause", "OnApplicationFocus" })
			SendToAll(message, message == "OnApplicationPause" ? paused : !paused);
	}

	public static void SendToAll(string message, object value)
	{
		foreach (var go in Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList())
			go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Carries out one command and returns what it prints; null for quit.</summary>
	public static string Command(string line)
	{
		var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		switch (parts[0])
		{
		case "quit":
			return null;
		case "wait":
			// The engine runs no frames while the application is in the background.
			if (in_background) return "";
			Engine.Run(parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
			return "";
		case "show":
			return Show();
		case "tap":
			{
				string path = line.Trim().Substring(3).Trim();
				var go = Find(path);
				if (go != null)
					go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				else if (GUILayout.buttons.Contains(path))
					GUILayout.pressed = path; // a button of the debug GUI, by its text
				else
					return "nothing at " + path + "\n";
				Engine.Step();
				return "";
			}
		case "pause":
		case "resume":
			in_background = parts[0] == "pause";
			Pause(in_background);
			// One more frame, as the engine gives after a pause.
			Engine.Step();
			return "";
		case "back":
			// The device's back key reaches the engine as the Escape key.
			Input.PressKey(KeyCode.Escape);
			Engine.Step();
			return "";
		case "push":
			// The device's push service hands the message to the object the game registered with it.
			GameObject.Find("PostOffice").SendMessage("OnMessage", line.Trim().Substring(4).Trim());
			Engine.Step();
			return "";
		case "drag":
			{
				var go = Find(parts.Length > 1 ? parts[1] : "");
				if (go == null) return "nothing at " + (parts.Length > 1 ? parts[1] : "") + "\n";
				float dx = parts.Length > 2 ? float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture) : 0f;
				go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnDrag", new Vector2(dx, 0f), SendMessageOptions.DontRequireReceiver);
				go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				Engine.Step();
				return "";
			}
		case "type":
			{
				var go = Find(parts.Length > 1 ? parts[1] : "");
				var input = go == null ? null : go.GetComponent<UIInput>();
				if (input == null) return "no input at " + (parts.Length > 1 ? parts[1] : "") + "\n";
				input.text = parts.Length > 2 ? parts[2] : "";
				input.Submit();
				Engine.Step();
				return "";
			}
		}
		return "commands: tap PATH, drag PATH DX, type PATH TEXT, wait SECONDS, show, pause, resume, back, push TEXT, quit\n";
	}

	/// <summary>
	/// The active object at PATH; the first part names a root object, with or without "(Clone)".
	/// </summary>
	public static GameObject Find(string path)
	{
		var parts = path.Trim('/').Split(new[] { '/' }, 2);
		foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).Reverse())
		{
			if (root.name != parts[0] && root.name != parts[0] + "(Clone)") continue;
			if (parts.Length == 1) return root;
			var t = root.transform.FindChild(parts[1]);
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}

	/// <summary>
	/// The open screens and dialogs, top last, each with the text of its active labels on the screen,
	/// the values of its scroll bars and its disabled buttons, and the text areas of the debug GUI.
	/// </summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		// Other objects (the push banner) lie over the screens.
		foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy)
			.OrderBy(g => !g.name.StartsWith("pnl_") && !g.name.StartsWith("dlg_")).ToList())
		{
			var labels = root.GetComponentsInChildren<UILabel>().Where(l => !string.IsNullOrEmpty(l.text) && OnScreen(l.transform.position)).ToList();
			// They are printed while they show some text.
			string kind = root.name.StartsWith("pnl_") ? "screen" : root.name.StartsWith("dlg_") ? "dialog" : "object";
			if (kind == "object" && labels.Count == 0) continue;
			sb.AppendLine(kind + " " + root.name);
			var panels = root.GetComponentsInChildren<UIPanel>(true).GroupBy(p => p.gameObject).ToDictionary(g => g.Key, g => g.First());
			foreach (var label in labels.Where(l => Drawn(l, panels)))
				sb.AppendLine("  " + PathOf(label.transform, root.transform) + ": " + label.text);
			// Where a slider stands and which buttons are greyed out are drawn too.
			foreach (var bar in root.GetComponentsInChildren<UIScrollBar>())
				if (OnScreen(bar.transform.position))
					sb.AppendLine("  " + PathOf(bar.transform, root.transform) + ": " + bar.scrollValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			foreach (var btn in root.GetComponentsInChildren<EUIImageButton>())
				if (!btn.isEnabled && OnScreen(btn.transform.position))
					sb.AppendLine("  " + PathOf(btn.transform, root.transform) + ": disabled");
		}
		foreach (string text in GUILayout.text_areas)
		{
			sb.AppendLine("gui text area:");
			foreach (string line in text.Split('\n').Where(l => l.Length > 0))
				sb.AppendLine("  " + line);
		}
		if (GUILayout.buttons.Count > 0)
			sb.AppendLine("gui buttons: " + string.Join(", ", GUILayout.buttons));
		return sb.ToString();
	}

	/// <summary>What lies beside the screen (a page slid away, a screen put aside) is not drawn.</summary>
	static bool OnScreen(Vector3 p)
	{
		return System.Math.Abs(p.x) < Screen.width / 2 && System.Math.Abs(p.y) < Screen.height / 2;
	}

	/// <summary>A widget is drawn while it and the panel that holds it (the nearest UIPanel above) are enabled.</summary>
	static bool Drawn(UIWidget widget, Dictionary<GameObject, UIPanel> panels)
	{
		if (!widget.enabled) return false;
		UIPanel panel;
		for (var t = widget.transform; t != null; t = t.parent)
			if (panels.TryGetValue(t.gameObject, out panel)) return panel.enabled;
		return true;
	}

	static string PathOf(Transform t, Transform root)
	{
		string path = t.gameObject.name;
		for (var p = t.parent; p != null && p != root; p = p.parent) path = p.gameObject.name + "/" + path;
		return path;
	}
}
