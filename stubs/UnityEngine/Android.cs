// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass). No Java VM runs here: a
// Java class of a plug-in is stood in by a C# class of the same full name (package as namespace),
// or failing that of the same class name in a com.* namespace, found by reflection; its methods and
// fields are called by name. A class with no stand-in is not found, as on a device that lacks it.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message)
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly Type m_Type;
		protected readonly object m_Instance;

		public AndroidJavaObject(string className, params object[] args) : this(FindClass(className), true, args)
		{
		}

		internal AndroidJavaObject(Type type, bool create, object[] args)
		{
			m_Type = type;
			if (create)
				m_Instance = Activator.CreateInstance(type, Unwrap(args));
		}

		/// <summary>The Java objects that arguments wrap, as the bridge hands them to Java.</summary>
		static object[] Unwrap(object[] args)
		{
			args = args ?? new object[0];
			for (int i = 0; i < args.Length; i++)
			{
				AndroidJavaObject wrapped = args[i] as AndroidJavaObject;
				if (wrapped != null)
					args[i] = wrapped.m_Instance;
			}
			return args;
		}

		internal AndroidJavaObject(object instance) : this(instance.GetType(), false, null)
		{
			m_Instance = instance;
		}

		protected static Type FindClass(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className, false);
				if (t != null)
					return t;
			}
			// The app's own Java classes may stand in another package than the one a caller names.
			string name = className.Substring(className.LastIndexOf('.') + 1);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.GlobalAssemblyCache)
					continue;
				foreach (Type t in a.GetTypes())
				{
					if (t.Name == name && t.Namespace != null && t.Namespace.StartsWith("com.", StringComparison.Ordinal))
						return t;
				}
			}
			throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		object Invoke(string methodName, object[] args, BindingFlags flags)
		{
			args = Unwrap(args);
			foreach (MethodInfo m in m_Type.GetMethods(flags | BindingFlags.Public))
			{
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
					return m.Invoke(m_Instance, args);
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
		}

		static T Wrap<T>(object value)
		{
			if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(value);
			return value == null ? default(T) : (T)value;
		}

		public void Call(string methodName, params object[] args)
		{
			Invoke(methodName, args, BindingFlags.Instance);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Wrap<T>(Invoke(methodName, args, BindingFlags.Instance));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Invoke(methodName, args, BindingFlags.Static);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Wrap<T>(Invoke(methodName, args, BindingFlags.Static));
		}

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = m_Type.GetField(fieldName, BindingFlags.Static | BindingFlags.Public);
			if (f != null)
				return Wrap<T>(f.GetValue(null));
			PropertyInfo p = m_Type.GetProperty(fieldName, BindingFlags.Static | BindingFlags.Public);
			if (p != null)
				return Wrap<T>(p.GetValue(null, null));
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
		}

		public void Dispose()
		{
		}
	}

	/// <summary>A Java Runnable: a stand-in Java class runs it by invoking it.</summary>
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(FindClass(className), false, null)
		{
		}
	}
}
