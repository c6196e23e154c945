// Stand-in for the Unity engine, written for this project: the base Object, GameObject, Transform
// and the component classes, with the lifecycle messages that Engine.cs drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string obj_name = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return obj_name; } set { obj_name = value; } }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static void Destroy(Object o) { Destroy(o, 0f); }
		public static void Destroy(Object o, float t) { if (!IsNull(o)) Engine.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) Engine.DestroyNow(o); }
		/// <summary>
		/// Does nothing in this stub. In Unity it keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			// Searches every scene object, inactive ones included. Unity's FindObjectsOfType(Type)
			// returns only active objects.
			return Engine.SceneObjects().SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
		}

		internal object ShallowCopy() { return MemberwiseClone(); }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Animation animation { get { return go.animation; } }
		public AudioSource audio { get { return go.audio; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool include_inactive) where T : Component { return go.GetComponentsInChildren<T>(include_inactive); }
		public void SendMessage(string method) { go.SendMessage(method); }
		public void SendMessage(string method, object value) { go.SendMessage(method, value); }
		public void SendMessage(string method, object value, SendMessageOptions options) { go.SendMessage(method, value, options); }
		public void SendMessage(string method, SendMessageOptions options) { go.SendMessage(method, options); }
		public void BroadcastMessage(string method) { go.BroadcastMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string method, object value, SendMessageOptions options) { go.BroadcastMessage(method, value, options); }
	}

	public class Behaviour : Component
	{
		bool is_enabled = true;

		public bool enabled
		{
			get { return is_enabled; }
			set
			{
				if (is_enabled == value) return;
				is_enabled = value;
				if (go != null && go.activeInHierarchy && awoken)
					Engine.CallMessage(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal bool awoken;
		internal bool started;
	}

	public class Collider : Behaviour { }

	public class Renderer : Component
	{
		public Material material = new Material();
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			var m = Engine.FindMethod(GetType(), method, value == null ? 0 : 1);
			if (m == null) return null;
			var routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }) as IEnumerator;
			return Engine.StartCoroutine(this, routine, method);
		}
		public void StopCoroutine(string method) { Engine.StopCoroutines(this, method); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string method, float time) { Engine.AddInvoke(this, method, time, -1f); }
		public void InvokeRepeating(string method, float time, float rate) { Engine.AddInvoke(this, method, time, rate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }
		public bool IsInvoking(string method) { return Engine.IsInvoking(this, method); }

		/// <summary>
		/// Writes to the console, where Unity's print logs through Debug.Log.
		/// </summary>
		public static void print(object message) { Console.WriteLine(message); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal string method;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float wake_time;
		internal bool done;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool placeholder;
		/// <summary>Children a prefab file says this placeholder lacks: a lookup of them finds nothing.</summary>
		internal HashSet<string> absent;
		/// <summary>Component types (names) a prefab file says this placeholder and the blank children below it lack.</summary>
		internal HashSet<string> absent_types;
		internal bool is_asset;
		bool active_self = true;
		Transform trans;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] types) : this(name, false)
		{
			foreach (var t in types) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			is_asset = asset;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			if (!asset) Engine.roots.Add(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return active_self; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !active_self) return false;
				var p = trans.parent;
				return p == null ? !IsAssetRoot() : p.gameObject.activeInHierarchy;
			}
		}
		bool IsAssetRoot() { return is_asset; }

		public void SetActive(bool value)
		{
			if (active_self == value) return;
			bool was = activeInHierarchy;
			if (was) Engine.Deactivate(this);
			active_self = value;
			if (!was && activeInHierarchy) Engine.Activate(this);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach (Transform c in trans.children.ToList()) c.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string type) { return AddComponent(Engine.FindType(type)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return trans;
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { var t = Engine.FindType(type); return t == null ? null : GetComponent(t); }
		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			// On a placeholder, a missing non-abstract type that absent_types does not name is
			// added and returned. Unity's GetComponent returns null for a missing component.
			if (placeholder && !type.IsAbstract && !destroyed && (absent_types == null || !absent_types.Contains(type.Name))) return AddComponent(type);
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool include_inactive) where T : Component
		{
			var list = new List<T>();
			Collect(list, include_inactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool include_inactive) where T : Component
		{
			if (!include_inactive && !activeInHierarchy && !is_asset) return;
			list.AddRange(components.OfType<T>().Where(c => !c.destroyed));
			foreach (var c in trans.children) c.gameObject.Collect(list, include_inactive);
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var c in components.ToList())
				if (!c.destroyed && Engine.CallMessage(c, method, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.Error.WriteLine("SendMessage " + method + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
			foreach (var c in trans.children.ToList()) c.gameObject.BroadcastMessage(method, value, options);
		}

		public static GameObject Find(string path)
		{
			if (path.Contains("/"))
			{
				var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var r in Engine.roots.ToList())
					if (r.name == parts[0] && r.activeInHierarchy)
					{
						var t = r.transform.FindChild(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.name == path && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parent_trans;

		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localEulerAngles = Vector3.zero;

		/// <summary>
		/// Changing the parent keeps localPosition as it was, so the world position moves. Unity's
		/// parent setter keeps the world position instead.
		/// </summary>
		public Transform parent
		{
			get { return parent_trans; }
			set
			{
				if (parent_trans == value) return;
				if (parent_trans != null) parent_trans.children.Remove(this);
				else Engine.roots.Remove(go);
				parent_trans = value;
				if (value != null) value.children.Add(this);
				else if (!go.is_asset) Engine.roots.Add(go);
			}
		}
		public Transform root { get { return parent_trans == null ? this : parent_trans.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 position
		{
			// The world position here is the sum of local positions up the chain, ignoring the
			// parents' rotation and scale, which Unity applies.
			get { return parent_trans == null ? localPosition : parent_trans.position + localPosition; }
			set { localPosition = parent_trans == null ? value : value - parent_trans.position; }
		}
		/// <summary>
		/// Returns the local rotation as the world one, ignoring parents. It is stored apart from
		/// eulerAngles, so setting one leaves the other unchanged. In Unity both describe the same
		/// rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 eulerAngles { get { return localEulerAngles; } set { localEulerAngles = value; } }
		/// <summary>
		/// Returns localScale alone, where Unity multiplies in the scales of all parents.
		/// </summary>
		public Vector3 lossyScale { get { return localScale; } }

		public Transform Find(string path) { return FindChild(path); }
		public Transform FindChild(string path)
		{
			Transform cur = this;
			foreach (var part in path.Split('/'))
			{
				if (part.Length == 0) continue;
				var next = cur.children.FirstOrDefault(c => c.go.name == part && !c.destroyed && !c.go.destroyed);
				if (next == null)
				{
					// Blank children come into being up to PLACEHOLDER_DEPTH levels below the root, so a
					// lookup that repeats itself down the tree ends.
					if (!cur.go.placeholder || cur.Depth() >= Engine.PLACEHOLDER_DEPTH || (cur.go.absent != null && cur.go.absent.Contains(part))) return null;
					next = Engine.NewPlaceholder(part, cur.go.is_asset).transform;
					next.go.absent_types = cur.go.absent_types;
					next.parent = cur;
					if (cur.go.activeInHierarchy) Engine.Activate(next.go);
				}
				cur = next;
			}
			return cur;
		}
		int Depth() { return parent_trans == null ? 0 : parent_trans.Depth() + 1; }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parent_trans) if (t == p) return true; return false; }
		/// <summary>
		/// Adds v to localPosition as given. Unity's Translate by default moves along the object's
		/// own rotated axes.
		/// </summary>
		public void Translate(Vector3 v) { localPosition += v; }
		/// <summary>
		/// Only adds to localEulerAngles and leaves localRotation unchanged. Unity's Rotate turns
		/// the rotation itself.
		/// </summary>
		public void Rotate(Vector3 v) { localEulerAngles += v; }
		public void DetachChildren() { foreach (var c in children.ToList()) c.parent = null; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}
}
