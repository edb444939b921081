/*
 * Builds the coin-pack shop list from the player's recent payments, registers confirmation info
 * (icon, coin count, labels) for every coin and promo product, and runs purchases. A purchase
 * first asks ApiPayments for a server payment id, then passes that id to PaymentProvider for the
 * store flow, and reports a PaymentResult through the caller's callback. confirmProduct later
 * hands the store product back to PaymentProvider.confirmPayment. The confirmation map belongs to
 * the instance, so after relogin discards the singleton, init has to run again on the new one.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using devtodev.analytics.storethirdparty;

public class PaymentsManager
{
    #region 'Singleton' implements

    private static PaymentsManager instance;

    #endregion

    /// <summary>
    /// Parallel arrays: position n of inAppIds is sold for the coin count at position n of
    /// coinsQuantity, and the Offer_ arrays below hold these positions.
    /// </summary>
    private string[] inAppIds = new string[] {ProductId.InApp_Coins10
        ,ProductId.InApp_Coins20
        ,ProductId.InApp_Coins55
        ,ProductId.InApp_Coins110
        ,ProductId.InApp_Coins260
        ,ProductId.InApp_Coins510
        ,ProductId.InApp_Coins1300};
    private int[] coinsQuantity = new int[] {PriceList.BuyCoins1
        ,PriceList.BuyCoins2
        ,PriceList.BuyCoins5
        ,PriceList.BuyCoins10
        ,PriceList.BuyCoins21
        ,PriceList.BuyCoins40
        ,PriceList.BuyCoins100};

    /// <summary>
    /// Each offer is five positions into the two arrays above, shown in order; the slot a pack
    /// lands in, not its own position, decides its label and icon. Default and SmallPurchases
    /// differ only in the first slot, and BigPurchases is SmallPurchases shifted one pack larger.
    /// </summary>
    private int[] Offer_Default = { 0, 2, 3, 4, 5 };
    private int[] Offer_SmallPurchases = { 1, 2, 3, 4, 5 };
    private int[] Offer_BigPurchases = { 2, 3, 4, 5, 6 };

    /// <summary>
    /// Indexes outside 0..6 throw IndexOutOfRangeException from the arrays.
    /// </summary>
    private CoinsPurchase getPurchase(int index)
    {
        return new CoinsPurchase()
        {
            coinsQuantity = coinsQuantity[index],
            product = PaymentProvider.Instance.getProduct(inAppIds[index])
        };
    }

    /// <summary>
    /// Discounts are measured against the price per coin of position 0, whether or not the offer
    /// includes it. Slots 0 and 1 always get discount 0; slot 2 is MostPopular, and slot 4 is
    /// BestOffer with the special label. Example: with 0.99 for 10 coins the base is 0.099 per
    /// coin; 9.99 for 110 coins is 0.0908 per coin, and 1 - 0.0908/0.099 ≈ 0.083 rounds to 8
    /// percent.
    /// </summary>
    private List<CoinsPurchase> getPurchaseList(int[] indexes)
    {
        List<CoinsPurchase> result = new List<CoinsPurchase>();
        CoinsPurchase basePurchase = getPurchase(0);
        float baseCost = (float)basePurchase.product.price.amount / basePurchase.coinsQuantity;
        for(int i = 0; i < indexes.Length; i++)
        {
            CoinsPurchase purchase = getPurchase(indexes[i]);
            if (i == 2)
            {
                purchase.offer = CoinsPurchase.Offer.MostPopular;
            }
            else if(i == 4)
            {
                purchase.offer = CoinsPurchase.Offer.BestOffer;
                purchase.specialLabel = true;
            }

            int discount = 0;
            if (i >= 2)
            {
                float costForCoin = (float)purchase.product.price.amount / purchase.coinsQuantity;
                float discountQuantity = 1f - costForCoin / baseCost;
                discount = Mathf.RoundToInt(discountQuantity * 100f);
            }
            purchase.discount = discount;
            // The icon comes from the slot number 0..4, so the same pack can show a different icon
            // in another offer.
            purchase.purchaseIcon = (CoinsPurchase.Image)i;

            result.Add(purchase);
        }
        return result;
    }

    /// <summary>
    /// Keyed by product id; Add throws on a repeated id, so each product can be registered once per
    /// instance.
    /// </summary>
    private Dictionary<string, PaymentConfirmationInfo> inapp_confirmation = new Dictionary<string, PaymentConfirmationInfo>();
    public void registerConfirmationInfo(InAppProduct product, PaymentConfirmationInfo info)
    {
        inapp_confirmation.Add(product.id, info);
    }
    public PaymentConfirmationInfo getConfirmationInfo(InAppProduct product)
    {
        return getConfirmationInfo(product.id);
    }
    /// <summary>
    /// Returns null for ids that were never registered.
    /// </summary>
    public PaymentConfirmationInfo getConfirmationInfo(string product_id)
    {
        if (inapp_confirmation.ContainsKey(product_id))
            return inapp_confirmation[product_id];
        return null;
    }

    /// <summary>
    /// The success label keeps the {added_count} token as literal text; the fail label shows a gain
    /// of zero.
    /// </summary>
    private void createPromoConfirmation(int coins, string product_id)
    {
        PaymentConfirmationInfo info = new PaymentConfirmationInfo();
        info.icon = PaymentConfirmationInfo.Icon.Coins;
        info.quantity = coins;
        info.failLabel = "+0";
        info.successLabel = "+{added_count} coins";
        registerConfirmationInfo(ProductId.getInAppProduct(product_id), info);
    }

    /// <summary>
    /// Registers all seven coin packs, then the starter pack and the three weekend sales, then
    /// starts ApiPayments; a second call on the same instance throws on the first duplicate id.
    /// </summary>
    public void init()
    {
        for (int i = 0; i < inAppIds.Length; i++)
        {
            CoinsPurchase purchase = getPurchase(i);
            registerConfirmationInfo(purchase.product, purchase.confirmationInfo);
        }

        createPromoConfirmation(PriceList.StarterPack_Coins, ProductId.InApp_StarterPack);
        createPromoConfirmation(PriceList.WeekendSale1_Coins, ProductId.InApp_WeekendSale);
        createPromoConfirmation(PriceList.WeekendSale2_Coins, ProductId.InApp_WeekendSale2);
        createPromoConfirmation(PriceList.WeekendSale3_Coins, ProductId.InApp_WeekendSale3);

        ApiPayments.Instance.init();
    }

    /// <summary>
    /// With no player, no history or fewer than five recorded payments, the default offer is kept.
    /// Otherwise the mean of the last five payments picks the offer: 10 or more gives the big one,
    /// below 10 the small one. Example: last five 2, 5, 10, 21, 40 average 15.6, so positions 2..6
    /// are shown.
    /// </summary>
    public List<CoinsPurchase> getCoinsList()
    {
        int[] purchases = Offer_Default;
        Player player = Api.Instance.currentPlayer;
        if (player != null && player.paymentHistory != null)
        {

            List<int> history = player.paymentHistory;
            if (history.Count >= 5)
            {
                List<int> last_five = history.GetRange(history.Count - 5, 5);
                float avg_check = 0;
                foreach (int payment in last_five)
                {
                    avg_check += payment;
                }
                avg_check /= 5;
                if (avg_check >= 10)
                {
                    purchases = Offer_BigPurchases;
                }
                else
                {
                    purchases = Offer_SmallPurchases;
                }
            }
        }
        return getPurchaseList(purchases);
    }

    public int getCoinsBase()
    {
        return PriceList.CoinsFor1;
    }

    public delegate void CallbackPaymentResult(PaymentResult result);
    /// <summary>
    /// Only paymentId and transactionId survive toJSON/fromJSON, as pid and tid; the flags,
    /// products and category are not serialized.
    /// </summary>
    public class PaymentResult : JSONSupport
    {
        public bool canceled;
        public bool canceledNetworkError;
        public string paymentId;
        public string transactionId;
        public UnityEngine.Purchasing.Product storeProduct;
        public InAppProduct product;
        public PaymentCategory category;

        public PaymentResult() : base() { }

        public override JSONObject toJSON()
        {
            JSONObject obj = new JSONObject();
            obj.set("pid", paymentId);
            obj.set("tid", transactionId);
            return obj;
        }
        public override void fromJSON(JSONObject obj)
        {
            paymentId = obj.getString("pid");
            transactionId = obj.getString("tid");
        }
    }

    /// <summary>
    /// Results from a failed or cancelled buy carry no storeProduct, so nothing is confirmed for
    /// them.
    /// </summary>
    public void confirmProduct(PaymentResult result)
    {
        if (result.storeProduct != null)
        {
            PaymentProvider.Instance.confirmPayment(result.storeProduct);
        }
    }

    /// <summary>
    /// Wraps each product that PaymentProvider passes to its pending callback into a successful
    /// PaymentResult; these results carry no paymentId and keep category at its default value.
    /// </summary>
    public void setPendingCallback(CallbackPaymentResult callback)
    {
        PaymentProvider.Instance.setPendingCallback(delegate(InAppProduct product)
            {
                PaymentResult result = new PaymentResult();
                result.canceled = false;
                result.canceledNetworkError = false;
                result.storeProduct = product.storeProduct;
                result.transactionId = PaymentProvider.Instance.getTransactionId(result.storeProduct);
                result.product = product;
                callback(result);
            });
    }

    /// <summary>
    /// Averages up to the five most recent entries of the current player's payment history and
    /// returns 0 for an empty history; the current player must be set. Example: history 1, 3, 5, 7,
    /// 9, 11 skips the first entry and gives (3+5+7+9+11)/5 = 7.
    /// </summary>
    public float getAverageCheck()
    {
        Player player = Api.Instance.currentPlayer;
        int offset = 0;
        int max = player.paymentHistory.Count;
        int count = max;
        if (max > 5)
        {
            offset = max - 5;
            count = 5;
        }

        float avgCheck = 0;
        for (int i = offset; i < max; i++)
        {
            avgCheck += player.paymentHistory[i];
        }

        if (count > 0)
        {
            avgCheck = avgCheck / count;
            return avgCheck;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// The callback runs once. It gets canceled and canceledNetworkError both true when no server
    /// payment id comes back, only canceled when the store purchase fails, and otherwise the ids,
    /// products and category.
    /// </summary>
    public void buyProduct(InAppProduct product, PaymentCategory category, CallbackPaymentResult callback)
    {
        ApiPayments.Instance.getPaymentId(product,
        delegate(bool success, ApiPayments.PaymentId payment_id)
        {
            if (!success || payment_id == null)
            {
                PaymentResult result = new PaymentResult();
                result.canceledNetworkError = true;
                result.canceled = true;
                callback(result);
            }
            else
            {
                // The server's long id is the one passed to the store and stored as paymentId.
                string payment_id_str = payment_id.longId;
                PaymentProvider.Instance.buyProduct(product, payment_id_str,
                    delegate(PaymentProvider.PurchaseResult payment_result)
                    {
                        if (!payment_result.success)
                        {
                            PaymentResult result = new PaymentResult();
                            result.canceled = true;
                            callback(result);
                        }
                        else
                        {
                            PaymentResult result = new PaymentResult();
                            result.canceled = false;
                            result.paymentId = payment_id_str;
                            result.storeProduct = payment_result.storeProduct;
                            result.transactionId = payment_result.transactionId;
                            result.product = product;
                            result.category = category;
                            callback(result);
                        }
                    });
            }
        });
    }


    /// <summary>
    /// Chooses the weekend-sale product from the average check: 4 or more gives the third sale, any
    /// other player with at least one payment the second, and no player or an empty history the
    /// first. Example: history 1, 2 averages 1.5 and gets the second sale.
    /// </summary>
    public InAppProduct getWeekendSale()
    {
        Player player = Api.Instance.currentPlayer;
        int payments = player != null ? player.paymentHistory.Count : 0;
        if (player != null && player.paymentHistory.Count > 0)
        {
            float avgCheck = getAverageCheck();
            if (avgCheck >= 4f)
            {
                return ProductId.getInAppProduct(ProductId.InApp_WeekendSale3);
            }
            else if (payments >= 1)
            {
                return ProductId.getInAppProduct(ProductId.InApp_WeekendSale2);
            }
            else
            {
                return ProductId.getInAppProduct(ProductId.InApp_WeekendSale);
            }
        }
        else
        {
            return ProductId.getInAppProduct(ProductId.InApp_WeekendSale);
        }
    }

    #region 'Singleton' implements
    /// <summary>
    /// Discards the shared instance; the next Instance access builds a new one with an empty
    /// confirmation map.
    /// </summary>
    public static void relogin()
    {
        instance = null;
    }

    public static PaymentsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PaymentsManager();
            }
            return instance;
        }
    }
    #endregion
}
