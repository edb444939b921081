/// <summary>
/// Factory for the social services. Subclasses override the getters, and init installs what they
/// return as each service class's static Instance. init also sets the prefix used in external
/// friend ids. The base returns null for every service.
/// </summary>
public class Social {
	public virtual SocialAuthenticate getAuthenticate() {
		return null;
	}

	public virtual SocialFriends getFriends() {
		return null;
	}

	public virtual SocialRequests getRequests() {
		return null;
	}

	public virtual SocialShare getShare() {
		return null;
	}

	public virtual string getSocialIdPrefix() {
		return string.Empty;
	}

	/// <summary>
	/// Must run before anything reads the Instance fields, which stay null until then.
	/// </summary>
	public static void init(Social factory) {
		SocialAuthenticate.Instance = factory.getAuthenticate();
		SocialFriends.Instance = factory.getFriends();
		SocialRequests.Instance = factory.getRequests();
		SocialShare.Instance = factory.getShare();

		SocialFriend.socialIdPrefix = factory.getSocialIdPrefix();
	}
}
