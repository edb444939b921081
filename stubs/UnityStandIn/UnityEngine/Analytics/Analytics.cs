// Stand-in for Unity Analytics (UnityEngine.Analytics): accepts the calls and prints each event
// with its values.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult {
		Ok,
	}

	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName) {
			Debug.Log("[Unity Analytics] " + customEventName);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Debug.Log("[Unity Analytics] " + customEventName + " " + Json.Serialize(eventData));
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserId(string userId) {
			Debug.Log("[Unity Analytics] user " + userId);
			return AnalyticsResult.Ok;
		}
	}
}
