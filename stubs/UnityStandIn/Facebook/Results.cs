// Stand-in for the Facebook SDK's access token and result types (Facebook.Unity): what the game
// reads from a log-in, Graph, app request or app invite answer.
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult {
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult {
	}

	public interface IGraphResult : IResult {
	}

	public interface IAppRequestResult : IResult {
	}

	public interface IAppInviteResult : IResult {
	}

	/// <summary>The session of the logged-in user (see FB: kept in GAME_DATA_DIR/facebook.json).</summary>
	public class AccessToken {
		internal AccessToken(string tokenString, string userId, IEnumerable<string> permissions) {
			TokenString = tokenString;
			UserId = userId;
			Permissions = new List<string>(permissions);
		}

		public static AccessToken CurrentAccessToken {
			get { return FB.IsLoggedIn ? FB.LoadSession() : null; }
		}

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}

	/// <summary>One answer for every kind of call: the MiniJSON reading of its JSON text.</summary>
	internal class Result : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult {
		Result(Dictionary<string, object> answer, string error, bool cancelled) {
			ResultDictionary = Json.Deserialize(Json.Serialize(answer)) as Dictionary<string, object>;
			Error = error;
			Cancelled = cancelled;
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public bool Cancelled { get; private set; }

		internal static Result Success(Dictionary<string, object> answer) {
			return new Result(answer, null, false);
		}

		internal static Result Failure(string error) {
			Dictionary<string, object> details = new Dictionary<string, object>();
			details["message"] = error;
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["error"] = details;
			return new Result(answer, error, false);
		}

		internal static Result Cancel() {
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["cancelled"] = true;
			return new Result(answer, null, true);
		}
	}
}
