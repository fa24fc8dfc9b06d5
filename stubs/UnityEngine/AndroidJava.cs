// Stand-in for Unity's AndroidJavaClass/AndroidJavaObject: no Java VM here; objects answer with further object handles, lookups with arguments find only the installed apps (the setting ANDROID_INSTALLED, or a test's own).
using System;

namespace UnityEngine
{
	public partial class AndroidJavaObject
	{
		// Packages installed on the device (getLaunchIntentForPackage finds them): ANDROID_INSTALLED, package names split by commas; a test adds its own.
		public static readonly System.Collections.Generic.List<string> Installed = new System.Collections.Generic.List<string>(
			(Environment.GetEnvironmentVariable("ANDROID_INSTALLED") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		public AndroidJavaObject(string className, params object[] args) { }
		public T GetStatic<T>(string fieldName) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default(T);
		public T Call<T>(string methodName, params object[] args) => typeof(T) == typeof(AndroidJavaObject) && (args.Length == 0 || Installed.Contains(args[0] as string)) ? (T)(object)new AndroidJavaObject(methodName) : default(T);
	}

	public partial class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
