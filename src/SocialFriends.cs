/*
 * Base friends service plus the SocialFriend record. The base returns empty lists and reports
 * failure until a provider overrides it. Friend ids of the form "prefix:id" are split at the first
 * colon. The static prefix set by Social.init marks ids of the active network.
 */
using System;
using System.Collections.Generic;

public class SocialFriends {
	public static SocialFriends Instance = null;

	public virtual void initFriends(CallbackSuccess callback) {
		callback(false);
	}

	public virtual void initInvitableFriends(CallbackSuccess callback) {
		callback(false);
	}

	public virtual List<SocialFriend> gameFriends {
		get {
			return new List<SocialFriend>();
		}
	}

	public virtual List<SocialFriend> invitableFriends {
		get {
			return new List<SocialFriend>();
		}
	}

	/// <summary>
	/// e.g. with prefix "fb", "fb:123" matches. An id without a colon has an empty prefix.
	/// </summary>
	public virtual bool isExternalSocialId(string id) {
		return SocialFriend.getSocialPrefix(id) == SocialFriend.socialIdPrefix;
	}
}

public class SocialFriend {

	public string id;
	public string name;
	public string firstName;
	public string photo;
	string _transliterate_name;

	public static string socialIdPrefix = null;

	public string externalId {
		get {
			// A null prefix concatenates as empty, giving ":123".
			return socialIdPrefix + ":" + id;
		}
	}

	public string firstNameFromName {
		get {
			// Returns the text before the first space. A name with no space, or one starting with
			// a space, is returned whole.
			int pos = name.IndexOf(' ');
			if(pos > 0) {
				return name.Substring(0, pos);
			}
			return name;
		}
	}

	/// <summary>
	/// Lowercased transliteration of name, computed once per friend and cached.
	/// </summary>
	public string transliterateName {
		get {
			if(_transliterate_name == null) {
				_transliterate_name = transliterate(name);
			}
			return _transliterate_name;
		}
	}

	public static string transliterate(string text) {
		return Transliterate.transliterate(text).ToLower();
	}

	public static string getSocialPrefix(string id) {
		// A colon at position 0 counts as none, so ":5" gives an empty prefix, and getSocialId
		// also returns empty.
		int pos = id.IndexOf(':');
		if(pos > 0) {
			return id.Substring(0, pos);
		}else{
			return string.Empty;
		}
	}

	public static string getSocialId(string id) {
		int pos = id.IndexOf(':');
		if(pos > 0) {
			return id.Substring(pos + 1);
		}else{
			return string.Empty;
		}
	}

	public static bool hasRightSocialPrefix(string id) {
		return getSocialPrefix(id) == socialIdPrefix;
	}
}
