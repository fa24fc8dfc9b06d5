// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: no Java VM here; objects answer with further object handles, lookups with arguments find only the apps a test installs.
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject : IDisposable
	{
		// Test-only: packages installed on the device (getLaunchIntentForPackage finds them).
		public static readonly System.Collections.Generic.List<string> Installed = new System.Collections.Generic.List<string>();
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
		public T Call<T>(string methodName, params object[] args) => typeof(T) == typeof(AndroidJavaObject) && (args.Length == 0 || Installed.Contains(args[0] as string)) ? (T)(object)new AndroidJavaObject(methodName) : default(T);
		public void Dispose() { }
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
