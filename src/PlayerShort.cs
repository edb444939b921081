/// <summary>
/// Compact player record parsed from server JSON, used as the base of Player and as the element of
/// friend lookups. For the player's own record with no linked social account, name returns the
/// translated "Me" instead of the stored name.
/// </summary>
public class PlayerShort : JSONSupport {

    public string playerId;
    private string _name;
    public string photo;
    public int coins;
    public string country;
    public int level;
    public string service_id;
    public int rank;
    public int league;
    public bool isMe;
    public SocialFriend socialAccount;

    public string name {
        get {
            if (isMe && socialAccount == null) {
                return Translation._ ("Me");
            } else {
                return _name;
            }
        }
        set {
            _name = value;
        }
    }

    public override void fromJSON(JSONObject obj) {
        playerId = obj.getString ("playerId");
        name = obj.getString ("name");
        photo = obj.getString ("photo");
        coins = obj.getInt ("coins");
        country = obj.getString ("country");
        level = obj.getInt ("level");
        service_id = obj.getString ("service_id");
        // Falls back to the sid key when service_id is missing.
        if (service_id == null) {
            service_id = obj.getString ("sid");
        }
        rank = obj.getInt ("rank");
        league = obj.getInt ("league");
    }
}
