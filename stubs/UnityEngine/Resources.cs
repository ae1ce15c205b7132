// Stand-in for the engine's asset loading (UnityEngine.Resources, AssetBundle, AssetBundleRequest).
// The repo holds no art: what is asked for is a blank placeholder named after it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			if (s_Loaded.TryGetValue(key, out Object o) && o) return o;
			o = Placeholders.Make(path, systemTypeInstance);
			s_Loaded[key] = o;
			return o;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

		internal AssetBundle(string name) { this.name = name; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			string key = type.FullName + ":" + name;
			if (m_Loaded.TryGetValue(key, out Object o) && o) return o;
			o = Placeholders.Make(name, type);
			m_Loaded[key] = o;
			return o;
		}

		// the assets of that type taken from the bundle so far and those the host declared it holds
		// (its other contents are art not held)
		public Object[] LoadAll(Type type)
		{
			if (Placeholders.s_Bundles.TryGetValue(name, out string[] names))
				foreach (string n in names) Load(n, type);
			var list = new List<Object>();
			foreach (Object o in m_Loaded.Values) if (o && type.IsInstanceOfType(o)) list.Add(o);
			return list.ToArray();
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			var r = new AssetBundleRequest(Load(name, type));
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded.Values) if (o) Object.DestroyImmediate(o);
			m_Loaded.Clear();
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		readonly Object m_Asset;
		internal AssetBundleRequest(Object asset) { m_Asset = asset; Complete(); }
		public Object asset { get { return m_Asset; } }
	}

	static class Placeholders
	{
		// what an untyped load of a name gives (a prefab unless the host declared otherwise)
		internal static readonly Dictionary<string, Type> s_Declared = new Dictionary<string, Type>();
		// the asset names a bundle (file name without extension) holds, for LoadAll
		internal static readonly Dictionary<string, string[]> s_Bundles = new Dictionary<string, string[]>();
		// the project's scripts a prefab carries (so its copies have them, awake, from the start)
		internal static readonly Dictionary<string, Type[]> s_Scripts = new Dictionary<string, Type[]>();
		// scripts no prefab carries
		internal static readonly HashSet<Type> s_NotInPrefabs = new HashSet<Type>();
		// the animation events an animation clip holds
		internal static readonly Dictionary<string, string[]> s_ClipEvents = new Dictionary<string, string[]>();
		// an animation clip's length and the time of its events
		internal static readonly Dictionary<string, KeyValuePair<float, float>> s_Clips = new Dictionary<string, KeyValuePair<float, float>>();
		// the prefabs saved inactive (a copy wakes when the code shows it)
		internal static readonly HashSet<string> s_Inactive = new HashSet<string>();
		// the kinds of component that prefabs save switched off
		internal static readonly List<Type> s_SavedOff = new List<Type>();

		internal static bool SavedOff(Type type) { return s_SavedOff.Exists(t => t.IsAssignableFrom(type)); }

		// A blank stand-in for an asset the repo does not hold, named after its path's last part.
		internal static Object Make(string path, Type type)
		{
			string name = path;
			int slash = name.LastIndexOf('/');
			if (slash >= 0) name = name.Substring(slash + 1);
			if (type == typeof(Object) && s_Declared.TryGetValue(name, out Type declared)) type = declared;
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject go = GameObject.CreatePlaceholder(name);
				go.m_ActiveSelf = !s_Inactive.Contains(name);
				if (s_Scripts.TryGetValue(name, out Type[] scripts))
					foreach (Type t in scripts) go.AddComponent(t);
				return go;
			}
			if (typeof(Component).IsAssignableFrom(type))
				return GameObject.CreatePlaceholder(name).GetComponent(type);
			Object o;
			if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(2, 2);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			if (o is AnimationClip clip && s_Clips.TryGetValue(name, out KeyValuePair<float, float> timing))
			{
				clip.length = timing.Key;
				foreach (string f in s_ClipEvents[name]) clip.AddEvent(new AnimationEvent { functionName = f, time = timing.Value });
			}
			return o;
		}
	}
}
