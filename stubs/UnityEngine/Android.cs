// Stand-in for the Unity engine (not Unity's code): the Java bridge (AndroidJavaClass, AndroidJavaObject,
// AndroidJNI) for a device that is not there. Every call, constructors included, does nothing and
// returns the default value of its type (null, 0, false, IntPtr.Zero); none throws, so the game's
// static constructors that touch Java (AndroidHttpResponseCache) still run on a desktop. A static call
// that returns nothing (an order to the device, e.g. setting an alarm) is written to the Debug log.
using System;

namespace UnityEngine
{
	/// <summary>A Java method body; the stand-in never runs it (there is no Java thread).</summary>
	public delegate void AndroidJavaRunnable();

	// Unity's own name, lower case.
#pragma warning disable CS8981
	/// <summary>One JNI argument; the game sets an object reference (l) or an int (i).</summary>
	public struct jvalue
	{
		public IntPtr l;
		public int i;
	}
#pragma warning restore CS8981

	/// <summary>A Java object; nothing is made, and every call answers the default value.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }

		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public T Get<T>(string fieldName) { return default(T); }

		public IntPtr GetRawObject() { return IntPtr.Zero; }

		public IntPtr GetRawClass() { return IntPtr.Zero; }

		public void Dispose() { }
	}

	/// <summary>A Java class; its static calls answer the default value.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string m_ClassName;

		public AndroidJavaClass(string className) : base(className) { m_ClassName = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("Java> " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }

		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	/// <summary>Raw JNI: no references are made, no method is found and no Java exception is pending.</summary>
	public static class AndroidJNI
	{
		public static IntPtr NewByteArray(int size) { return IntPtr.Zero; }

		public static byte[] FromByteArray(IntPtr array) { return null; }

		public static IntPtr FindClass(string name) { return IntPtr.Zero; }

		public static IntPtr GetMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }

		public static int CallIntMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return 0; }

		public static string CallStringMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { return null; }

		public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }

		public static void ExceptionClear() { }

		public static void DeleteLocalRef(IntPtr obj) { }
	}
}
