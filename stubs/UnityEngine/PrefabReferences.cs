// Stand-in for the engine: what a prefab's serialised references would hold. A project script added to
// a placeholder (a prefab whose contents are art) gets, for each public or [SerializeField] field of
// type GameObject, Transform or a component that is still null, the component of that type on it or
// above it (a screen its buttons answer to), or else a child named after the field holding that
// component, as the prefab would have set it; array and list fields still null get an empty one, and
// an array the script sized itself gets a child for each empty slot.
// Such a child takes the prefab's name when code or a click first asks for a name that the field's
// name ends with (trans_btn_receive is Btn_Receive), see Transform.Find. The host may declare other
// values a prefab sets in a script (EngineLoop.DeclarePrefabValues).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class PrefabReferences
	{
		[ThreadStatic] static int s_Depth;
		internal static readonly Dictionary<Type, Action<Component>> s_Values = new Dictionary<Type, Action<Component>>();

		internal static void Fill(Component c)
		{
			if (s_Depth > 3) return;
			s_Depth++;
			try
			{
				for (Type t = c.GetType(); t != null && t.Assembly.GetName().Name == "Game"; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialised(f))
						{
							if (f.GetValue(c) == null) f.SetValue(c, Make(c, f));
							else if (f.GetValue(c) is Array a) FillElements(c, f, a);
						}
			}
			finally { s_Depth--; }
			if (s_Values.TryGetValue(c.GetType(), out Action<Component> set)) set(c);
		}

		/// <summary>The child made for a field whose name ends with the name asked for (letters alone,
		/// any case), or the other way round.</summary>
		internal static Transform ForField(Transform parent, string name)
		{
			string asked = Letters(name);
			if (asked.Length < 4) return null;
			foreach (Transform c in parent.m_Children)
			{
				if (c.m_Destroyed || !c.gameObject.m_ForField) continue;
				string field = Letters(c.name);
				if (field.EndsWith(asked) || asked.EndsWith(field)) return c;
			}
			return null;
		}

		static string Letters(string name)
		{
			return name.Replace("_", "").ToLowerInvariant();
		}

		static bool Serialised(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			// a field hidden from the editor holds nothing the prefab set (the code fills it)
			if (f.IsDefined(typeof(HideInInspector), false)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		// An array the script sized itself (new UISprite[3]) holds what the prefab put in each slot:
		// a child named after the field and the slot's number (spRestChallenge_0).
		static void FillElements(Component owner, FieldInfo f, Array a)
		{
			Type et = f.FieldType.GetElementType();
			if (et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et)) return;
			for (int i = 0; i < a.Length; i++)
			{
				if (a.GetValue(i) != null) continue;
				Transform child = owner.transform.Find(f.Name + "_" + i);
				child.gameObject.m_ForField = true;
				a.SetValue(et == typeof(GameObject) ? child.gameObject : et == typeof(Transform) ? child : (object)child.gameObject.GetComponent(et), i);
			}
		}

		static object Make(Component owner, FieldInfo f)
		{
			Type ft = f.FieldType;
			if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) return null;
			if (typeof(Component).IsAssignableFrom(ft) && ft != typeof(Transform))
			{
				for (Transform t = owner.transform; t != null; t = t.parent)
				{
					Component above = t.gameObject.FindComponent(ft);
					if (above != null && above != owner) return above;
				}
			}
			Transform child = owner.transform.FindExisting(f.Name);
			if (child == null)
			{
				child = owner.transform.Find(f.Name);
				child.gameObject.m_ForField = true;
			}
			if (ft == typeof(GameObject)) return child.gameObject;
			if (ft == typeof(Transform)) return child;
			return child.gameObject.GetComponent(ft);
		}
	}
}
