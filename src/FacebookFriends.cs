/*
 * Loads the player's Facebook friends and invitable friends through Graph API calls and keeps each
 * list for later reads. Both loads share one request routine. It asks for name, first name and a
 * square picture, up to a limit, and parses the "data" array into SocialFriend objects. Sizes and
 * limits come from FacebookAuthenticate.facebookParams, so a FacebookAuthenticate must be
 * constructed first.
 */
using System.Collections.Generic;

using Facebook.Unity;

public class FacebookFriends: SocialFriends {

	private delegate void FriendsCallback(bool success, List<SocialFriend> friends);

	#region construct
	private List<SocialFriend> _game_friends = new List<SocialFriend>();
	private List<SocialFriend> _invitable_friends = new List<SocialFriend>();

	/// <summary>
	/// photo_size and limit are strings pasted into the query, e.g. "64" requests
	/// picture.width(64).height(64).
	/// </summary>
	private void loadFriendsFromEndpoint(string photo_size, string limit, string endpoint, FriendsCallback callback) {
        Dictionary<string, string> queryParams = new Dictionary<string, string>() {
            {"fields", "name,first_name,picture.width(" + photo_size + ").height(" + photo_size + ")"},
			{"limit", limit}
        };
		FB.API(endpoint, HttpMethod.GET, delegate(IGraphResult result) {
			bool success = false;
			List<SocialFriend> friends = new List<SocialFriend>();

			// Success needs empty error text and a "data" array. An empty array still counts as
			// success, with no friends.
			if(result.Error == null || result.Error.Length == 0) {
				JSONObject resultObj = new JSONObject(result.ResultDictionary);
				JSONArray dataArr = resultObj.getArray("data");

				if(dataArr != null) {
					success = true;
					for (int i = 0, l = dataArr.Count; i < l; i++) {
						JSONObject friend_json = dataArr.getObject(i);
						// Expects every entry to carry picture.data.url. The id field is read even
						// though it is not listed in fields.
						SocialFriend friend = new SocialFriend {
							name = friend_json.getString("name"),
							firstName = friend_json.getString("first_name"),
							id = friend_json.getString("id"),
							photo = friend_json.getObject("picture").getObject("data").getString("url")
						};
						friends.Add(friend);
					}
				}
                
			}

			// On failure the list is empty, and the caller stores that empty list.
			callback(success, friends);

		}, queryParams);
	}

	public override void initFriends (CallbackSuccess callback){
		loadFriendsFromEndpoint(FacebookAuthenticate.facebookParams.friendPhotoSize, FacebookAuthenticate.facebookParams.friendsMax, "/me/friends", delegate(bool success, List<SocialFriend> friends) {
			// The stored list is replaced even on failure, so a failed reload clears previously
			// loaded friends.
			_game_friends = friends;
			callback(success);
		});
	}

	public override void initInvitableFriends (CallbackSuccess callback){
        loadFriendsFromEndpoint(FacebookAuthenticate.facebookParams.invitablePhotoSize, FacebookAuthenticate.facebookParams.invitableFriendsMax, "/me/invitable_friends", delegate(bool success, List<SocialFriend> friends) {
            _invitable_friends = friends;
			callback(success);
		});
	}

	public override List<SocialFriend> gameFriends {
		get {
			return _game_friends;
		}
	}

	public override List<SocialFriend> invitableFriends {
		get {
			return _invitable_friends;
		}
	}
	#endregion

}
