/*
 * Posts a link with picture, name, caption and description to the player's Facebook feed through
 * the Graph API, and reports through the callback whether the response had no error.
 */
using System.Collections.Generic;
using Facebook.Unity;

public class FacebookShare : SocialShare
{
    public override void share(Share share_info, CallbackSuccess callback)
    {
        FB.API(
            query: "/me/feed",
            method: HttpMethod.POST,
            callback: (IGraphResult result) =>
            {
                // A null or empty error string counts as success.
                if (result.Error == null || result.Error.Length == 0)
                    callback(true);
                else
                    callback(false);
            },
            formData: new Dictionary<string, string>() {
                { "link", share_info.url },
                { "picture", share_info.image },
                { "name", share_info.title },
                { "caption", share_info.caption },
                { "description", share_info.description }
            }
        );
    }
}
