// Stand-in for UnityEngine.Debug: prints to the console and keeps what was logged for the Host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Prints each message with its kind prefix and keeps it in lines; LogException also keeps the
	/// exception.
	/// </summary>
	public static class Debug {
		internal static List<string> lines = new List<string>();
		internal static List<Exception> exceptions = new List<Exception>();

		static void write(string kind, object message) {
			string s = message == null ? "Null" : message.ToString();
			lines.Add(kind + s);
			Console.WriteLine(kind + s);
		}
		public static void Log(object message) { write("", message); }
		public static void LogWarning(object message, Object context) { write("Warning: ", message); }
		public static void LogError(object message) { write("Error: ", message); }
		public static void LogException(Exception e) { exceptions.Add(e); write("Exception: ", e); }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
