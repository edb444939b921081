/*
 * Reports player data, payments, tutorials and level results to Tapjoy, tagging payment events
 * with the current level as a zero-padded string. For real-money payments it also sends Google
 * Play purchase data when getInfo finds it, and then always records a Payment.Success event. The
 * current level is read from Statistics2.userData, so payment events throw if no player data has
 * been set.
 */
using UnityEngine.Purchasing;
using TapjoyUnity;
using UnityEngine;

public class Statistics2_TapJoyBasic : Statistics2.Provider
{
    public Statistics2_TapJoyBasic()
    {
    }
    /// <summary>
    /// Left-pads with zeros to four characters. For example, 7 becomes "0007", 123 becomes "0123",
    /// and 12345 stays unchanged.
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
        // Reads the level that Statistics2.logLevelUp keeps up to date.
        int lev = Statistics2.userData.level;
        return levelIdToString(lev);
    }
    public override void logRealMoneyPaymentCancel(string productId, InAppPrice price, string category)
    {
        Tapjoy.TrackEvent("Payment.Cancel", category, productId, getCurrentLevelStr(), 0);
    }
    public override void logRealMoneyPayment(string transactionId, string productId, InAppPrice price, string category, Product full_inapp_product)
    {
        InAppGooglePlayInfo info = InAppGooglePlayInfo.getInfo(full_inapp_product);

        // When getInfo returns null, only the Payment.Success event below is sent.
        if (info != null)
        {
            Debug.Log("[TapJoy] payment " + productId + " " + info.jsonData + " " + info.signature);

            // Builds the product details from the product metadata. price_amount_micros is the
            // localized price times one million, truncated to long; for example, 0.99 gives
            // 990000.
            JSONObject meta_data = new JSONObject();
            meta_data.set("productId", productId);
            meta_data.set("type", "inapp");
            meta_data.set("price", full_inapp_product.metadata.localizedPriceString);
            meta_data.set("title", full_inapp_product.metadata.localizedTitle);
            meta_data.set("description", full_inapp_product.metadata.localizedDescription);
            meta_data.set("price_amount_micros", (long)(full_inapp_product.metadata.localizedPrice * 1000000));
            meta_data.set("price_currency_code", full_inapp_product.metadata.isoCurrencyCode);

            Tapjoy.TrackPurchaseInGooglePlayStore(
               meta_data.ToString(), info.jsonData, info.signature, category
            );
        }

        Tapjoy.TrackEvent("Payment.Success", category, productId, getCurrentLevelStr(), 0);
    }
    public override void setUserData(Statistics2.UserData data)
    {
        Tapjoy.SetUserID(data.playerId);
        Tapjoy.SetUserLevel(data.level);
    }
    public override void logInnerMoneyPayment(string product_id, int product_quantity, int price_amount, string price_currency_id, string category)
    {
        Tapjoy.TrackEvent("InnerPayment", category, product_id, getCurrentLevelStr(), price_amount);
    }
    public override void logLevelUp(int new_level)
    {
        // A level-up only updates the user level and tracks no event.
        Tapjoy.SetUserLevel(new_level);
    }
    public override void logFlowPoint(string category, string name)
    {
        Tapjoy.TrackEvent(category, name, 0);
    }
    public override void logTutorialStart(string tutorial_id)
    {
        Tapjoy.TrackEvent("Tutorial", tutorial_id, 0);
    }
    public override void logTutorialFinish(string tutorial_id, TutorialState state)
    {
        // The tutorial state is sent as its enum name.
        Tapjoy.TrackEvent("TutorialFinish", tutorial_id, state.ToString(), null, 0);
    }
    public override void logLevelWin(int level)
    {
        string lid = levelIdToString(level);
        Tapjoy.TrackEvent("Level", "Win", lid, null, 0);

        // An extra per-level event is sent only for levels up to 30. For example, level 12 also
        // sends "Level Finish-0012".
        if (level <= 30)
            Tapjoy.TrackEvent("Level Finish-" + lid, 0);
    }
    public override void logLevelLose(int level)
    {
        Tapjoy.TrackEvent("Level", "Lose", levelIdToString(level), null, 0);
    }
}
