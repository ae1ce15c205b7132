// Stand-in for the engine's player loop: the host drives it frame by frame (EngineLoop.Frame).
// It runs the script life cycle, coroutines, Invoke, delayed Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// One frame of game time; every frame advances the clocks by this step.
		public const float FrameStep = 1f / 30f;

		static readonly List<GameObject> s_Roots = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_DelayedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<Action> s_Posted = new List<Action>();
		static string s_PendingLevel;
		static AsyncOperation s_PendingOp;

		class InvokeEntry { public MonoBehaviour mb; public string name; public float time; public float rate; }

		// ---------------- host API ----------------

		// Runs one frame: Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnGUI,
		// end of frame coroutines, Destroy, scene load.
		public static void Frame()
		{
			Time.Advance(FrameStep);
			if (s_PendingLevel != null) LoadPendingLevel();

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Live(mb) && !mb.m_Started) RunStart(mb);

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Live(mb) && mb.m_Started) CallLife(mb, "FixedUpdate");

			Action[] posted;
			lock (s_Posted) { posted = s_Posted.ToArray(); s_Posted.Clear(); }
			foreach (Action call in posted) call();

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Live(mb) && mb.m_Started) CallLife(mb, "Update");

			RunAnimationEvents();
			RunInvokes();
			RunCoroutines(false);

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Live(mb) && mb.m_Started) CallLife(mb, "LateUpdate");

			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (Live(mb) && mb.m_Started) CallLife(mb, "OnGUI");

			RunCoroutines(true);

			for (int i = s_DelayedDestroy.Count - 1; i >= 0; i--)
				if (s_DelayedDestroy[i].Key <= Time.time)
				{
					s_DestroyQueue.Add(s_DelayedDestroy[i].Value);
					s_DelayedDestroy.RemoveAt(i);
				}
			while (s_DestroyQueue.Count > 0)
			{
				Object o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				if (!o.m_Destroyed) DestroyNow(o);
			}
			Input.EndFrame();
			if (s_PendingLevel != null) LoadPendingLevel();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		// A call from outside the scripts (a plug-in's Java side): it runs at the next frame, before Update.
		public static void Post(Action call) { lock (s_Posted) s_Posted.Add(call); }

		// Scene builder that Application.LoadLevel(name) calls after the old scene's roots are gone.
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }

		// A root object of the scene that stands for art (a scene object or prefab instance):
		// it answers Find of a child it lacks and GetComponent of a component it lacks by making them.
		public static GameObject NewPlaceholder(string name)
		{
			GameObject go = GameObject.CreatePlaceholder(name);
			go.m_InScene = true;
			AddRoot(go);
			return go;
		}

		// For the host: an asset of that name (last part of its path) loaded without a type
		// (Resources.Load(path), AssetBundle.Load(name)) is a blank one of this type, not a prefab.
		public static void DeclareAsset(string name, Type type) { Placeholders.s_Declared[name] = type; }

		// For the host: what a prefab sets in a script of this type beyond its references (values the
		// code reads and never sets), called when the script is added to a placeholder.
		public static void DeclarePrefabValues(Type type, Action<Component> set) { PrefabReferences.s_Values[type] = set; }
		// For the host: the assets a bundle (its file name without extension) holds, which
		// AssetBundle.LoadAll gives.
		public static void DeclareBundle(string bundle, params string[] names) { Placeholders.s_Bundles[bundle] = names; }

		// For the host: the project's scripts a prefab of that name carries (a copy of it has them,
		// awoken when it is made, as the engine awakes a prefab's copy).
		public static void DeclarePrefab(string name, params Type[] scripts) { Placeholders.s_Scripts[name] = scripts; }

		// For the host: scripts that no prefab carries (the code adds them itself and sets them up): a
		// placeholder's GetComponent does not make them.
		public static void DeclareNotInPrefabs(params Type[] scripts) { Placeholders.s_NotInPrefabs.UnionWith(scripts); }

		// For the host: a prefab saved inactive, whose scripts wake when the code shows a copy of it.
		public static void DeclareInactivePrefab(string name) { Placeholders.s_Inactive.Add(name); }

		// For the host: a kind of component (or one derived from it) that prefabs save switched off,
		// such as a tween that the code plays: one that a placeholder makes when the code asks for it
		// is switched off (one that the code adds itself is not).
		public static void DeclareSavedOff(Type type) { Placeholders.s_SavedOff.Add(type); }

		// For the host: an animation clip of that name: its length in seconds and the animation
		// events it holds (at eventTime, the functions it calls on the object that plays it).
		public static void DeclareClip(string clip, float length, float eventTime, params string[] functions)
		{
			Placeholders.s_Clips[clip] = new KeyValuePair<float, float>(length, eventTime);
			Placeholders.s_ClipEvents[clip] = functions;
		}

		class AnimationEventEntry { public GameObject go; public string function; public float time; }
		static readonly List<AnimationEventEntry> s_AnimationEvents = new List<AnimationEventEntry>();

		internal static void QueueAnimationEvent(GameObject go, string function, float time)
		{
			s_AnimationEvents.Add(new AnimationEventEntry { go = go, function = function, time = time });
		}

		static void RunAnimationEvents()
		{
			foreach (var e in s_AnimationEvents.ToArray())
			{
				if (e.time > Time.time) continue;
				s_AnimationEvents.Remove(e);
				if (e.go && e.go.activeInHierarchy) e.go.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
			}
		}

		// The loaded scene's root objects, in order.
		public static GameObject[] GetRoots() { return Roots(); }

		// ---------------- roots ----------------

		internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
		internal static GameObject[] Roots() { return s_Roots.Where(g => !g.m_Destroyed).ToArray(); }

		internal static IEnumerable<Component> AllSceneComponents(bool includeInactive)
		{
			foreach (GameObject root in Roots())
				foreach (Transform t in root.transform.Walk())
					if (includeInactive || t.gameObject.activeInHierarchy)
						foreach (Component c in t.gameObject.m_Components.ToArray())
							if (!c.m_Destroyed) yield return c;
		}

		// ---------------- life cycle ----------------

		static bool Live(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_EnableCalled; }

		static void RunStart(MonoBehaviour mb)
		{
			mb.m_Started = true;
			object r = CallMethod(mb, "Start", null, true, out bool found);
			if (r is IEnumerator e && Live(mb)) StartCoroutine(mb, e, "Start");
		}

		internal static void OnComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			if (c.gameObject.activeInHierarchy) Activate(c);
		}

		// change() alters active state or parent; components whose object turns active
		// in the hierarchy get Awake/OnEnable, those turning inactive get OnDisable.
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			List<Transform> nodes = go.transform.Walk().ToList();
			bool[] before = nodes.Select(t => t.gameObject.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < nodes.Count; i++)
			{
				GameObject g = nodes[i].gameObject;
				if (g.m_Destroyed) continue;
				bool now = g.activeInHierarchy;
				if (now && !before[i]) foreach (Component c in g.m_Components.ToArray()) Activate(c);
				else if (!now && before[i]) foreach (Component c in g.m_Components.ToArray()) Deactivate(c);
			}
		}

		internal static void Activate(Component c)
		{
			if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.m_Awoken)
			{
				c.m_Awoken = true;
				if (c is MonoBehaviour mb0) CallLife(mb0, "Awake");
				if (c.m_Destroyed || !c.gameObject.activeInHierarchy) return;
			}
			if (c is Behaviour b && b.enabled && !b.m_EnableCalled)
			{
				b.m_EnableCalled = true;
				if (b is MonoBehaviour mb) CallLife(mb, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			if (c is Behaviour b && b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				if (b is MonoBehaviour mb) CallLife(mb, "OnDisable");
			}
			if (c is MonoBehaviour m) StopCoroutines(m, x => true);
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (b.m_Destroyed || b.gameObject == null) return;
			if (b.enabled)
			{
				if (b.m_Awoken && !b.m_EnableCalled && b.gameObject.activeInHierarchy)
				{
					b.m_EnableCalled = true;
					if (b is MonoBehaviour mb) CallLife(mb, "OnEnable");
				}
			}
			else if (b.m_EnableCalled)
			{
				b.m_EnableCalled = false;
				if (b is MonoBehaviour mb) CallLife(mb, "OnDisable");
			}
		}

		// ---------------- destroy ----------------

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (t > 0f) { s_DelayedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); return; }
			if (obj.m_DestroyPending) return;
			obj.m_DestroyPending = true;
			s_DestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				List<Transform> nodes = go.transform.Walk().ToList();
				foreach (Transform t in nodes)
					foreach (Component c in t.gameObject.m_Components.ToArray()) Deactivate(c);
				foreach (Transform t in nodes)
					foreach (Component c in t.gameObject.m_Components.ToArray()) KillComponent(c);
				foreach (Transform t in nodes) t.gameObject.m_Destroyed = true;
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				RemoveRoot(go);
			}
			else if (obj is Transform tr)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
			}
			else if (obj is Component comp)
			{
				Deactivate(comp);
				KillComponent(comp);
				comp.gameObject?.m_Components.Remove(comp);
			}
			else obj.m_Destroyed = true;
		}

		static void KillComponent(Component c)
		{
			if (c.m_Destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.m_Awoken) CallLife(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
				s_Invokes.RemoveAll(e => e.mb == mb);
				s_Behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		// ---------------- scenes ----------------

		internal static void RequestLoad(string name, AsyncOperation op)
		{
			s_PendingLevel = name;
			s_PendingOp = op;
		}

		static void LoadPendingLevel()
		{
			string name = s_PendingLevel;
			AsyncOperation op = s_PendingOp;
			s_PendingLevel = null;
			s_PendingOp = null;
			foreach (GameObject root in Roots())
				if (!root.m_DontDestroy) DestroyNow(root);
			foreach (Object o in s_DestroyQueue.ToArray()) if (o.m_Destroyed) s_DestroyQueue.Remove(o);
			Application.SetLoadedLevel(name);
			if (s_Scenes.TryGetValue(name, out Action build)) build();
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			if (op != null) op.Complete();
		}

		// ---------------- coroutines ----------------

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_Owner = mb, m_Routine = routine, m_MethodName = methodName };
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			if (c.m_Done) return;
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.m_Done) return;
			if (!more) { Finish(c); return; }
			object y = c.m_Routine.Current;
			if (y is IEnumerator nested) y = StartCoroutine(c.m_Owner, nested, null);
			c.m_Wait = y;
			c.m_YieldFrame = Time.frameCount;
			if (y is WaitForSeconds w) c.m_ResumeAt = Time.time + w.m_Seconds;
			if (y is Coroutine inner && !inner.m_Done) inner.m_Waiter = c;
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			s_Coroutines.Remove(c);
			Coroutine w = c.m_Waiter;
			if (w != null && !w.m_Done && w.m_Wait == c) Step(w);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				object w = c.m_Wait;
				if (endOfFrame != (w is WaitForEndOfFrame)) continue;
				if (!endOfFrame)
				{
					if (c.m_YieldFrame >= Time.frameCount) continue;
					if (w is Coroutine inner) { if (!inner.m_Done) continue; }
					else if (w is WaitForSeconds) { if (Time.time < c.m_ResumeAt) continue; }
					else if (w is WWW www) { if (!www.isDone) continue; }
					else if (w is AsyncOperation op) { if (!op.isDone) continue; }
				}
				Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_Owner == mb && !c.m_Done && match(c))
				{
					c.m_Done = true;
					s_Coroutines.Remove(c);
				}
		}

		// ---------------- Invoke ----------------

		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
		{
			s_Invokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + delay, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			s_Invokes.RemoveAll(e => e.mb == mb && (name == null || e.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return s_Invokes.Exists(e => e.mb == mb && (name == null || e.name == name));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e)) continue;
				if (e.mb.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.rate > 0f) e.time += e.rate;
				else s_Invokes.Remove(e);
				CallMethod(e.mb, e.name, null, false, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.name + " couldn't be called.");
			}
		}

		// ---------------- messages by name ----------------

		static readonly Dictionary<(Type, string), MethodInfo> s_LifeCache = new Dictionary<(Type, string), MethodInfo>();

		static void CallLife(MonoBehaviour mb, string name)
		{
			var key = (mb.GetType(), name);
			if (!s_LifeCache.TryGetValue(key, out MethodInfo m))
			{
				m = FindMethods(mb.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
				s_LifeCache[key] = m;
			}
			if (m == null) return;
			try { m.Invoke(mb, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}

		static IEnumerable<MethodInfo> FindMethods(Type t, string name)
		{
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) yield return m;
		}

		// Calls the method of that name (no parameter, or one that takes arg) and returns what it returned.
		internal static object CallMethod(MonoBehaviour mb, string name, object arg, bool wantResult, out bool found)
		{
			MethodInfo best = null;
			foreach (MethodInfo m in FindMethods(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (arg != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { best = m; break; }
				if (ps.Length == 0 && (best == null || best.GetParameters().Length == 1)) best = m;
				else if (best == null) best = m;
			}
			found = best != null;
			if (best == null) return null;
			object[] args = null;
			ParameterInfo[] bp = best.GetParameters();
			if (bp.Length == 1)
			{
				Type pt = bp[0].ParameterType;
				args = new[] { pt.IsInstanceOfType(arg) ? arg : (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return best.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					CallMethod(mb, name, arg, false, out bool found);
					any |= found;
				}
			return any;
		}

		static Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();

		internal static Type FindType(string name)
		{
			if (s_TypeCache.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (Type x in types)
					if ((x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
				if (t != null) break;
			}
			s_TypeCache[name] = t;
			return t;
		}

		internal static void RegisterClone(MonoBehaviour mb) { s_Behaviours.Add(mb); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal object m_Wait;
		internal int m_YieldFrame;
		internal float m_ResumeAt;
		internal bool m_Done;
		internal Coroutine m_Waiter;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		bool m_Done;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		internal void Complete() { m_Done = true; }
	}
}
