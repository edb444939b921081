/*
 * Settings for the Facebook integration, with defaults: the read permissions requested at login,
 * and the photo size and maximum count for each friend query. Sizes and counts are strings because
 * they are pasted into Graph query text.
 */
using System.Collections.Generic;

public class FacebookParams {
    public string appPrefix;
    public List<string> permissions;
    public string friendPhotoSize;
    public string invitablePhotoSize;
    public string friendsMax;
    public string invitableFriendsMax;
    public FacebookParams()
    {
        appPrefix = string.Empty;
        permissions = new List<string>() { "public_profile", "user_friends" };
        friendPhotoSize = "64";
        invitablePhotoSize = "64";
        friendsMax = "50";
        invitableFriendsMax = "500";
    }
}
