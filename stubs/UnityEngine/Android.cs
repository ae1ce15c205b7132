// Stand-in for the engine's Java bridge (AndroidJavaClass, AndroidJavaObject). A Java class is a
// C# stand-in that the host names for a run on Android (RegisterClass): its static members are
// the class's, an object made from it is a Java object, and Call/CallStatic/GetStatic reach the
// member of that name by reflection. A class no stand-in answers for does nothing and returns the
// default value.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static readonly Dictionary<string, Type> s_Classes = new Dictionary<string, Type>();

		// For the host: the stand-in that plays the Java class of that name.
		public static void RegisterClass(string className, Type javaSide) { s_Classes[className] = javaSide; }

		readonly Type m_Class;
		object m_Object;

		public AndroidJavaObject(string className, params object[] args) : this(className)
		{
			if (m_Class != null) m_Object = Activator.CreateInstance(m_Class, Unwrap(args));
		}

		// The class itself, no object of it (AndroidJavaClass).
		protected AndroidJavaObject(string className) { s_Classes.TryGetValue(className, out m_Class); }

		AndroidJavaObject(object javaObject) { m_Object = javaObject; m_Class = javaObject.GetType(); }

		public void Call(string methodName, params object[] args) { Invoke(m_Object, methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(m_Object, methodName, args)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(null, methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (m_Class == null) return default(T);
			FieldInfo f = m_Class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (f == null) throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
			return Result<T>(f.GetValue(null));
		}

		object Invoke(object target, string methodName, object[] args)
		{
			if (m_Class == null) return null;
			BindingFlags flags = BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance);
			foreach (MethodInfo m in m_Class.GetMethods(flags))
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
					return m.Invoke(target, Unwrap(args));
			throw new Exception("java.lang.NoSuchMethodError: " + methodName);
		}

		static object[] Unwrap(object[] args)
		{
			object[] plain = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
				plain[i] = args[i] is AndroidJavaObject j ? j.m_Object : args[i];
			return plain;
		}

		static T Result<T>(object value)
		{
			if (value == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject) && !(value is AndroidJavaObject)) return (T)(object)new AndroidJavaObject(value);
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
