/*
 * Lazily created shared instance for the payment endpoints: inner-currency purchases, payment ids
 * for store products, transaction checks and accepting pending payments. Replies that carry player
 * data are applied through Api.Instance. init registers restoreProduct with PaymentsManager, which
 * chains getPaymentId and isTransactionFinished for pending payments and only logs the outcome.
 */
using UnityEngine;


public class ApiPayments {

    private static ApiPayments _instance = null;

    public ApiPayments() {

    }

    /// <summary>
    /// The callback takes (error, success). A product with customEndpoint skips the server and
    /// always reports error false. The server path reports (true, false) when the request fails,
    /// and otherwise (false, the reply's success flag).
    /// </summary>
    public void performInnerPayment(InnerProduct product, CallbackInnerPayment callback) {
        if (product.customEndpoint != null) {
            product.customEndpoint (product, delegate(bool success) {
                callback (false, success);
            });
        } else {
            JSONObject obj = JSONObject.createEmpty ();
            obj.set ("productId", product.serverId);
            Api.Instance.apiAuthRequest ("/play/eco/inner_payment/", obj, delegate(bool success, JSONType json) {
                if (!success) {
                    callback(true, false);
                    return;
                }

                JSONObject data = json.toObject ();
                Api.Instance.updatePlayerFromResponse (data);
                bool success_flag = data.getBool("success");
                callback(false, success_flag);
            }, false);
        }
    }

    public void getPaymentId(InAppProduct product, CallbackPaymentId callback) {
        JSONObject obj = JSONObject.createEmpty ();
        // The product id goes into the URL path, and the request body is empty.
        Api.Instance.apiAuthRequest ("/play/eco/product/" + product.id + "/payment_id/", obj, delegate(bool success, JSONType json) {
            if (!success) {
                callback(false, null);
                return;
            }

            JSONObject data = json.toObject ();
            callback (true, JSONObject.read<PaymentId> (data));
        }, false);
    }

    /// <summary>
    /// A failed request reports Processing, not Failed. Otherwise alreadyPurchased takes precedence
    /// over success, so a reply with both set yields AlreadyPurchased.
    /// </summary>
    public void isTransactionFinished(PaymentsManager.PaymentResult payment_result, CallbackTransactionStatus callback) {
        JSONObject obj = JSONObject.createEmpty ();
        obj.set ("paymentId", payment_result.paymentId);
        obj.set ("transactionId", payment_result.transactionId);
        Api.Instance.apiAuthRequest ("/play/eco/check_transaction/", obj, delegate(bool success, JSONType json) {
            if (!success) {
                callback(true, TransactionStatus.Processing);
            } else {
                JSONObject data = json.toObject ();
                bool success_flag = data.getBool("success");
                bool already_purchased = data.getBool("alreadyPurchased");

                // The player is replaced only when the reply includes playerUpdated.
                if (data.hasKey("playerUpdated")) {
                    Player player = JSONObject.read<Player>(data.getObject("playerUpdated"));
                    Api.Instance.updatePlayer(player);
                }

                if (already_purchased) {
                    callback(true, TransactionStatus.AlreadyPurchased);
                } else if (success_flag) {
                    callback(true, TransactionStatus.Success);
                } else {
                    callback(true, TransactionStatus.Failed);
                }

                // Confirmation runs for every status the server returns, after the callback.
                // Revenue is logged only when success is true and the result has a product.
                PaymentsManager.Instance.confirmProduct(payment_result);

                if (payment_result.product != null && success_flag) {
                    Statistics2.logRealMoneyPayment(payment_result.transactionId, payment_result.product.id,
                        payment_result.product.price, payment_result.category.ToString(), payment_result.storeProduct);
                }
            }

        }, false);
    }

    public void acceptPaymentId(PendingPayment payment_info, CallbackSuccess callback) {
        JSONObject obj = new JSONObject ();
        obj.set ("paymentId", payment_info.paymentId);
        // Player data from the reply is applied before the callback, which receives only the
        // request's success flag.
        Api.Instance.apiAuthRequest ("/play/eco/accept_payment/", obj, delegate(bool success, JSONType json) {
            JSONObject data = json.toObject ();
            Api.Instance.updatePlayerFromResponse (data);
            callback (success);
        }, false);
    }

    /// <summary>
    /// For a pending payment, fetches a fresh payment id, stores its long form on the result, then
    /// checks the transaction. If the id request fails, nothing further happens.
    /// </summary>
    private void restoreProduct(PaymentsManager.PaymentResult product) {
        getPaymentId (product.product, delegate(bool success, PaymentId payment_id) {
            if (success) {
                product.paymentId = payment_id.longId;
                isTransactionFinished(product, delegate(bool server_success, TransactionStatus status) {
                    Debug.Log("Restore result=" + server_success + ", " + status);
                });
            }
        });
    }

    public void init() {
        PaymentsManager.Instance.setPendingCallback(restoreProduct);
    }

    public static ApiPayments Instance {
        get {
            if (ApiPayments._instance == null) {
                ApiPayments._instance = new ApiPayments ();
            }
            return ApiPayments._instance;
        }
    }

    public delegate void CallbackInnerPayment (bool error, bool success);
    public delegate void CallbackPaymentId (bool success, PaymentId payment_id);
    public delegate void CallbackTransactionStatus (bool success, TransactionStatus status);

    public enum TransactionStatus {
        Unknown,
        Success,
        Failed,
        Processing,
        AlreadyPurchased
    }

    /// <summary>
    /// Reply of getPaymentId, with longId from paymentId and shortId from shortPaymentId.
    /// </summary>
    public class PaymentId : JSONSupport {
        public string longId;
        public string shortId;

        public PaymentId () {}

        public override void fromJSON(JSONObject obj) {
            longId = obj.getString ("paymentId");
            shortId = obj.getString ("shortPaymentId");
        }
    };
}
