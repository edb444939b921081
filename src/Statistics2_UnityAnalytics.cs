/*
 * Sends analytics events to Unity Analytics as custom events, using the same four-digit level
 * strings as the Tapjoy provider. Payment events carry category, product and current level but no
 * price, while inner-currency payments add the price amount. Player data sets only the user id.
 * Payment events read the level from Statistics2.userData when they are built, so they need player
 * data set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;

public class Statistics2_UnityAnalytics : Statistics2.Provider
{
    public Statistics2_UnityAnalytics()
    {
    }
    /// <summary>
    /// Zero-pads to four characters; for example, 42 gives "0042" and 12345 stays unchanged.
    /// </summary>
    private string levelIdToString(int id)
    {
        string sid = id.ToString();
        while (sid.Length < 4)
            sid = "0" + sid;
        return sid;
    }
    private string getCurrentLevelStr()
    {
        int lev = Statistics2.userData.level;
        return levelIdToString(lev);
    }

    public override void logRealMoneyPaymentCancel(string productId, InAppPrice price, string category)
    {
        Analytics.CustomEvent("Payment.Cancel",
            new Dictionary<string, object>() {
                { "category", category },
                { "productId", productId },
                { "level", getCurrentLevelStr() }
            }
        );
    }
    public override void logRealMoneyPayment(string transactionId, string productId, InAppPrice price,
        string category, Product full_inapp_product)
    {
        // The transactionId argument and the product object are not sent.
        Analytics.CustomEvent("Payment.Success",
            new Dictionary<string, object>() {
                { "category", category },
                { "productId", productId },
                { "level", getCurrentLevelStr()}
            }
        );
    }
    public override void setUserData(Statistics2.UserData data)
    {
        Analytics.SetUserId(data.playerId);
    }
    public override void logInnerMoneyPayment(string product_id, int product_quantity,
        int price_amount, string price_currency_id, string category)
    {
        // product_quantity and price_currency_id are not sent.
        Analytics.CustomEvent("InnerPayment",
            new Dictionary<string, object>() {
                { "category", category },
                { "productId", product_id },
                { "level", getCurrentLevelStr() },
                { "price", price_amount }
            }
        );
    }
    /// <summary>
    /// The event name is built from its arguments, so each distinct category and name pair becomes
    /// a separate event name. Tutorial events work the same way per tutorial id.
    /// </summary>
    public override void logFlowPoint(string category, string name)
    {
        Analytics.CustomEvent(category + " - " + name);
    }
    public override void logTutorialStart(string tutorial_id)
    {
        Analytics.CustomEvent("Tutorial - " + tutorial_id);
    }
    public override void logTutorialFinish(string tutorial_id, TutorialState state)
    {
        // The state is sent as its enum name.
        Analytics.CustomEvent("Tutorial Finish - " + tutorial_id,
            new Dictionary<string, object>() {
                { "state", state.ToString() }
            }
        );
    }
    public override void logLevelUp(int new_level)
    {
        // Unlike the Tapjoy provider, a level-up is recorded as an event here.
        Analytics.CustomEvent("LevelUp",
            new Dictionary<string, object>() {
                { "level", levelIdToString(new_level)}
            }
        );
    }
    public override void logLevelLose(int level)
    {
        Analytics.CustomEvent("LevelLose",
            new Dictionary<string, object>() {
                { "level", levelIdToString(level)}
            }
        );
    }
    public override void logLevelWin(int level)
    {
        Analytics.CustomEvent("LevelWin",
            new Dictionary<string, object>() {
                { "level", levelIdToString(level)}
            }
        );
    }
}
