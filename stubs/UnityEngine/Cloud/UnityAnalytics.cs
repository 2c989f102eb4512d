// Stand-in for Unity Cloud Analytics (UnityEngine.Cloud.Analytics.UnityAnalytics): keeps what it is given (each event's data as it was when sent) for a test to read.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics {
	public static class UnityAnalytics {
		public static string projectId;
		public static List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();
		public static List<(string productId, decimal amount, string currency)> transactions = new List<(string, decimal, string)>();

		public static void StartSDK(string appId) { projectId = appId; }
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { events.Add((customEventName, new Dictionary<string, object>(eventData))); }
		public static void Transaction(string productId, decimal amount, string currency) { transactions.Add((productId, amount, currency)); }
	}
}
