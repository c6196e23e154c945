// Stand-in for the Unity engine, written for this project: the player loop. The host calls
// Engine.Step() once a frame (or Engine.Run(seconds)); time is virtual and advances by a fixed
// step each frame. It runs Awake/OnEnable/Start/Update/LateUpdate/OnGUI by name, coroutines, Invoke
// and the end-of-frame Destroy, as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each frame advances time by this fixed step, whatever the wall clock does. In Unity,
		/// Time.deltaTime measures the real length of each frame.
		/// </summary>
		public const float FRAME_TIME = 1f / 30f;
		public const int PLACEHOLDER_DEPTH = 12;

		internal static List<GameObject> roots = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<InvokeItem> invokes = new List<InvokeItem>();
		static List<KeyValuePair<Object, float>> destroy_queue = new List<KeyValuePair<Object, float>>();
		internal static List<Action> next_frame = new List<Action>();
		static Dictionary<string, Type> type_cache = new Dictionary<string, Type>();

		class InvokeItem { public MonoBehaviour mb; public string method; public float time; public float rate; }

		/// <summary>Every object of the scene: the roots and all their children.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var r in roots.ToList())
				foreach (var g in Tree(r)) yield return g;
		}
		static IEnumerable<GameObject> Tree(GameObject g)
		{
			yield return g;
			foreach (var c in g.transform.children.ToList())
				foreach (var d in Tree(c.gameObject)) yield return d;
		}

		/// <summary>Drops the whole scene and everything scheduled (tests start anew with it).</summary>
		public static void Reset()
		{
			roots.Clear(); coroutines.Clear(); invokes.Clear(); destroy_queue.Clear(); next_frame.Clear();
			Time.time = 0f; Time.frameCount = 0;
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FRAME_TIME));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>One frame: Start, Update, coroutines, invokes, LateUpdate, OnGUI, end of frame, Destroy.</summary>
		public static void Step()
		{
			WWW.WaitPending();
			Time.frameCount++;
			Time.deltaTime = FRAME_TIME;
			Time.time += FRAME_TIME;

			var behaviours = SceneObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours)
				if (!b.started && Live(b) && b.enabled) { b.started = true; RunStart(b); }
			foreach (var b in behaviours)
				if (b.started && Live(b) && b.enabled) CallMessage(b, "Update");

			var actions = next_frame.ToList(); next_frame.Clear();
			foreach (var a in actions) Guard(a);
			ResumeCoroutines(false);

			foreach (var inv in invokes.ToList())
			{
				if (inv.mb.destroyed || inv.mb.gameObject == null || inv.mb.gameObject.destroyed) { invokes.Remove(inv); continue; }
				if (Time.time + 1e-4f < inv.time) continue;
				if (inv.rate < 0f) invokes.Remove(inv); else inv.time += Math.Max(inv.rate, FRAME_TIME);
				CallMessage(inv.mb, inv.method);
			}
			foreach (var b in behaviours)
				if (b.started && Live(b) && b.enabled) CallMessage(b, "LateUpdate");
			// A click on the debug GUI gets a pass of its own, before the pass that draws the frame.
			for (int pass = GUILayout.pressed != null ? 0 : 1; pass < 2; pass++)
			{
				GUILayout.NewPass();
				// Each pass calls OnGUI once for each live behaviour. Unity instead calls OnGUI
				// once per GUI event, which is at least a Layout and a Repaint call every frame.
				foreach (var b in behaviours)
					if (b.started && Live(b) && b.enabled) CallMessage(b, "OnGUI");
				GUILayout.pressed = null;
			}
			ResumeCoroutines(true);

			foreach (var d in destroy_queue.ToList())
				if (d.Value <= Time.time + 1e-4f) { destroy_queue.Remove(d); DestroyNow(d.Key); }
		}

		static bool Live(Behaviour b) { return !b.destroyed && b.gameObject != null && b.gameObject.activeInHierarchy; }

		static void RunStart(MonoBehaviour b)
		{
			var m = FindMethod(b.GetType(), "Start", 0);
			if (m == null) return;
			object r = Guard(() => m.Invoke(b, null));
			if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, "Start");
		}

		#region lifecycle
		internal static void Awaken(Component c)
		{
			var b = c as Behaviour;
			if (b == null) return;
			if (!b.awoken) { b.awoken = true; CallMessage(b, "Awake"); }
			if (b.enabled && !b.destroyed) CallMessage(b, "OnEnable");
		}

		internal static void Activate(GameObject g)
		{
			foreach (var t in Tree(g).ToList())
				if (t.activeInHierarchy)
					foreach (var c in t.components.ToList()) Awaken(c);
		}

		internal static void Deactivate(GameObject g)
		{
			foreach (var t in Tree(g).ToList())
			{
				if (!t.activeInHierarchy) continue;
				foreach (var c in t.components.OfType<Behaviour>().ToList())
					if (c.enabled && c.awoken) CallMessage(c, "OnDisable");
				coroutines.RemoveAll(co => co.owner.gameObject == t);
			}
		}

		internal static void QueueDestroy(Object o, float delay)
		{
			destroy_queue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var g = o as GameObject;
			if (g != null)
			{
				if (g.activeInHierarchy) Deactivate(g);
				foreach (var t in Tree(g).ToList())
				{
					foreach (var c in t.components.ToList())
					{
						if (c is Behaviour && ((Behaviour)c).awoken) CallMessage(c, "OnDestroy");
						c.destroyed = true;
					}
					t.destroyed = true;
				}
				var p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform); else roots.Remove(g);
				return;
			}
			var comp = o as Component;
			if (comp != null && comp.gameObject != null)
			{
				var b = comp as Behaviour;
				if (b != null && b.awoken)
				{
					if (b.enabled && comp.gameObject.activeInHierarchy) CallMessage(b, "OnDisable");
					CallMessage(b, "OnDestroy");
				}
				coroutines.RemoveAll(co => co.owner == comp);
				comp.gameObject.components.Remove(comp);
			}
			o.destroyed = true;
		}
		#endregion

		#region messages
		internal static MethodInfo FindMethod(Type type, string name, int max_args)
		{
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= Math.Max(max_args, 1)) return m;
			}
			return null;
		}

		/// <summary>Calls a method by name on one component, as SendMessage does; true when it has one.</summary>
		internal static bool CallMessage(Component c, string method, object value = null)
		{
			var m = FindMethod(c.GetType(), method, 1);
			if (m == null) return false;
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			object r = Guard(() => m.Invoke(c, args));
			if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r, method);
			return true;
		}

		/// <summary>Runs a piece of the game's code; an exception is logged and the frame goes on, as in the engine.</summary>
		internal static object Guard(Func<object> f)
		{
			try { return f(); }
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
				return null;
			}
		}
		static void Guard(Action a) { Guard(() => { a(); return null; }); }

		internal static Type FindType(string name)
		{
			Type t;
			if (!type_cache.TryGetValue(name, out t))
			{
				t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
				type_cache[name] = t;
			}
			return t;
		}
		#endregion

		#region coroutines and invoke
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var co = new Coroutine { owner = owner, method = method };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (var co in coroutines.Where(c => c.owner == owner && (method == null || c.method == method)).ToList())
			{ co.done = true; coroutines.Remove(co); }
		}

		static bool Ready(Coroutine co, bool end_of_frame)
		{
			var w = co.waiting;
			if (w is WaitForEndOfFrame) return end_of_frame;
			if (end_of_frame) return false;
			if (w is WaitForSeconds) return Time.time + 1e-4f >= co.wake_time;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}

		static void ResumeCoroutines(bool end_of_frame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed || co.owner.gameObject == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (Ready(co, end_of_frame)) Advance(co);
			}
		}

		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				bool more = false;
				try { more = top.MoveNext(); }
				catch (Exception e) { Guard(() => { throw e; }); co.stack.Clear(); break; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.waiting = y;
				if (y is WaitForSeconds) co.wake_time = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			invokes.Add(new InvokeItem { mb = mb, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.mb == mb && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return invokes.Any(i => i.mb == mb && i.method == method);
		}
		#endregion

		#region placeholders and Instantiate
		/// <summary>A blank object: a child path looked up on it, or a component asked of it, comes into being blank.</summary>
		public static GameObject NewPlaceholder(string name, bool asset)
		{
			return new GameObject(name, asset) { placeholder = true };
		}

		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			var g = original as GameObject;
			var comp = original as Component;
			if (g == null && comp != null) g = comp.gameObject;
			if (g == null) return original == null ? null : (Object)original.ShallowCopy();

			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(g, map);
			copy.name = g.name + "(Clone)";
			foreach (var pair in map)
			{
				if (!(pair.Value is Component) || pair.Value is Transform) continue;
				for (var t = pair.Value.GetType(); t != null && t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var v = f.GetValue(pair.Value) as Object;
						Object nv;
						if (!ReferenceEquals(v, null) && map.TryGetValue(v, out nv)) f.SetValue(pair.Value, nv);
					}
			}
			if (pos.HasValue) copy.transform.localPosition = pos.Value;
			if (rot.HasValue) copy.transform.localRotation = rot.Value;
			roots.Add(copy);
			if (copy.activeInHierarchy) Activate(copy);
			return comp != null ? map[comp] : copy;
		}

		static GameObject CloneTree(GameObject g, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name, true) { placeholder = g.placeholder, absent = g.absent, absent_types = g.absent_types, layer = g.layer, tag = g.tag };
			copy.is_asset = false;
			if (!g.activeSelf) copy.SetActive(false);
			map[g] = copy;
			var ts = copy.transform;
			map[g.transform] = ts;
			ts.localPosition = g.transform.localPosition;
			ts.localScale = g.transform.localScale;
			ts.localRotation = g.transform.localRotation;
			foreach (var c in g.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)c.ShallowCopy();
				cc.go = copy;
				var b = cc as Behaviour;
				if (b != null) { b.awoken = false; b.started = false; }
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in g.transform.children)
			{
				var cg = CloneTree(child.gameObject, map);
				cg.transform.parent = ts;
			}
			return copy;
		}
		#endregion
	}
}
