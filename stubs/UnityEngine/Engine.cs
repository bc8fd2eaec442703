// Stand-in for the Unity engine's player loop, with the calls a host (the example, the tests) makes:
// build a scene, make prefabs, run frames. Messages, coroutines, Instantiate and Destroy live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, atEndOfFrame;
		internal double resumeTime;
		internal int resumeFrame;
		internal Coroutine waitFor;
		internal string invokeName;
	}

	public static class Engine
	{
		/// <summary>Scene names in build order; Application.LoadLevel takes a name or an index into it.</summary>
		public static List<string> Scenes = new List<string>();
		/// <summary>What the editor's scene file would hold: run on loading that scene.</summary>
		public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		/// <summary>What Resources.Load finds, by path.</summary>
		public static Dictionary<string, Object> ResourceFiles = new Dictionary<string, Object>();
		/// <summary>Exceptions the game's scripts threw (logged and passed over, as the engine does).</summary>
		public static List<Exception> Exceptions = new List<Exception>();

		internal static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		static int pendingLevel = -1, building;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			pendingLevel = -1;
			building = 0;
			Exceptions.Clear();
			ResourceFiles.Clear();
			SceneBuilders.Clear();
			Scenes.Clear();
			Time.Reset();
			Input.Reset();
			Application.loadedLevel = 0;
			Application.loadedLevelName = "";
			Physics.Reset();
		}

		/// <summary>A new object outside the scene, as a prefab is: not updated, found or hit.</summary>
		public static GameObject Prefab(string name, Transform parent = null)
		{
			GameObject g = new GameObject(name, true);
			if (parent != null) g.transform.parent = parent;
			return g;
		}

		/// <summary>Runs build with Awake held back, then wakes every active scene object, as a scene load does.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building == 0)
				foreach (GameObject g in objects.ToArray())
					if (g.InScene && g.activeInHierarchy)
						foreach (Component c in g.components.ToArray()) Wake(c);
		}

		/// <summary>Loads a scene at once (the start of the program).</summary>
		public static void LoadScene(string name) { DoLoad(Scenes.IndexOf(name)); }

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			// Start comes before an object's first physics step and its first Update.
			RunStarts();
			Physics.Step(Time.deltaTime);
			RunStarts();
			foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
				if (b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
					Call(b, "Update", null);
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.atEndOfFrame && Time.frameCount >= c.resumeFrame && Time.timeAsDouble >= c.resumeTime - 1e-7
					&& (c.waitFor == null || c.waitFor.done))
					Step(c);
			foreach (Coroutine c in coroutines.ToArray())
				if (c.atEndOfFrame) { c.atEndOfFrame = false; Step(c); }
			foreach (KeyValuePair<Object, double> d in pendingDestroys.ToArray())
				if (d.Value <= Time.timeAsDouble + 1e-7) { pendingDestroys.Remove(d); if (d.Key) DestroyNow(d.Key); }
			if (pendingLevel >= 0) { int level = pendingLevel; pendingLevel = -1; DoLoad(level); }
			Input.EndFrame();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
				if (b.awoken && !b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Call(b, "Start", null);
				}
		}

		internal static void RequestLoad(int index) { pendingLevel = index; }

		static void DoLoad(int index)
		{
			if (index < 0 || index >= Scenes.Count) { Debug.LogError("Level " + index + " is not in the build"); return; }
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null && !g.isPrefab && !g.keepOnLoad && !g.destroyed) DestroyNow(g);
			List<GameObject> survivors = objects.FindAll(g => g.InScene);
			Application.loadedLevel = index;
			Application.loadedLevelName = Scenes[index];
			Time.timeSinceLevelLoadAsDouble = 0;
			Action build;
			if (SceneBuilders.TryGetValue(Scenes[index], out build)) Build(build);
			foreach (GameObject g in survivors)
				if (g.InScene && g.activeInHierarchy) g.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
		}

		public static List<T> ActiveComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (GameObject g in objects.ToArray())
				if (g.InScene && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list;
		}
		internal static List<Component> ActiveComponents(Type type) { return ActiveComponents<Component>().FindAll(type.IsInstanceOfType); }

		// ---- lifecycle ----
		internal static void Wake(Component c)
		{
			if (building > 0 || c.awoken || c.destroyed) return;
			c.awoken = true;
			if (c is MonoBehaviour) Call(c, "Awake", null);
			Enable(c);
		}
		static void Enable(Component c)
		{
			if (c is MonoBehaviour && ((Behaviour)c).enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
		}
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (!c.awoken) Wake(c);
				else if (building == 0) Enable(c);
		}
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && c.awoken && ((Behaviour)c).enabled) Call(c, "OnDisable", null);
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner.gameObject == g && co.invokeName == null) { co.done = true; coroutines.Remove(co); }
		}
		internal static void ActivateTree(GameObject root) { ForTree(root, g => { if (g.activeInHierarchy) Activate(g); }); }
		internal static void DeactivateTree(GameObject root) { ForTree(root, Deactivate); }
		static void ForTree(GameObject root, Action<GameObject> act)
		{
			List<GameObject> tree = new List<GameObject>();
			root.transform.CollectTree(tree);
			foreach (GameObject g in tree) act(g);
		}

		internal static void QueueDestroy(Object obj, float t) { pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t)); }

		/// <summary>
		/// Sends OnDestroy only; Unity first sends OnDisable to an enabled behaviour on an active
		/// object it destroys.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (!(obj is Component) && go == null) { obj.destroyed = true; return; }
			if (go == null)
			{
				Component c = (Component)obj;
				if (c is MonoBehaviour && c.awoken && c.gameObject.InScene && c.gameObject.activeInHierarchy) Call(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				StopCoroutines(c as MonoBehaviour, true);
				return;
			}
			List<GameObject> tree = new List<GameObject>();
			go.transform.CollectTree(tree);
			foreach (GameObject g in tree)
			{
				if (g.InScene && g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && c.awoken) Call(c, "OnDestroy", null);
			}
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components) { c.destroyed = true; StopCoroutines(c as MonoBehaviour, true); }
				g.destroyed = true;
				objects.Remove(g);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			List<GameObject> tree = new List<GameObject>();
			src.transform.CollectTree(tree);
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			foreach (GameObject g in tree)
			{
				GameObject n = new GameObject(g.name, false);
				n.tag = g.tag;
				n.layer = g.layer;
				n.active = g.active;
				map[g] = n;
				map[g.transform] = n.transform;
				pairs.Add(g.transform);
				for (int i = 1; i < g.components.Count; i++)
				{
					Component c = g.components[i];
					Component nc = (Component)Activator.CreateInstance(c.GetType());
					nc.gameObject = n;
					n.components.Add(nc);
					map[c] = nc;
					pairs.Add(c);
				}
			}
			foreach (GameObject g in tree)
				if (g != src)
				{
					Transform nt = ((GameObject)map[g]).transform;
					nt.parentRef = (Transform)map[g.transform.parent];
					nt.parentRef.children.Add(nt);
				}
			foreach (Component c in pairs) CopyFields(c, map[c], map);
			GameObject root = (GameObject)map[src];
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			if (building == 0) ActivateTree(root);
			return (Object)map[original];
		}

		static readonly object Skip = new object();

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool engineType = t.Assembly == typeof(Object).Assembly;
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = CopyValue(f.GetValue(from), map, engineType);
					if (v != Skip) f.SetValue(to, v);
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool engineType)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, engineType), i);
				return b;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) l.Add(CopyValue(o, map, engineType));
				return l;
			}
			if (engineType && v is IDictionary)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = e.Value;
				return d;
			}
			if (v.GetType().IsSerializable)
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				CopyFields(v, n, map);
				return n;
			}
			return Skip;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length > m.GetParameters().Length)) m = mi;
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message on a component; true when it has a method by that name.</summary>
		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			try
			{
				IEnumerator routine = m.Invoke(c, args) as IEnumerator;
				if (routine != null) StartCoroutine((MonoBehaviour)c, routine);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.done) return;
			if (c.owner.destroyed || (c.invokeName == null && !c.owner.gameObject.activeInHierarchy)) { Finish(c); return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more || c.done) { Finish(c); return; }
			object y = c.routine.Current;
			c.resumeFrame = Time.frameCount + 1;
			c.resumeTime = 0;
			c.waitFor = y as Coroutine;
			if (y is WaitForSeconds) c.resumeTime = Time.timeAsDouble + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) c.atEndOfFrame = true;
		}

		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		internal static void StopCoroutines(MonoBehaviour owner, bool invokesToo = false)
		{
			if (ReferenceEquals(owner, null)) return;
			foreach (Coroutine c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, owner) && (invokesToo || c.invokeName == null)) Finish(c);
		}

		internal static IEnumerator Invoker(MonoBehaviour b, string name, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Call(b, name, null);
				if (repeatRate < 0) yield break;
				yield return new WaitForSeconds(repeatRate);
			}
		}
		internal static void CancelInvokes(MonoBehaviour b, string name)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, b) && c.invokeName != null && (name == null || c.invokeName == name)) Finish(c);
		}
		internal static bool IsInvoking(MonoBehaviour b, string name)
		{
			return coroutines.Exists(c => ReferenceEquals(c.owner, b) && c.invokeName == name);
		}
	}
}
