// Stand-in for the engine (UnityEngine.Object): names, destroyed state, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base object whose null test also treats destroyed objects as null; Instantiate clones trees
	/// through Cloner and other objects through CloneAsset.
	/// </summary>
	public class Object
	{
		string m_Name = "";
		internal bool m_Destroyed;
		internal bool m_DestroyPending;
		static int s_NextId = 1;
		readonly int m_Id = s_NextId++;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && IsNull(this)); }

		public override int GetHashCode() { return m_Id; }

		// Copy of an asset that is not part of a scene (texture, clip...).
		internal virtual Object CloneAsset() { var c = (Object)MemberwiseClone(); return c; }

		public static Object Instantiate(Object original) { return Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Cloner.CloneTree(go, position, rotation);
			if (original is Component c)
			{
				GameObject copy = Cloner.CloneTree(c.gameObject, position, rotation);
				int i = c.gameObject.m_Components.IndexOf(c);
				return copy.m_Components[i];
			}
			Object a = original.CloneAsset();
			a.name = original.name + "(Clone)";
			return a;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in EngineLoop.AllSceneComponents(false))
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
