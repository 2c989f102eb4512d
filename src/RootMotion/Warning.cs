using UnityEngine;

namespace RootMotion {
	// Loggin warnings.
	public static class Warning {

		// For code readability
		public delegate void Logger(string message);

		/// <summary>
		/// Shared by both overloads: after any warning is logged, every later call stays silent
		/// until this is set back to false.
		/// </summary>
		public static bool logged = false;

		// Log with a delegate call
		public static void Log(string message, Logger logger, bool logInEditMode = false) {
			if (!logInEditMode && !Application.isPlaying) return;

			if (logged) return;
			if (logger != null) logger(message);
			logged = true;
		}

		// Log to Debug with a specified context
		public static void Log(string message, Transform context, bool logInEditMode = false) {
			if (!logInEditMode && !Application.isPlaying) return;

			if (logged) return;
			Debug.LogWarning(message, context);
			logged = true;
		}
	}
}
