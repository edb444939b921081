/*
 * One pending payment from the player JSON, with productId read from the pid key.
 */
using UnityEngine;

public class PendingPayment : JSONSupport {

    public string productId;
    public string paymentId;

    public PendingPayment() {

    }

    public override void fromJSON(JSONObject obj) {
        productId = obj.getString ("pid");
        paymentId = obj.getString ("paymentId");
    }
}
