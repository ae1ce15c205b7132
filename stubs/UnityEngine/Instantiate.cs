// Stand-in for the engine's Instantiate: a deep copy of an object tree and of its components' fields,
// with references inside the copied tree re-pointed into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Copies a GameObject tree in two passes: CopyNode first makes every object and fills map from
	/// originals to copies, then CopyFields fills each copied component so references into the tree
	/// point at the copies, and only then is the root registered and its active components
	/// activated. Unlike Unity, fields of a custom struct type without [Serializable] are copied
	/// too, and nested [Serializable] classes also keep private fields that lack [SerializeField].
	/// </summary>
	static class Cloner
	{
		internal static GameObject CloneTree(GameObject src, Vector3? position, Quaternion? rotation)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyNode(src, null, map, pairs);
			copy.name = src.name + "(Clone)";
			// the copy is a root placed where the original is in the world, or where asked
			copy.transform.position = position ?? src.transform.position;
			copy.transform.rotation = rotation ?? src.transform.rotation;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			copy.m_InScene = true;
			EngineLoop.AddRoot(copy);
			foreach (var p in pairs)
				if (p.Value is MonoBehaviour mb) EngineLoop.RegisterClone(mb);
			foreach (Transform t in copy.transform.Walk())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.m_Components.ToArray()) EngineLoop.Activate(c);
			return copy;
		}

		static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, false);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Placeholder = src.m_Placeholder;
			go.m_ForField = src.m_ForField;
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_GameObject = go;
				go.m_Components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in st.m_Children.ToArray())
				if (!ch.m_Destroyed) CopyNode(ch.gameObject, dt, map, pairs);
			return go;
		}

		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Type[] s_Bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
			for (Type t = src.GetType(); t != null && Array.IndexOf(s_Bases, t) < 0; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Copied(f)) continue;
					object v = CopyValue(f.GetValue(src), map, 0, out bool ok);
					if (ok) f.SetValue(dst, v);
				}
		}

		// The project's scripts keep what the engine serialises (public or [SerializeField] fields);
		// the stand-ins (engine parts, plug-ins) keep all their fields.
		static bool Copied(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			Assembly a = f.DeclaringType.Assembly;
			bool own = a.GetName().Name == "Game";
			if (!own) return true;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth, out bool ok)
		{
			ok = true;
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out Object r) ? r : uo;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
			if (t.IsValueType) return v;
			if (v is Delegate || depth > 8) { ok = false; return null; }
			if (v is Array arr)
			{
				var n = Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++)
				{
					object e = CopyValue(arr.GetValue(i), map, depth + 1, out bool eok);
					n.SetValue(eok ? e : arr.GetValue(i), i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map, depth + 1, out bool eok);
					n.Add(eok ? c : e);
				}
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
					foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object fv = typeof(Delegate).IsAssignableFrom(f.FieldType) ? null : CopyValue(f.GetValue(v), map, depth + 1, out bool fok);
						f.SetValue(n, fv);
					}
				return n;
			}
			ok = false;
			return null;
		}
	}
}
