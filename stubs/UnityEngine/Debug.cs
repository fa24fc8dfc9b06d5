// Stand-in for Unity's UnityEngine.Debug: log lines go to Host.Log; drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public static partial class Debug
	{
		static void Write(string line) => Host.Log?.Invoke(line);
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogError(object message) => Write("Error: " + message);
		public static void LogException(Exception exception) => Write("Exception: " + exception);
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
