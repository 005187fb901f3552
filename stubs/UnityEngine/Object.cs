// Stand-in for the Unity engine: Object, GameObject, Component and Behaviour (null semantics, hierarchy, components, finds).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";
		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static Object Instantiate(Object original) { return Engine.Clone(original); }
		public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type); }
		public static Object[] FindSceneObjectsOfType(Type type) { return Engine.FindAll(type); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeFlag = true, assetRoot, dying;
		[ThreadStatic] internal static GameObject building;
		string tagName = "Untagged";

		public int layer;
		/// <summary>
		/// Any string is accepted as a tag here, where Unity throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)AddRaw(typeof(Transform));
			Engine.objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (var t in components) AddComponent(t);
		}

		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy
		{
			get { for (var t = transform; t != null; t = t.par) if (!t.go.activeFlag) return false; return true; }
		}
		internal bool IsAsset { get { var t = transform; while (t.par != null) t = t.par; return t.go.assetRoot; } }
		internal bool Live { get { return !destroyed && !dying && activeInHierarchy && !IsAsset; } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			activeFlag = value;
			Engine.Sync(this);
		}

		internal Component AddRaw(Type t)
		{
			var prev = building; building = this;
			try
			{
				var c = (Component)Activator.CreateInstance(t, true);
				c.go = this; comps.Add(c); return c;
			}
			finally { building = prev; }
		}
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			var c = AddRaw(type);
			var mb = c as MonoBehaviour;
			if (mb != null) Engine.SyncBehaviour(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return (T[])Collect(typeof(T), false, false); }
		public T GetComponentInChildren<T>() where T : Component { var a = GetComponentsInChildren<T>(); return a.Length > 0 ? a[0] : null; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return (T[])Collect(typeof(T), true, includeInactive); }

		Array Collect(Type type, bool deep, bool includeInactive)
		{
			var list = new List<Component>();
			var gos = new List<GameObject>();
			if (deep) Engine.Subtree(this, gos); else gos.Add(this);
			foreach (var g in gos)
			{
				if (deep && !includeInactive && !g.activeInHierarchy) continue;
				foreach (var c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			var a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return a;
		}

		public void SendMessage(string methodName) { Engine.Send(this, methodName, false, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, true, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, false, null, options); }

		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split('/');
			foreach (var g in Engine.objects.ToArray())
			{
				if (!g.Live) continue;
				var t = g.transform; int i = parts.Length - 1;
				while (i >= 0 && t != null && t.go.name == parts[i]) { t = t.par; i--; }
				if (i < 0 && (!name.StartsWith("/") || t == null)) return g;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var g in Engine.objects) if (g.tagName == tag && g.Live) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(g => g.tagName == tag && g.Live).ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public Component() { go = GameObject.building; }
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		/// <summary>
		/// Write only in this stub; Unity's Component.tag can also be read, giving the GameObject's
		/// tag.
		/// </summary>
		public string tag { set { go.tag = value; } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledFlag = true;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				var mb = this as MonoBehaviour;
				if (mb != null) Engine.SyncBehaviour(mb);
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// The menu name is dropped; in Unity it only places the script in the editor's Add Component
	/// menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	/// <summary>
	/// Takes a single type, while Unity's RequireComponent also has constructors for two and three.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
