/// <summary>
/// Daily bonus reply types. DailyBonusStatus reads the day counter from the days key.
/// DailyBonusGift maps a server booster id to a Booster through BoosterManager only when boosterId
/// is present and otherwise leaves the default. DailyBonusReward nests one of each, read from
/// dailyBonusStatus and gift.
/// </summary>
public class DailyBonusStatus : JSONSupport {
    public bool nowNextDay;
    public int todayDay;

    public DailyBonusStatus() {
    }

    public override void fromJSON(JSONObject obj) {
        nowNextDay = obj.getBool ("nowNextDay");
        todayDay = obj.getInt ("days");
    }
}

public class DailyBonusGift : JSONSupport {
    public Booster boosterId;
    public int quantity;

    public DailyBonusGift() {
    }

    public override void fromJSON(JSONObject obj) {
        if (obj.hasKey("boosterId")) {
            int serverBoosterId = obj.getInt ("boosterId");
            boosterId = BoosterManager.Instance.getBoosterByServerId (serverBoosterId);
        }
        quantity = obj.getInt ("quantity");
    }
}

public class DailyBonusReward : JSONSupport {
    public DailyBonusStatus status;
    public DailyBonusGift gift;

    public DailyBonusReward() {
    }

    public override void fromJSON(JSONObject obj) {
        status = JSONObject.read<DailyBonusStatus> (obj.getObject ("dailyBonusStatus"));
        gift = JSONObject.read<DailyBonusGift> (obj.getObject ("gift"));
    }
}
