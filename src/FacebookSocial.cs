/*
 * Supplies the Facebook versions of the social services. Each getter returns a new instance, and
 * only authentication receives the parameters given to the constructor. Social ids use the prefix
 * "fb".
 */
using Facebook.Unity;


public class FacebookSocial : Social
{
    private FacebookParams _params;
    public FacebookSocial(FacebookParams fb_params)
    {
        _params = fb_params;
    }

    public override SocialAuthenticate getAuthenticate()
    {
        return new FacebookAuthenticate(_params);
    }

    public override SocialFriends getFriends()
    {
        return new FacebookFriends();
    }

    public override SocialRequests getRequests()
    {
        return new FacebookRequests();
    }

    public override SocialShare getShare()
    {
        return new FacebookShare();
    }

    public override string getSocialIdPrefix()
    {
        return "fb";
    }

}
