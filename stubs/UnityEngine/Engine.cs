// Stand-in for the engine's player loop: the scene's objects, the messages it sends to scripts
// (found by name, private ones too), Invoke, coroutines, instantiation, visibility and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Call { public MonoBehaviour owner; public string method; public double due; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public double until; public long frame; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Call> invokes = new List<Call>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool loading;
		static long frame;
		internal static string pendingLoad;

		/// <summary>Scene builders by the names the scripts load.</summary>
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		/// <summary>The project's layer table (name to number), as the project settings hold it.</summary>
		public static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		/// <summary>Exceptions thrown by scripts, which are printed and counted like the engine's console.</summary>
		public static int errors;

		/// <summary>Active objects of the current scene (prefabs are inactive, so they never show).</summary>
		public static IEnumerable<GameObject> Active => objects.Where(o => o.activeInHierarchy).ToArray();

		/// <summary>Whether an active object stands inside an active camera's view.</summary>
		public static bool Visible(GameObject go) => go.activeInHierarchy && Cameras().Any(c => c.Sees(go.transform.position));

		static Camera[] Cameras() => objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null).ToArray();

		public static void Load(string name)
		{
			// The old scene's objects are only marked destroyed, with no OnDisable or OnDestroy
			// sent, whereas Unity sends both when it unloads a scene.
			foreach (var go in objects) go.destroyed = true;
			objects.Clear(); invokes.Clear(); routines.Clear(); starts.Clear();
			Time.sinceLoad = 0;
			Application.loadedLevelName = name;
			Console.WriteLine("[scene] " + name);
			loading = true;
			try { scenes[name](); } finally { loading = false; }
			foreach (var go in objects.ToArray()) if (go.activeInHierarchy) ActivateComponents(go);
		}

		/// <summary>One frame of 0.02 s.</summary>
		public static void Step()
		{
			frame++;
			Time.now += Time.deltaTime;
			Time.sinceLoad += Time.deltaTime;
			Input.NextFrame();
			RunStarts();
			// Each step runs at most one FixedUpdate and one Update per script, and FixedUpdate is
			// skipped while timeScale is 0; Unity instead runs as many fixed steps in a frame as
			// the elapsed time needs, which can be none or several.
			if (Time.timeScale > 0)
			{
				foreach (var mb in Scripts()) if (mb.isEnabled && mb.started) Send(mb, "FixedUpdate");
				Physics2D.Step();
			}
			RunStarts();
			foreach (var mb in Scripts()) if (mb.isEnabled && mb.started) Send(mb, "Update");
			foreach (var c in invokes.Where(c => c.due <= Time.now + 1e-6).OrderBy(c => c.due).ToArray())
			{
				if (!invokes.Remove(c) || c.owner.IsDestroyed) continue;
				Send(c.owner, c.method);
			}
			foreach (var r in routines.ToArray())
				if (r.frame < frame && r.until <= Time.now + 1e-6 && routines.Contains(r)) Resume(r);
			UpdateVisibility();
			if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; Load(n); }
		}

		/// <summary>OnApplicationQuit to every script when the program ends.</summary>
		public static void Quit()
		{
			foreach (var go in objects.ToArray())
				foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnApplicationQuit");
		}

		static List<MonoBehaviour> Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects) if (go.activeInHierarchy) foreach (var c in go.components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void RunStarts()
		{
			while (starts.Count > 0)
			{
				var ready = starts.Where(m => m.isEnabled).ToArray();
				if (ready.Length == 0) return;
				foreach (var mb in ready) { starts.Remove(mb); mb.started = true; Send(mb, "Start"); }
			}
		}

		static MethodInfo Find(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return methods[(type, name, argc)] = m;
		}

		/// <summary>Calls the named method if the script has one; an exception is printed, not thrown.</summary>
		internal static void Send(MonoBehaviour mb, string name, params object[] args)
		{
			var m = Find(mb.GetType(), name, args.Length);
			if (m == null) return;
			try { m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(mb, name, e.InnerException); }
		}

		static void Report(MonoBehaviour mb, string name, Exception e)
		{
			errors++;
			Console.WriteLine("[error] " + mb.GetType().Name + "." + name + ": " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}

		internal static void SendAll(GameObject go, string name, params object[] args)
		{
			foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Send(mb, name, args);
		}

		/// <summary>Sends the activation or deactivation messages after go's active state may have changed.</summary>
		internal static void Changed(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (loading || was == now) return;
			if (now) Activated(go); else Deactivated(go);
		}

		static void Activated(GameObject go)
		{
			ActivateComponents(go);
			foreach (var t in go.transform.children.ToArray()) if (t.go.activeInHierarchy) Activated(t.go);
		}

		/// <summary>Awake once, then OnEnable, for each script of an active object.</summary>
		internal static void ActivateComponents(GameObject go)
		{
			if (loading) return;
			foreach (var c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (!go.activeInHierarchy) return;
				if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
				if (mb.isEnabled || !go.activeInHierarchy) continue;
				mb.isEnabled = true;
				Send(mb, "OnEnable");
				if (!mb.started && !starts.Contains(mb)) starts.Add(mb);
			}
		}

		static void Deactivated(GameObject go, bool destroying = false)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.isEnabled)
				{
					mb.isEnabled = false;
					routines.RemoveAll(r => ReferenceEquals(r.owner, mb));
					Send(mb, "OnDisable");
				}
			if (go.visible && !destroying) SendAll(go, "OnBecameInvisible");
			go.visible = false;
			foreach (var t in go.transform.children.ToArray()) if (t.go.activeSelf) Deactivated(t.go, destroying);
		}

		/// <summary>
		/// Destruction takes effect at once, so the object compares equal to null in the same
		/// frame; Unity delays destruction until the end of the frame and also sends OnDestroy,
		/// which this stub never sends.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivated(go, true);
				go.transform.SetParentRaw(null);
				MarkDestroyed(go);
			}
			else
			{
				// A destroyed script is only detached here, with no OnDisable; Unity sends it
				// OnDisable and OnDestroy.
				var c = (Component)obj;
				c.destroyed = true;
				c.go.components.Remove(c);
			}
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (var t in go.transform.children) MarkDestroyed(t.go);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body, until = 0, frame = frame };
			routines.Add(r);
			Resume(r);
		}

		/// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time.</summary>
		static void Resume(Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e) { Report(r.owner, "coroutine", e); more = false; }
			if (!more) { routines.Remove(r); return; }
			r.frame = frame;
			r.until = r.body.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
		}

		static void UpdateVisibility()
		{
			var cams = Cameras();
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy || go.GetComponent<Renderer>() == null) continue;
				// Only the object's position point is tested against each camera rectangle; Unity
				// uses the renderer's bounds, so an object partly in view counts as visible there.
				bool seen = cams.Any(c => c.Sees(go.transform.position));
				if (seen == go.visible) continue;
				go.visible = seen;
				SendAll(go, seen ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}

		/// <summary>Copies a hierarchy as the serializer does: new components, then public and
		/// [SerializeField] fields, with references into the copy pointing at the copy.</summary>
		internal static T Clone<T>(T original) where T : Object
		{
			var src = original is GameObject g ? g : ((Component)(Object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool was = loading;
			loading = true;
			var root = CopyTree(src, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			loading = was;
			if (!loading && root.activeInHierarchy) Activated(root);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
		{
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, activeSelf = s.activeSelf };
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localScale = s.transform.localScale;
			d.transform.rotation = s.transform.rotation;
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				d.Attach(n);
				map[c] = n;
			}
			foreach (var t in s.transform.children) CopyTree(t.go, map).transform.SetParentRaw(d.transform);
			return d;
		}

		static void CopyFields(Component s, Component d, Dictionary<object, object> map)
		{
			for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						f.SetValue(d, Map(f.GetValue(s), map));
		}

		/// <summary>
		/// Values other than engine objects and arrays, such as a List, come back unchanged, so the
		/// copy and the original share them; Unity's Instantiate gives the copy its own serialized
		/// lists.
		/// </summary>
		static object Map(object v, Dictionary<object, object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : v;
			if (!(v is Array a)) return v;
			var b = (Array)a.Clone();
			for (int i = 0; i < a.Length; i++) b.SetValue(Map(a.GetValue(i), map), i);
			return b;
		}
	}
}
