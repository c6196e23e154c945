// Stand-in for the Unity engine, written for this project: Resources and the asset types. Art,
// prefabs, clips and movies are not here: a path with no file under Resources/ loads as a blank
// placeholder, and a clip "plays" in no time, so the code's callbacks run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The folder that holds what the game loads by path (copied beside the build).</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, null); }
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + (type == null ? "" : type.Name);
			Object o;
			if (loaded.TryGetValue(key, out o) && o) return o;
			o = LoadNew(path, type);
			if (o != null) { o.name = Path.GetFileName(path); loaded[key] = o; }
			return o;
		}

		static Object LoadNew(string path, Type type)
		{
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			string file = Directory.Exists(dir)
				? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".prefab")) : null;
			if (file != null && (type == null || type == typeof(TextAsset) || type == typeof(Object)))
				return new TextAsset(File.ReadAllBytes(file));
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
				return LoadPrefab(Path.Combine(root, path + ".prefab"), Path.GetFileName(path));
			if (type == typeof(TextAsset)) return null;
			return (Object)Activator.CreateInstance(type, true);
		}

		/// <summary>
		/// A blank placeholder prefab. A prefab file, where there is one, lists the components the prefab
		/// carries and where its children lie, a line each: "Component" for the root,
		/// "child/path: Component", "child/path (x, y)" for a child's local position, "child/path -" for a
		/// child the prefab lacks (a lookup of it finds nothing, where a blank one would come), "child/path:
		/// -Component" for a component that it and the blank children coming below it lack, or
		/// "clip name (x, y)" for where the root's clip of that name leaves the root (its local position),
		/// "child/path clip name (x, y)" for a child's clip.
		/// </summary>
		static GameObject LoadPrefab(string file, string name)
		{
			var go = Engine.NewPlaceholder(name, true);
			if (!File.Exists(file)) return go;
			foreach (var line in File.ReadAllLines(file))
			{
				if (line.Trim().Length == 0) continue;
				int open = line.IndexOf('(');
				if (open > 0)
				{
					var xy = line.Substring(open + 1).TrimEnd(')', ' ').Split(',');
					var pos = new Vector3(
						float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture),
						float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture), 0f);
					string path = line.Substring(0, open).Trim();
					int clip = path.StartsWith("clip ") ? 0 : path.IndexOf(" clip ") + 1;
					if (clip > 0 || path.StartsWith("clip "))
					{
						var owner = clip == 0 ? go : go.transform.FindChild(path.Substring(0, clip).Trim()).gameObject;
						owner.animation.AddClip(new AnimationClip { name = path.Substring(clip + 5).Trim(), end_position = pos }, path.Substring(clip + 5).Trim());
					}
					else
						go.transform.FindChild(path).localPosition = pos;
					continue;
				}
				if (line.TrimEnd().EndsWith(" -"))
				{
					string path = line.TrimEnd().TrimEnd('-').Trim();
					int slash = path.LastIndexOf('/');
					var parent = slash < 0 ? go : go.transform.FindChild(path.Substring(0, slash)).gameObject;
					(parent.absent = parent.absent ?? new HashSet<string>()).Add(path.Substring(slash + 1));
					continue;
				}
				int colon = line.LastIndexOf(':');
				var target = colon < 0 ? go.transform : go.transform.FindChild(line.Substring(0, colon).Trim());
				string comp = line.Substring(colon + 1).Trim();
				if (comp.StartsWith("-"))
					(target.gameObject.absent_types = target.gameObject.absent_types ?? new HashSet<string>()).Add(comp.Substring(1));
				else
					target.gameObject.AddComponent(Engine.FindType(comp));
			}
			return go;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var found = Engine.SceneObjects().Concat(loaded.Values.OfType<GameObject>())
				.SelectMany(g => g.GetComponentsInChildren<Component>(true)).Where(c => type.IsInstanceOfType(c)).ToList();
			var arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AsyncOperation { public bool isDone { get { return true; } } public float progress { get { return 1f; } } }

	public class TextAsset : Object
	{
		byte[] data;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public bool LoadImage(byte[] data) { return data != null; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Shader shader;
		public Color color = Color.white;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
	}

	public class AssetBundle : Object
	{
		/// <summary>A bundle's content is art or sound, which is blank here.</summary>
		public Object mainAsset { get { return new AudioClip(); } }
		public Object Load(string name) { return Engine.NewPlaceholder(name, true); }
		public Object Load(string name, Type type) { return (Object)Activator.CreateInstance(type, true); }
		public void Unload(bool all) { }
	}

	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip c) { }
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public SendMessageOptions messageOptions;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		internal List<AnimationEvent> events = new List<AnimationEvent>();
		/// <summary>Where the clip leaves its object (local position), when its prefab file says.</summary>
		internal Vector3? end_position;
		public WrapMode wrapMode;
		public float length { get { return 0f; } }
		public void AddEvent(AnimationEvent e) { events.Add(e); }
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public float time;
		public float normalizedTime;
		public float length { get { return clip.length; } }
		public WrapMode wrapMode;
		public bool enabled;
	}

	/// <summary>
	/// Plays a clip in no time: on the next frame its object is where the clip leaves it, and its events
	/// are sent.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip default_clip, blank_default;
		/// <summary>
		/// The default clip. One asked for where there is none (a placeholder's, whose prefab has one) comes
		/// into being blank, and plays by itself once its object is on (playAutomatically), as a prefab's does.
		/// </summary>
		public AnimationClip clip { get { return default_clip ?? (default_clip = blank_default = new AnimationClip { name = "" }); } set { default_clip = value; } }
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		bool playing;

		public AnimationState this[string name] { get { return State(name, null); } }
		public bool isPlaying { get { return playing; } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		AnimationState State(string name, AnimationClip c)
		{
			var s = states.FirstOrDefault(x => x.name == name);
			if (s == null)
			{
				if (c == null) c = (default_clip != null && default_clip.name == name) ? default_clip : new AnimationClip { name = name };
				s = new AnimationState { name = name, clip = c };
				states.Add(s);
			}
			return s;
		}

		/// <summary>A null clip (a missing asset loaded without its type comes as a placeholder object, not a clip) is a blank one.</summary>
		public void AddClip(AnimationClip c, string name) { c = c ?? new AnimationClip { name = name }; State(name, null).clip = c; if (default_clip == null) default_clip = c; }
		public AnimationClip GetClip(string name) { var s = states.FirstOrDefault(x => x.name == name); return s == null ? null : s.clip; }
		public bool Play() { return Play(default_clip != null ? default_clip.name : states.Select(s => s.name).FirstOrDefault()); }
		public bool Play(string name)
		{
			if (name == null) return false;
			var c = State(name, null).clip;
			playing = true;
			Engine.next_frame.Add(() =>
			{
				playing = false;
				if (destroyed || gameObject == null || gameObject.destroyed) return;
				if (c.end_position.HasValue) transform.localPosition = c.end_position.Value;
				foreach (var e in c.events.ToList())
					gameObject.SendMessage(e.functionName, e.objectReferenceParameter ?? (object)e.stringParameter, e.messageOptions);
			});
			return true;
		}
		public bool Play(AnimationPlayMode mode) { return Play(); }
		public void Stop() { playing = false; }
		public void Stop(string name) { playing = false; }
		public void Rewind() { }
		public bool IsPlaying(string name) { return playing; }

		void OnEnable()
		{
			Engine.next_frame.Add(() =>
			{
				if (playAutomatically && default_clip != null && default_clip == blank_default && enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy)
					Play();
			});
		}
	}

	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

	public class ParticleSystem : Component
	{
		public bool IsAlive() { return false; }
		public void Play() { }
		public void Stop() { }
	}

	public class ParticleRenderer : Renderer { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public static Camera main { get { return Object.FindObjectOfType(typeof(Camera)) as Camera; } }
		public static Camera mainCamera { get { return main; } }
	}
}
