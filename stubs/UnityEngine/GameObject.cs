// Stand-in for the engine (UnityEngine.GameObject): a node of the object tree holding its components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_InScene;        // for roots: part of the loaded scene (not a prefab asset)
		internal bool m_DontDestroy;
		internal bool m_Placeholder;    // stands for a prefab whose contents are art
		internal bool m_ForField;       // made for a script's field, not yet found under its prefab name
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_InScene = inScene;
			if (inScene) EngineLoop.AddRoot(this);
		}

		// A blank prefab that stands for art the repo does not hold (not part of the scene).
		internal static GameObject CreatePlaceholder(string name)
		{
			var go = new GameObject(name, false);
			go.m_Placeholder = true;
			return go;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted here; Unity throws when the tag is not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		/// <summary>
		/// Any int is stored here; Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null ? m_InScene : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			EngineLoop.ChangeHierarchy(this, () => m_ActiveSelf = value);
		}

		// ---- components ----

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (FindComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (m_Placeholder) PrefabReferences.Fill(c);
			EngineLoop.OnComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// On a placeholder, a missing component is created and returned here; Unity's
			// GetComponent only finds components and returns null when none exists.
			if (c == null && m_Placeholder && CanAdd(type)) c = AddForCode(type);
			return c;
		}

		// The component a placeholder makes when the code asks for one, as its prefab holds it: switched
		// off where the host declared that prefabs save that kind switched off (EngineLoop.DeclareSavedOff).
		Component AddForCode(Type type)
		{
			Component c = AddComponent(type);
			if (c is Behaviour b && Placeholders.SavedOff(type)) b.enabled = false;
			return c;
		}

		static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface
				&& t != typeof(Transform) && !t.ContainsGenericParameters && !Placeholders.s_NotInPrefabs.Contains(t);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			Type t = EngineLoop.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Transform t in m_Transform.Walk())
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy && t.gameObject.m_InSceneTree) continue;
				Component c = t.gameObject.FindComponent(type);
				if (c != null) return c;
			}
			// The same adding on placeholders; Unity returns null when no child holds the type.
			if (m_Placeholder && CanAdd(type)) return AddForCode(type);
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			foreach (Transform t in m_Transform.Walk())
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy && t.gameObject.m_InSceneTree) continue;
				list.AddRange(t.gameObject.GetComponents<T>());
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too here; Unity's GetComponentInParent without
			// arguments returns components only from active objects.
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
				if (t.gameObject.FindComponent(typeof(T)) is T c) return c;
			return default(T);
		}

		// true when this object belongs to the loaded scene (not to a prefab asset)
		internal bool m_InSceneTree { get { return m_Transform.root.gameObject.m_InScene; } }

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = EngineLoop.SendToObject(this, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool found = false;
			foreach (Transform t in m_Transform.Walk())
				if (t.gameObject.activeInHierarchy || t == m_Transform)
					found |= EngineLoop.SendToObject(t.gameObject, methodName, parameter);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}


		// ---- scene queries ----

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name.StartsWith("/");
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in EngineLoop.Roots())
			{
				if (slash < 0 || rooted)
				{
					if (root.name == first && root.activeInHierarchy)
					{
						if (slash < 0) return root;
						Transform t = root.transform.FindExisting(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
			}
			foreach (GameObject root in EngineLoop.Roots())
				foreach (Transform t in root.transform.Walk())
				{
					if (!t.gameObject.activeInHierarchy) continue;
					if (slash < 0)
					{
						if (t.name == name) return t.gameObject;
					}
					else if (!rooted && t.name == first)
					{
						Transform r = t.FindExisting(path.Substring(slash + 1));
						if (r != null && r.gameObject.activeInHierarchy) return r.gameObject;
					}
				}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject root in EngineLoop.Roots())
				foreach (Transform t in root.transform.Walk())
					if (t.gameObject.activeInHierarchy && t.gameObject.m_Tag == tag) return t.gameObject;
			return null;
		}

		internal static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject root in EngineLoop.Roots())
				foreach (Transform t in root.transform.Walk())
					if (t.gameObject.activeInHierarchy && t.gameObject.m_Tag == tag) list.Add(t.gameObject);
			return list.ToArray();
		}
	}
}
