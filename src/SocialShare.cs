/// <summary>
/// Base share service: share reports false at once unless a provider overrides it. Share holds the
/// post content, and refId defaults to empty.
/// </summary>
public class SocialShare {
	public static SocialShare Instance = null;

	public class Share {
		public string refId = string.Empty;
		public string title;
		public string description;
		public string caption;
		public string image;
		public string url;
	}

	public virtual void share(Share share_info, CallbackSuccess callback) {
		callback(false);
	}
}
