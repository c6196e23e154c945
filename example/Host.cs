using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the game: builds the start scene's root objects with their components, as the
/// engine would from the start scene, runs the engine stand-in's frame loop and carries out the typed
/// commands (tap, drag, type, wait, show, quit). "show" stands in for the renderer.
/// </summary>
public static class Host
{
	public static void BuildStartScene()
	{
		var manager = new GameObject("Manager");
		manager.AddComponent<GoScreenManager>();
		manager.AddComponent<GoSoundManager>();
		manager.AddComponent<GoTextureLinker>();
		manager.AddComponent<GoAtlasManager>();
		manager.AddComponent<GuiEntryPoint>();
		new GameObject("ReceiverObject");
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
			Engine.Run(parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
			return "";
		case "show":
			return Show();
		case "tap":
			{
				var go = Find(parts.Length > 1 ? parts[1] : "");
				if (go == null) return "nothing at " + (parts.Length > 1 ? parts[1] : "") + "\n";
				go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				Engine.Step();
				return "";
			}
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
		return "commands: tap PATH, drag PATH DX, type PATH TEXT, wait SECONDS, show, quit\n";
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
	/// the values of its scroll bars and its disabled buttons.
	/// </summary>
	public static string Show()
	{
		var sb = new StringBuilder();
		foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
		{
			if (!root.name.StartsWith("pnl_") && !root.name.StartsWith("dlg_")) continue;
			string kind = root.name.StartsWith("pnl_") ? "screen" : "dialog";
			sb.AppendLine(kind + " " + root.name);
			var panels = root.GetComponentsInChildren<UIPanel>(true).GroupBy(p => p.gameObject).ToDictionary(g => g.Key, g => g.First());
			foreach (var label in root.GetComponentsInChildren<UILabel>())
				if (!string.IsNullOrEmpty(label.text) && OnScreen(label.transform.position) && Drawn(label, panels))
					sb.AppendLine("  " + PathOf(label.transform, root.transform) + ": " + label.text);
			// Where a slider stands and which buttons are greyed out are drawn too.
			foreach (var bar in root.GetComponentsInChildren<UIScrollBar>())
				if (OnScreen(bar.transform.position))
					sb.AppendLine("  " + PathOf(bar.transform, root.transform) + ": " + bar.scrollValue.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			foreach (var btn in root.GetComponentsInChildren<EUIImageButton>())
				if (!btn.isEnabled && OnScreen(btn.transform.position))
					sb.AppendLine("  " + PathOf(btn.transform, root.transform) + ": disabled");
		}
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
