/*
 * Writes each analytics event as a "[Statistics2]" line to the Unity console. It overrides every
 * Provider method without calling base, so its own redirect list never receives anything. Printed
 * values come from plain string concatenation, so objects such as the price or the tutorial state
 * appear through their ToString text.
 */
using UnityEngine.Purchasing;
using UnityEngine;

public class Statistics2_Log : Statistics2.Provider
{
    public Statistics2_Log()
    {
    }
    public override void setUserData(Statistics2.UserData data)
    {
        // Reads fields of data directly, so a null UserData, as init sends when no context was
        // set, throws here.
        Debug.Log("[Statistics2] setUserData " + data.playerId + " lev=" + data.level + " launch=" + data.launch);
    }
    public override void logLevelUp(int new_level)
    {
        Debug.Log("[Statistics2] logLevelUp " + new_level);
    }
    public override void logRealMoneyPaymentCancel(string productId, InAppPrice price, string category)
    {
        Debug.Log("[Statistics2] logRealMoneyPaymentCancel " + productId + " " + price + " category=" + category);
    }
    public override void logRealMoneyPayment(string transactionId, string productId, InAppPrice price, string category, Product full_inapp_product)
    {
        // Only the product, price and category are printed; the transaction id and the product
        // object are left out.
        Debug.Log("[Statistics2] logRealMoneyPayment " + productId + " " + price + " category=" + category);
    }
    public override void logInnerMoneyPayment(string product_id, int product_quantity, int price_amount, string price_currency_id, string category)
    {
        // product_quantity is not part of the line.
        Debug.Log("[Statistics2] logInnerMoneyPayment " + product_id + " " + price_amount + " currency=" + price_currency_id + " category=" + category);
    }
    public override void logFlowPoint(string category, string name)
    {
        Debug.Log("[Statistics2] logFlowPoint " + category + " " + name);
    }
    public override void logTutorialStart(string tutorial_id)
    {
        Debug.Log("[Statistics2] logTutorialStart " + tutorial_id);
    }
    public override void logTutorialFinish(string tutorial_id, TutorialState state)
    {
        Debug.Log("[Statistics2] logTutorialFinish " + tutorial_id + " " + state);
    }
    public override void logLevelLose(int level)
    {
        Debug.Log("[Statistics2] logLevelLose " + level);
    }
    public override void logLevelWin(int level)
    {
        Debug.Log("[Statistics2] logLevelWin " + level);
    }
}
