/*
 * Sends player data, level-ups and real-money payments to devtodev; other events fall through to
 * the base Provider. The SDK is initialized on the first setUserData call, after the user id and
 * level are set, and later calls only update those two values.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine;

public class Statistics2_DevToDev : Statistics2.Provider
{
    private string _app_id;
    private string _app_secret;
    private bool _is_inited;

    public Statistics2_DevToDev(string app_id, string app_secret)
    {
        _app_id = app_id;
        _app_secret = app_secret;
    }
    public override void setUserData(Statistics2.UserData data)
    {
        // Failures are logged to the Unity console instead of propagating. A thrown exception
        // would leave the Statistics2 forwarding loop and skip the providers after this one.
        try
        {
            if (_is_inited)
            {
                DevToDev.Analytics.UserId = data.playerId;
                DevToDev.Analytics.CurrentLevel(data.level);
            }
            else
            {
                DevToDev.Analytics.UserId = data.playerId;
                DevToDev.Analytics.CurrentLevel(data.level);
                DevToDev.Analytics.Initialize(_app_id, _app_secret);
                _is_inited = true;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    public override void logLevelUp(int new_level)
    {
        try
        {
            DevToDev.Analytics.LevelUp(new_level);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }
    }
    public override void logRealMoneyPayment(string transactionId, string productId, InAppPrice price, string category, Product full_inapp_product)
    {
        // Takes the transaction id from the purchased product rather than the transactionId
        // argument and cuts it to 60 characters. The price amount is converted to float.
        string dtd_transaction_id = full_inapp_product.transactionID;
        if (dtd_transaction_id.Length > 60)
            dtd_transaction_id = dtd_transaction_id.Substring(0, 60);
        DevToDev.Analytics.RealPayment(dtd_transaction_id, (float)price.amount, productId, price.currency);
    }
}
