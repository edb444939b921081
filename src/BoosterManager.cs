/*
 * Tracks how many of each of six boosters the player owns and prices booster packs. Counts mirror
 * the server's player record, which indexes boosters by a server id, so the manager maps the
 * Booster enum to that id. Using a booster is optimistic: listeners hear the lowered count at
 * once, and the server then confirms the real remainder. On failure the old count is restored and
 * the call is retried after two seconds. The UI reacts through the three signals.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Concrete UnityEvent subclasses, marked serializable, so booster events have a fixed generic
/// type.
/// </summary>
[System.Serializable]
public class SignalBooster : UnityEvent<Booster>
{
}

[System.Serializable]
public class SignalBoosterQuantity : UnityEvent<Booster, int>
{
}

/// <summary>
/// One pack offered in the shop. discount is the whole percent saved per booster against the first
/// pack, and at most one pack per list is flagged popular.
/// </summary>
public class BoosterPurchase
{
    public BoosterInfo boosterInfo;
    public int boosterQuantity;
    public InnerProduct product;
    public int discount;
    public bool isPopular;
}


public class BoosterInfo
{
    public Booster booster;
    public string title;
    public string description;
    public string purchaseLabel;

    /// <summary>
    /// A booster not matched below leaves the icon at its default; success and failure show the
    /// same purchase label.
    /// </summary>
    public PaymentConfirmationInfo createConfirmation(int quantity)
    {
        PaymentConfirmationInfo r = new PaymentConfirmationInfo();

        if (booster == Booster.Bomb)
        {
            r.icon = PaymentConfirmationInfo.Icon.Booster_Bomb;
        }
        else if (booster == Booster.Box_King_Boxes)
        {
            r.icon = PaymentConfirmationInfo.Icon.Booster_Box_King_Boxes;
        }
        else if (booster == Booster.Box_X_Ray)
        {
            r.icon = PaymentConfirmationInfo.Icon.Booster_Box_X_Ray;
        }
        else if (booster == Booster.DoubleChance)
        {
            r.icon = PaymentConfirmationInfo.Icon.Booster_DoubleChance;
        }
        else if (booster == Booster.ExtraTime)
        {
            r.icon = PaymentConfirmationInfo.Icon.Booster_ExtraTime;
        }
        else if (booster == Booster.SkipQuestion)
        {
            r.icon = PaymentConfirmationInfo.Icon.Booster_SkipQuestion;
        }

        r.failLabel = purchaseLabel;
        r.successLabel = purchaseLabel;
        r.quantity = quantity;

        return r;
    }
}


public class BoosterManager  {
    private static BoosterManager instance;

    /// <summary>
    /// Quantity and ServerIdCache are indexed by (int)Booster, so the enum values must run from 0
    /// to BoosterCount-1.
    /// </summary>
    public const int BoosterCount = 6;
	private int[] Quantity;
    /// <summary>
    /// Maps each booster to its index in the server's player.boosters list; ServerIdCache holds the
    /// same ids in an array for lookup by enum value.
    /// </summary>
    private Dictionary<Booster, int> ServerId;
    private int[] ServerIdCache;

    public SignalBooster signalInitiateBoosterBuyPopUp;
    public SignalBoosterQuantity signalBoosterQuantityChanged;
    public SignalBooster signalBoosterUsed;

    private BoosterManager() {
        Quantity = new int[BoosterCount];
        for (int i = 0; i < BoosterCount; ++i) {
            Quantity [i] = 0;
        }

		ServerId = new Dictionary<Booster, int> ();
        ServerId.Add(Booster.Bomb, 0);
        ServerId.Add(Booster.DoubleChance, 1);
        ServerId.Add(Booster.ExtraTime, 2);
        ServerId.Add(Booster.SkipQuestion, 3);
        ServerId.Add(Booster.Box_King_Boxes, 4);
        ServerId.Add(Booster.Box_X_Ray, 5);

        ServerIdCache = new int[BoosterCount];
        signalInitiateBoosterBuyPopUp = new SignalBooster();
        signalBoosterQuantityChanged = new SignalBoosterQuantity();
        signalBoosterUsed = new SignalBooster();

        // Throws if any enum value below BoosterCount is missing from ServerId.
        for (int i = 0; i < BoosterCount; ++i) {
            ServerIdCache[i] = ServerId[(Booster)i];
        }
    }

    public int getBoosterQuantity(Booster booster) {
        return Quantity[(int)booster];
    }

    /// <summary>
    /// Builds one entry per product from ProductId, taking the pack size from the product's
    /// confirmation quantity, then fills in discounts and the popular flag.
    /// </summary>
    public List<BoosterPurchase> getBoosterPrice(Booster booster_id) {
        List<InnerProduct> purchases = ProductId.getBoosterPurhcases(booster_id);
        BoosterInfo baseInfo = ProductId.getBoosterInfo(booster_id);
        List<BoosterPurchase> result = new List<BoosterPurchase>();

        foreach (InnerProduct product in purchases)
        {
            BoosterPurchase purchase = new BoosterPurchase();
            purchase.boosterInfo = baseInfo;
            purchase.boosterQuantity = product.confirmationInfo.quantity;
            purchase.discount = 0;
            purchase.isPopular = false;
            purchase.product = product;
            result.Add(purchase);
        }

        // Coin threshold for the popular flag: PaymentsManager's coins base times its average
        // check.
        float avCoins = PaymentsManager.Instance.getCoinsBase() * PaymentsManager.Instance.getAverageCheck();
        bool addedPopular = false;

        // Starts at 1 because the first pack is the reference price and keeps discount 0. Example:
        // a first pack of 1 booster for 100 coins costs 100 each; a pack of 5 for 450 costs 90
        // each, so 1 - 90/100 = 0.1 gives discount 10.
        for (int i = 1, n = result.Count; i < n; ++i)
        {
            BoosterPurchase basePack = result[0];
            BoosterPurchase pack = result[i];

            float baseUnitPrice = (float)basePack.product.coinsPrice / basePack.boosterQuantity;
            float unitPrice = (float)pack.product.coinsPrice / pack.boosterQuantity;

            float ratio = 1f - unitPrice / baseUnitPrice;
			pack.discount = Mathf.RoundToInt(ratio * 100f);

            // Only the first pack after the reference whose price exceeds the threshold is marked.
            if ((pack.product.coinsPrice > avCoins) && (!addedPopular))
            {
                pack.isPopular = true;
                addedPopular = true;

            }

        }

        // If no pack is above the threshold, the last one is popular.
        if (!addedPopular)
        {
            result[result.Count - 1].isPopular = true;
        }

        return result;
    }

    public void init() {
        updateBoosterQuantity (Api.Instance.currentPlayer);
        Api.Instance.signalPlayerUpdated.AddListener (updateBoosterQuantity);
    }

    /// <summary>
    /// With can_use and stock, the booster is used. With can_use and none left, the buy pop-up
    /// opens if buying is allowed, otherwise the click is only logged. Without can_use, only buying
    /// is offered.
    /// </summary>
    public void onBoosterClick(Booster booster, bool can_use, bool can_buy) {
        if (can_use)
        {
            if (getBoosterQuantity(booster) == 0)
            {
                if (can_buy)
                {
                    openBuyBoosterPopUp(booster);
                }
                else
                {
                    Debug.LogError("Click on zero booster + buy is not allowed " + booster);
                }
            }
            else
            {
                useBooster(booster);
            }
        } else
        {
            if (can_buy)
            {
                openBuyBoosterPopUp(booster);
            }
        }
    }

    /// <summary>
    /// The server's remaining count replaces the local one.
    /// </summary>
    private void onUseSuccess(Booster booster, int new_quantity) {
        int id = (int)booster;
        Quantity[id] = new_quantity;
		signalBoosterQuantityChanged.Invoke(booster, Quantity[id]);
    }

    /// <summary>
    /// Re-sends the unchanged stored count so listeners drop the lowered value shown during the
    /// attempt. After two seconds it re-reads counts from the current player and retries while any
    /// remain.
    /// </summary>
    private void onUseFail(Booster booster) {
        int id = (int)booster;
        signalBoosterQuantityChanged.Invoke(booster, Quantity[id]);

        EachSecond.waitSeconds(2f, () => {
            updateBoosterQuantity(Api.Instance.currentPlayer);
            if (Quantity[id] > 0)
            {
                serverCall(booster);
            }
        });
    }

    private void serverCall(Booster booster) {
        // Box boosters are sent to the server with the is_starting flag set.
        bool is_starting = isStartingBooster(booster);
        int server_id = ServerIdCache[(int)booster];

        ApiBooster.useBooster(server_id, is_starting, (success, result) => {
            if (!success)
            {
                onUseFail(booster);
                return;
            }

            if (result.used)
            {
                onUseSuccess(booster, result.remaining);
            }
            else
            {
                onUseFail(booster);
            }
        });
    }

    /// <summary>
    /// Quantity is not decremented here. Listeners get quantity-1 at once, and the stored count
    /// changes only when the server answers.
    /// </summary>
    private void useBooster(Booster booster)
    {
        int id = (int)booster;
        if (id < Quantity.Length && Quantity[id] > 0) {
			signalBoosterQuantityChanged.Invoke(booster, Quantity[id] - 1);
			signalBoosterUsed.Invoke(booster);

			serverCall(booster);
        } else {
            signalInitiateBoosterBuyPopUp.Invoke(booster);
        }
    }

    private void openBuyBoosterPopUp(Booster booster)
    {
        signalInitiateBoosterBuyPopUp.Invoke(booster);
    }

    private bool isStartingBooster(Booster booster) {
        return booster == Booster.Box_King_Boxes || booster == Booster.Box_X_Ray;
    }

    /// <summary>
    /// Linear search; an unknown id returns Bomb.
    /// </summary>
    public Booster getBoosterByServerId(int server_id) {
        foreach (KeyValuePair<Booster, int> p in ServerId) {
            if (p.Value == server_id) {
                return p.Key;
            }
        }

        return Booster.Bomb;
    }

    public int getServerIdByBooster(Booster booster) {
        return ServerId [booster];
    }
    

    /// <summary>
    /// player.boosters is indexed by server id, and a list too short for an id counts as zero. The
    /// signal fires only for counts that changed.
    /// </summary>
    private void updateBoosterQuantity(Player player) {
        List<int> boosters = player.boosters;

        for (int id = 0; id < BoosterCount; ++id) {
            int server_id = ServerIdCache [id];
            int new_q = 0;
            if (server_id < boosters.Count) {
                new_q = boosters [server_id];
            }

            if (new_q != Quantity [id]) {
                Quantity [id] = new_q;
				signalBoosterQuantityChanged.Invoke((Booster)id, new_q);
            }
        }

    }

    public static BoosterManager Instance {
        get {
            if (instance == null) {
                instance = new BoosterManager ();
            }

            return instance;
        }
    }

    /// <summary>
    /// Dropping the instance makes the next Instance access build a fresh manager with zeroed
    /// counts.
    /// </summary>
    public static void relogin() {
        instance = null;
    }
}
