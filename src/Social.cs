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

	public static void init(Social fabric) {
		SocialAuthenticate.Instance = fabric.getAuthenticate();
		SocialFriends.Instance = fabric.getFriends();
		SocialRequests.Instance = fabric.getRequests();
		SocialShare.Instance = fabric.getShare();

		SocialFriend.socialIdPrefix = fabric.getSocialIdPrefix();
	}
}
