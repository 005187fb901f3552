// Stand-in for the Unity engine: the host-facing Engine (frame loop, assets, settings) and the runtime behind Object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		sealed class Timer { public double at; public Object owner; public Action act; }
		static readonly List<Timer> timers = new List<Timer>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static string ResourcesFolder { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static TextWriter Out { get; set; } = Console.Out;
		public static List<string> Errors { get; } = new List<string>();

		public static void Reset()
		{
			foreach (var g in objects)
			{
				g.destroyed = true;
				foreach (var c in g.comps) c.destroyed = true;
			}
			foreach (var a in assets.Values) a.destroyed = true;
			objects.Clear(); coroutines.Clear(); doomed.Clear(); timers.Clear(); assets.Clear();
			Resources.ClearCache();
			Time.Reset(); Input.Reset(); GUILayout.Reset();
			Errors.Clear();
			PlayerPrefs.Load();
		}

		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.NextFrame();
			for (int pass = 0; pass < 8; pass++)
			{
				var fresh = Behaviours().FindAll(b => b.onEnabled && !b.started);
				if (fresh.Count == 0) break;
				foreach (var b in fresh)
					if (!b.started && b.onEnabled && b.gameObject.Live) { b.started = true; CallMessage(b, "Start"); }
			}
			// FixedUpdate runs exactly once per Step, whatever deltaTime is, unlike Unity, which
			// runs it zero or more times per frame to keep pace with the fixed timestep.
			Broadcast("FixedUpdate");
			Broadcast("Update");
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.Live) { c.Stop(); continue; }
				if (c.Ready) c.Resume();
			}
			var due = timers.FindAll(t => t.at <= Time.timeD);
			due.Sort((a, b) => a.at.CompareTo(b.at));
			foreach (var t in due)
			{
				timers.Remove(t);
				if (t.owner.destroyed) continue;
				try { t.act(); } catch (Exception e) { Debug.LogException(e); }
			}
			Broadcast("LateUpdate");
			GUILayout.BeginPass();
			// OnGUI runs once per Step here, unlike Unity, which calls it several times per frame,
			// once for each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			GUILayout.EndPass();
			for (int pass = 0; pass < 8 && doomed.Count > 0; pass++)
			{
				var list = doomed.ToArray(); doomed.Clear();
				foreach (var o in list) DestroyNow(o);
			}
		}

		public static void RegisterAsset(string path, Object asset)
		{
			assets[Resources.Norm(path)] = asset;
			var go = asset as GameObject;
			if (go != null)
			{
				go.assetRoot = true;
				var list = new List<GameObject>(); Subtree(go, list);
				foreach (var c in coroutines.ToArray()) if (list.Contains(c.owner.gameObject)) c.Stop();
			}
		}
		public static void RegisterAsset(string path, Object asset, bool active)
		{
			RegisterAsset(path, asset);
			var go = asset as GameObject;
			if (go != null) go.activeFlag = active;
		}

		public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
		public static void SetPlatform(RuntimePlatform platform, bool isEditor) { Application.platform = platform; Application.isEditor = isEditor; }
		public static void SetTouches(params Touch[] touches) { Input.nextTouches = touches ?? new Touch[0]; }
		public static void SetMouse(Vector3 position, bool held) { Input.nextMouse = position; Input.nextHeld = held; }
		public static void PressKeyUp(KeyCode key) { Input.nextKeys.Add(key); }
		public static void ApplicationPause(bool paused)
		{
			foreach (var g in objects.ToArray()) Send(g, "OnApplicationPause", true, paused, SendMessageOptions.DontRequireReceiver);
		}
		public static GameObject[] SceneObjects() { return objects.FindAll(g => !g.IsAsset).ToArray(); }

		// ---- runtime ----

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in objects.ToArray())
				if (g.Live) foreach (var c in g.comps) { var mb = c as MonoBehaviour; if (mb != null && !mb.destroyed) list.Add(mb); }
			return list;
		}

		static void Broadcast(string message)
		{
			foreach (var b in Behaviours())
				if (!b.destroyed && b.started && b.onEnabled && b.gameObject.Live) CallMessage(b, message);
		}

		internal static void Subtree(GameObject g, List<GameObject> list)
		{
			list.Add(g);
			foreach (var k in g.transform.kids.ToArray()) Subtree(k.go, list);
		}

		internal static void Sync(GameObject g)
		{
			var list = new List<GameObject>(); Subtree(g, list);
			foreach (var o in list)
				foreach (var c in o.comps.ToArray()) { var mb = c as MonoBehaviour; if (mb != null) SyncBehaviour(mb); }
		}

		internal static void SyncBehaviour(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			bool live = mb.gameObject.Live;
			if (live && !mb.awoken)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake");
				if (mb.destroyed) return;
				live = mb.gameObject.Live;
			}
			bool want = live && mb.enabledFlag;
			if (want && !mb.onEnabled) { mb.onEnabled = true; CallMessage(mb, "OnEnable"); }
			else if (!want && mb.onEnabled) { mb.onEnabled = false; CallMessage(mb, "OnDisable"); }
			if (!mb.gameObject.Live) StopCo(mb, null);
		}

		internal static Object[] FindAll(Type type)
		{
			var list = new List<Object>();
			foreach (var g in objects.ToArray())
			{
				if (!g.Live) continue;
				if (type.IsInstanceOfType(g)) list.Add(g);
				foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			var a = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return (Object[])a;
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, bool, Type), MethodInfo> methods = new Dictionary<(Type, string, bool, Type), MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo FindMethod(Type type, string name, bool hasArg, object value)
		{
			var key = (type, name, hasArg, hasArg ? (value == null ? typeof(void) : value.GetType()) : null);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (var k = type; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (var m in k.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0 && none == null) none = m;
					else if (ps.Length == 1 && hasArg && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
				}
				found = one ?? none;
			}
			methods[key] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour target, MethodInfo m, object[] args, out object result)
		{
			result = null;
			try { result = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); return true; }
			catch (Exception e) { Debug.LogException(e); return false; }
		}

		static void CallMessage(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, false, null);
			object r;
			if (m != null && Call(mb, m, null, out r) && r is IEnumerator) StartCo(mb, (IEnumerator)r, null);
		}

		internal static void Send(GameObject g, string name, bool hasArg, object value, SendMessageOptions options)
		{
			bool received = false;
			if (g.Live)
				foreach (var c in g.comps.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					var m = FindMethod(mb.GetType(), name, hasArg, value);
					if (m == null) continue;
					received = true;
					object r;
					if (Call(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null, out r) && r is IEnumerator) StartCo(mb, (IEnumerator)r, null);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines and timers ----

		internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!mb.gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, routine = routine, name = name };
			coroutines.Add(c);
			c.Resume();
			return c;
		}

		internal static void StopCo(MonoBehaviour mb, string name)
		{
			foreach (var c in coroutines.ToArray())
				if (c.owner == mb && (name == null || c.name == name)) c.Stop();
		}

		internal static void AddTimer(float delay, Object owner, Action act)
		{
			timers.Add(new Timer { at = Time.timeD + delay, owner = owner, act = act });
		}

		// ---- destroy ----

		internal static void DestroyLater(Object o)
		{
			if (o != null && !doomed.Contains(o)) doomed.Add(o);
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			var g = o as GameObject;
			var owner = g ?? (o is Component ? ((Component)o).gameObject : null);
			if (owner != null && owner.IsAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			if (g != null)
			{
				if (g.dying) return;
				var list = new List<GameObject>(); Subtree(g, list);
				foreach (var x in list) x.dying = true;
				foreach (var x in list) foreach (var c in x.comps.ToArray()) Disable(c as MonoBehaviour);
				foreach (var x in list) foreach (var c in x.comps.ToArray()) Kill(c);
				g.transform.SetParentRaw(null);
				foreach (var x in list) { x.destroyed = true; objects.Remove(x); }
				return;
			}
			var comp = o as Component;
			if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead."); return; }
			if (comp != null)
			{
				Disable(comp as MonoBehaviour);
				Kill(comp);
				comp.gameObject.comps.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb == null || !mb.onEnabled) return;
			mb.onEnabled = false;
			CallMessage(mb, "OnDisable");
		}

		static void Kill(Component c)
		{
			if (c.destroyed) return;
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCo(mb, null);
				timers.RemoveAll(t => ReferenceEquals(t.owner, mb));
				if (mb.awoken) { mb.awoken = false; CallMessage(mb, "OnDestroy"); }
			}
			c.destroyed = true;
		}

		// ---- instantiate ----

		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var comp = original as Component;
			var src = comp != null ? comp.gameObject : original as GameObject;
			if (src == null)
			{
				var copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var gos = new List<GameObject>(); Subtree(src, gos);
			var pairs = new List<KeyValuePair<Component, Component>>();
			foreach (var g in gos)
			{
				var n = new GameObject(ReferenceEquals(g, src) ? g.name + "(Clone)" : g.name) { tag = g.tag, layer = g.layer, activeFlag = g.activeFlag };
				map[g] = n; map[g.transform] = n.transform;
				n.transform.lp = g.transform.lp; n.transform.lr = g.transform.lr; n.transform.ls = g.transform.ls;
				if (!ReferenceEquals(g, src)) n.transform.SetParentRaw((Transform)map[g.transform.par]);
				foreach (var c in g.comps)
				{
					if (c is Transform || c.destroyed) continue;
					var nc = n.AddRaw(c.GetType());
					map[c] = nc; pairs.Add(new KeyValuePair<Component, Component>(c, nc));
				}
			}
			var root = (GameObject)map[src];
			root.transform.lp = src.transform.position;
			root.transform.lr = src.transform.rotation;
			foreach (var p in pairs)
			{
				foreach (var f in Fields(p.Key.GetType(), true)) f.SetValue(p.Value, Remap(f.GetValue(p.Key), map, 0));
				var b = p.Key as Behaviour;
				if (b != null) ((Behaviour)p.Value).enabledFlag = b.enabledFlag;
			}
			Sync(root);
			return map[original];
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		// Serialized fields: every field of the engine's own components; public or [SerializeField] ones of serializable type elsewhere.
		static List<FieldInfo> Fields(Type type, bool component)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (var k = type; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
			{
				bool engine = component && k.Assembly == typeof(Object).Assembly && k.Namespace == "UnityEngine";
				foreach (var f in k.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (engine || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))) list.Add(f);
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
			var arr = v as Array;
			if (arr != null)
			{
				var n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var l = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) l.Add(Remap(e, map, depth + 1));
				return l;
			}
			if (t.Namespace == "UnityEngine" || !Serializable(t)) return v;
			var copy = t.IsValueType ? v : t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			foreach (var f in Fields(t, false)) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}
}
