// Stand-in for the Facebook SDK's FB class (Facebook.Unity), a sign-in service that cannot be had
// here. Init succeeds; a log-in succeeds as FB_USER_ID / FB_USER_NAME when set, else it answers
// cancelled; its access token carries the user's name ("standin-<n>:<name, URL-escaped>"), which
// the game server stand-in reads. The session is kept in GAME_DATA_DIR/facebook.json
// ({"user_id":..,"user_name":..,"token":..,"permissions":[..]}), so a second start stays logged in.
// Graph calls and app requests are answered by FacebookGraph. Every answer comes on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity {
	public enum HttpMethod {
		GET,
		POST,
		DELETE,
	}

	public enum OGActionType {
		TURN,
	}

	public static class FB {
		static bool _initialized;

		public static string AppId { get { return "100000000000000"; } }
		public static bool IsInitialized { get { return _initialized; } }
		public static bool IsLoggedIn { get { return _initialized && LoadSession() != null; } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			Engine.Post(() => {
				_initialized = true;
				if (onInitComplete != null) {
					onInitComplete();
				}
			});
		}

		public static void ActivateApp() {
			Debug.Log("[Facebook] ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			LogIn(permissions, callback);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			Answer(callback, () => IsLoggedIn ? FacebookGraph.Call(query, method, formData) : Result.Failure("An access token is required: not logged in"));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			Answer(callback, () => FacebookGraph.AppRequest(to, data));
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			Answer(callback, () => FacebookGraph.AppRequest(to, data));
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) {
			Debug.Log("[Facebook] app event " + logEvent
				+ (valueToSum.HasValue ? " value=" + valueToSum.Value : "")
				+ (parameters != null ? " " + Json.Serialize(parameters) : ""));
		}

		public static class Mobile {
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null) {
				Debug.Log("[Facebook] app invite " + appLinkUrl);
				Answer(callback, () => Result.Success(new Dictionary<string, object>()));
			}
		}

		static void Answer<T>(FacebookDelegate<T> callback, Func<Result> work) where T : IResult {
			Engine.Post(() => {
				Result result = work();
				if (callback != null) {
					callback((T)(object)result);
				}
			});
		}

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			Answer(callback, () => {
				string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
				if (string.IsNullOrEmpty(userId)) {
					Debug.Log("[Facebook] log-in cancelled (FB_USER_ID is not set)");
					return Result.Cancel();
				}
				string userName = Environment.GetEnvironmentVariable("FB_USER_NAME");
				if (string.IsNullOrEmpty(userName)) {
					userName = "User " + userId;
				}
				List<string> granted = new List<string>();
				AccessToken old = LoadSession();
				if (old != null && old.UserId == userId) {
					granted.AddRange(old.Permissions);
				}
				foreach (string p in permissions ?? new string[0]) {
					if (!granted.Contains(p)) {
						granted.Add(p);
					}
				}
				// The token carries the user's name, which a game server learns from Facebook with it.
				string token = "standin-" + Guid.NewGuid().ToString("N") + ":" + Uri.EscapeDataString(userName);
				Dictionary<string, object> session = new Dictionary<string, object>();
				session["user_id"] = userId;
				session["user_name"] = userName;
				session["token"] = token;
				session["permissions"] = granted;
				File.WriteAllText(SessionPath, Json.Serialize(session));
				Debug.Log("[Facebook] logged in as " + userId + " (" + userName + ")");
				return Result.Success(new Dictionary<string, object>());
			});
		}

		static string SessionPath {
			get { return Path.Combine(Application.persistentDataPath, "facebook.json"); }
		}

		static Dictionary<string, object> ReadSession() {
			return File.Exists(SessionPath) ? Json.Deserialize(File.ReadAllText(SessionPath)) as Dictionary<string, object> : null;
		}

		/// <summary>The stored session, or null when nobody has logged in on this device.</summary>
		internal static AccessToken LoadSession() {
			Dictionary<string, object> session = ReadSession();
			if (session == null || !(session.GetValueOrDefault("user_id") is string) || !(session.GetValueOrDefault("token") is string)) {
				return null;
			}
			List<string> permissions = new List<string>();
			List<object> list = session.GetValueOrDefault("permissions") as List<object>;
			if (list != null) {
				foreach (object p in list) {
					permissions.Add(Convert.ToString(p));
				}
			}
			return new AccessToken((string)session["token"], (string)session["user_id"], permissions);
		}

		/// <summary>The logged-in user's name as stored in the session.</summary>
		internal static string UserName {
			get {
				Dictionary<string, object> session = ReadSession();
				return session != null ? session.GetValueOrDefault("user_name") as string : null;
			}
		}
	}
}
