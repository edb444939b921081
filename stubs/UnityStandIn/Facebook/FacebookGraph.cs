// Stand-in for the Facebook Graph API and the app request dialog (the service behind
// Facebook.Unity's FB.API and FB.AppRequest), answered from local files:
// - FB_FRIENDS: a JSON file [{"id":"..","name":".."}] of the user's friends (none when unset), the
//   answer of /me/friends and /me/invitable_friends.
// - FB_SHARED_DIR (default GAME_DATA_DIR/../fb-shared), shared by every host: one file
//   <id>.json per request and recipient, already in the Graph shape of an entry of
//   /me/apprequests: {"id":"<request>_<to>","from":{"id","name"},"to":{"id"},"data"(when given),
//   "created_time"}.
//   The recipient's /me/apprequests lists them; DELETE /<id> by the recipient removes one.
// - POST /me/feed answers success.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook.Unity {
	internal static class FacebookGraph {
		static readonly Regex SafeId = new Regex("^[A-Za-z0-9_-]+$");
		static readonly System.Random _random = new System.Random();

		static string SharedDir {
			get {
				string dir = Environment.GetEnvironmentVariable("FB_SHARED_DIR");
				if (string.IsNullOrEmpty(dir)) {
					dir = Path.Combine(Application.persistentDataPath, "..", "fb-shared");
				}
				return Path.GetFullPath(dir);
			}
		}

		internal static Result Call(string query, HttpMethod method, IDictionary<string, string> formData) {
			string path = (query ?? "").Split('?')[0].Trim('/');
			int limit;
			string limitText;
			if (formData == null || !formData.TryGetValue("limit", out limitText) || !int.TryParse(limitText, out limit) || limit < 0) {
				limit = int.MaxValue;
			}
			string me = FB.LoadSession().UserId;

			if (method == HttpMethod.GET && (path == "me/friends" || path == "me/invitable_friends")) {
				// Both paths answer the same FB_FRIENDS list here, whereas the Graph API's
				// invitable_friends gives friends who have not installed the app, under invite
				// tokens instead of user ids.
				return Listing(Friends(), limit);
			}
			if (method == HttpMethod.GET && path == "me/apprequests") {
				return Listing(RequestsTo(me), limit);
			}
			if (method == HttpMethod.POST && path == "me/feed") {
				Debug.Log("[Facebook] feed post " + Json.Serialize(formData));
				// The answer is an empty object, while the Graph API answers a feed post with the
				// new post's id.
				return Result.Success(new Dictionary<string, object>());
			}
			if (method == HttpMethod.DELETE && SafeId.IsMatch(path)) {
				return DeleteRequest(path, me);
			}
			return Result.Failure("Unsupported " + method + " request: /" + path);
		}

		static Result Listing(List<Dictionary<string, object>> items, int limit) {
			Dictionary<string, object> answer = new Dictionary<string, object>();
			// The list is cut to the first limit entries with no paging object, so there is never
			// a next page, unlike the Graph API, which adds paging cursors.
			answer["data"] = items.GetRange(0, Math.Min(limit, items.Count));
			return Result.Success(answer);
		}

		/// <summary>FB_FRIENDS in the Graph shape of a friend: id, name, first_name, picture.data.url.</summary>
		static List<Dictionary<string, object>> Friends() {
			List<Dictionary<string, object>> friends = new List<Dictionary<string, object>>();
			string file = Environment.GetEnvironmentVariable("FB_FRIENDS");
			if (string.IsNullOrEmpty(file)) {
				return friends;
			}
			List<object> list = File.Exists(file) ? Json.Deserialize(File.ReadAllText(file)) as List<object> : null;
			if (list == null) {
				Debug.LogWarning("[Facebook] FB_FRIENDS is not a JSON list of friends: " + file);
				return friends;
			}
			foreach (object item in list) {
				Dictionary<string, object> entry = item as Dictionary<string, object>;
				if (entry == null || entry.GetValueOrDefault("id") == null) {
					continue;
				}
				string id = Convert.ToString(entry["id"], CultureInfo.InvariantCulture);
				string name = Convert.ToString(entry.GetValueOrDefault("name")) ?? "";
				Dictionary<string, object> picture = new Dictionary<string, object>();
				picture["url"] = "https://graph.facebook.com/" + id + "/picture";
				Dictionary<string, object> friend = new Dictionary<string, object>();
				friend["id"] = id;
				friend["name"] = name;
				friend["first_name"] = name.Split(' ')[0];
				friend["picture"] = new Dictionary<string, object> { { "data", picture } };
				friends.Add(friend);
			}
			return friends;
		}

		internal static Result AppRequest(IEnumerable<string> to, string data) {
			AccessToken session = FB.LoadSession();
			if (session == null || !FB.IsLoggedIn) {
				Debug.Log("[Facebook] app request dialog closed: not logged in");
				return Result.Cancel();
			}
			List<object> sentTo = new List<object>();
			string requestId = NewId();
			Directory.CreateDirectory(SharedDir);
			foreach (string recipient in to ?? new string[0]) {
				if (recipient == null || !SafeId.IsMatch(recipient) || sentTo.Contains(recipient)) {
					continue;
				}
				Dictionary<string, object> toEntry = new Dictionary<string, object>();
				toEntry["id"] = recipient;
				Dictionary<string, object> from = new Dictionary<string, object>();
				from["id"] = session.UserId;
				from["name"] = FB.UserName;
				Dictionary<string, object> request = new Dictionary<string, object>();
				request["id"] = requestId + "_" + recipient;
				request["from"] = from;
				request["to"] = toEntry;
				if (!string.IsNullOrEmpty(data)) {
					request["data"] = data;
				}
				request["created_time"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);

				string file = Path.Combine(SharedDir, request["id"] + ".json");
				File.WriteAllText(file + ".tmp", Json.Serialize(request));
				File.Move(file + ".tmp", file, true);
				sentTo.Add(recipient);
			}
			if (sentTo.Count == 0) {
				Debug.Log("[Facebook] app request dialog closed: no recipient");
				return Result.Cancel();
			}
			Debug.Log("[Facebook] app request " + requestId + " sent to " + Json.Serialize(sentTo));
			// The success answer is empty, while FB.AppRequest's result carries the request id and
			// the list of recipients ("request" and "to").
			return Result.Success(new Dictionary<string, object>());
		}

		/// <summary>The requests in FB_SHARED_DIR sent to that user, newest first.</summary>
		static List<Dictionary<string, object>> RequestsTo(string userId) {
			List<Dictionary<string, object>> requests = new List<Dictionary<string, object>>();
			if (!Directory.Exists(SharedDir)) {
				return requests;
			}
			foreach (string file in Directory.GetFiles(SharedDir, "*.json")) {
				Dictionary<string, object> request = ReadRequest(file);
				if (request != null && RecipientOf(request) == userId) {
					requests.Add(request);
				}
			}
			requests.Sort((a, b) => {
				int byTime = string.CompareOrdinal(b.GetValueOrDefault("created_time") as string, a.GetValueOrDefault("created_time") as string);
				return byTime != 0 ? byTime : string.CompareOrdinal(b["id"] as string, a["id"] as string);
			});
			return requests;
		}

		static Result DeleteRequest(string id, string userId) {
			string file = Path.Combine(SharedDir, id + ".json");
			Dictionary<string, object> request = File.Exists(file) ? ReadRequest(file) : null;
			if (request == null || RecipientOf(request) != userId) {
				return Result.Failure("Request " + id + " does not exist or cannot be deleted");
			}
			File.Delete(file);
			// The answer is an empty object, while the Graph API answers a successful DELETE with
			// {"success": true}.
			return Result.Success(new Dictionary<string, object>());
		}

		static Dictionary<string, object> ReadRequest(string file) {
			try {
				Dictionary<string, object> request = Json.Deserialize(File.ReadAllText(file)) as Dictionary<string, object>;
				return request != null && request.GetValueOrDefault("id") is string ? request : null;
			} catch (IOException) {
				return null;
			}
		}

		static string RecipientOf(Dictionary<string, object> request) {
			Dictionary<string, object> to = request.GetValueOrDefault("to") as Dictionary<string, object>;
			return to != null ? to.GetValueOrDefault("id") as string : null;
		}

		static string NewId() {
			lock (_random) {
				return DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture) + _random.Next(1000, 10000);
			}
		}
	}
}
