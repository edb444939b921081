/*
 * Full profile of the signed-in player, extending PlayerShort with boosters, payments, referrals,
 * life timers, experience, win and loss counts, and per-category answer stats. fromJSON fills the
 * base fields first and then these.
 */
using System.Collections.Generic;

public class Player : PlayerShort {

    public const int CATEGORIES_COUNT = 6;

    public int launch;
    public List<int> boosters = new List<int>();
    public List<PendingPayment> pendingPayments = new List<PendingPayment>();
    public List<string> referral = new List<string>();
    public List<int> paymentHistory;
    public int unlimitedLifesStartTime;
    public int unlimitedLifesDuration;
    public int created;
    public int createdLocal;
    public int previousLaunch;

    public int experience;
    public int previousLevelExperience;
    public int nextLevelExperience;

    public int gamesWon;
    public int gamesLost;
    public int gameTutorialStep;

    public override void fromJSON(JSONObject obj) {
        base.fromJSON (obj);

        launch = obj.getInt ("launch");
        boosters = JSONArray.readInt (obj.getArray ("booster"));
        pendingPayments = JSONArray.read<PendingPayment> (obj.getArray ("pendingPayments"));
        paymentHistory = JSONArray.readInt (obj.getArray ("paymentHistory"));
        // Server times arrive in milliseconds and are stored as whole seconds by integer division:
        // 3600000 becomes 3600, and 1999 becomes 1.
        unlimitedLifesStartTime = (int)(obj.getLong("ulives_st") / 1000);
        unlimitedLifesDuration = (int)(obj.getLong("ulives") / 1000);
        created = (int)(obj.getLong ("created") / 1000);
        previousLaunch = (int)(obj.getLong ("prev_launch") / 1000);

        // referral keeps its empty default list when the key is absent, while the other arrays
        // take whatever the JSON helpers return.
        JSONArray referral_array = obj.getArray ("referral");
        if (referral_array != null) {
            referral = JSONArray.readString (referral_array);
        }

        experience = obj.getInt ("experience");
        previousLevelExperience = obj.getInt ("prev_experience");
        nextLevelExperience = obj.getInt ("next_experience");
        gamesWon = obj.getInt("c_win");
        gamesLost = obj.getInt("c_lose");
        gameTutorialStep = obj.getInt ("game_tutorial");

        // Exactly CATEGORIES_COUNT entries are read, indexes 0 to 5, each an object whose r and w
        // counts fill stats at the same index.
        JSONArray stats_array = obj.getArray ("stats");
        for (int i = 0; i < Player.CATEGORIES_COUNT; ++i) {
            JSONObject stat = stats_array.getObject (i);
            int right = stat.getInt ("r");
            int wrong = stat.getInt ("w");

            stats[i] = new CategoryStats(right, wrong);
        }
    }

    /// <summary>
    /// Allocated with six default entries at construction, so fromJSON can assign by index.
    /// </summary>
    public CategoryStats[] stats = new CategoryStats[Player.CATEGORIES_COUNT];
}
