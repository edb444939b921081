/*
 * Describes what can be bought: coin-priced InnerProduct items for boosters, life refills and
 * changing a question, plus store products registered under USD prices. ProductId holds the
 * product ids and builds booster offers on first request. It caches one list of four quantity
 * tiers and one BoosterInfo per booster in static dictionaries. PaymentConfirmationInfo carries
 * the icon, quantity and labels for a finished purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Labels may hold an {added_count} token, as the booster labels and the promo confirmations do.
/// </summary>
public class PaymentConfirmationInfo
{
    public enum Icon
    {
        Booster_Bomb,
        Booster_DoubleChance,
        Booster_ExtraTime,
        Booster_SkipQuestion,
        Booster_Box_King_Boxes,
        Booster_Box_X_Ray,
        Coins
    }

    public Icon icon = Icon.Coins;
    public int quantity = 0;
    public string successLabel = string.Empty;
    public string failLabel = string.Empty;
}

/// <summary>
/// An item paid in coins; serverId names it to the server, and customEndpoint stays null unless
/// set.
/// </summary>
public class InnerProduct
{
    public string serverId = string.Empty;
    public int coinsPrice = 0;
    public PaymentCategory category;
    public ApiPaymentsCustomPayment customEndpoint = null;
    public PaymentConfirmationInfo confirmationInfo = null;
}

/// <summary>
/// Serializable subclass of UnityEvent&lt;InnerProduct&gt;, the form Unity needs to show a generic
/// event in the Inspector.
/// </summary>
[System.Serializable]
public class SignaInnerProduct : UnityEngine.Events.UnityEvent<InnerProduct> { }

public class ProductId
{
    //In-App Alias
    public const string InApp_Coins10 = "coins_10";
    public const string InApp_Coins20 = "coins_20";
    public const string InApp_Coins55 = "coins_55";
    public const string InApp_Coins110 = "coins_110";
    public const string InApp_Coins260 = "coins_260";
    public const string InApp_Coins510 = "coins_510";
    public const string InApp_Coins1300 = "coins_1300";

    public const string InApp_WeekendSale = "weekend_sale";
    public const string InApp_WeekendSale2 = "weekend_sale_2";
    public const string InApp_WeekendSale3 = "weekend_sale_3";

    public const string InApp_StarterPack = "starter_pack_6";

    /// <summary>
    /// Static caches filled on first request and never cleared, so they outlive relogin of the
    /// managers.
    /// </summary>
    private static Dictionary<Booster, List<InnerProduct>> _booster_purchases = new Dictionary<Booster, List<InnerProduct>>();
    private static Dictionary<Booster, BoosterInfo> _booster_infos = new Dictionary<Booster, BoosterInfo>();

    /// <summary>
    /// Returns the cached list itself, so changes made by one caller are seen by the next. A
    /// booster with no case gets null, and that null is cached.
    /// </summary>
    public static List<InnerProduct> getBoosterPurhcases(Booster booster)
    {
        if (!_booster_purchases.ContainsKey(booster))
        {
            _booster_purchases.Add (booster, createBoosterPurchases(booster));
        }
        return _booster_purchases[booster];
    }
    /// <summary>
    /// Same caching as above; an unhandled booster gets a BoosterInfo with only booster set.
    /// </summary>
    public static BoosterInfo getBoosterInfo(Booster booster)
    {
        if (!_booster_infos.ContainsKey(booster))
        {
            _booster_infos.Add(booster, createBoosterInfo(booster));
        }
        return _booster_infos[booster];
    }

    /// <summary>
    /// Each read builds a new object priced at PriceList.ChangeCategory, so callers never share
    /// one; the two refill products below work the same way.
    /// </summary>
    public static InnerProduct ChangeQuestion
    {
        get
        {
            return new InnerProduct()
            {
                serverId = "change_question",
                coinsPrice = PriceList.ChangeCategory,
                category = PaymentCategory.Wheel
            };
        }
    }

    public static InnerProduct RefillLivesSmall
    {
        get
        {
            return new InnerProduct()
            {
                serverId = "refill_lives_small",
                coinsPrice = PriceList.Lives_Refill_Half,
                category = PaymentCategory.Lives
            };
        }
    }

    public static InnerProduct RefillLivesFull
    {
        get
        {
            return new InnerProduct()
            {
                serverId = "refill_lives",
                coinsPrice = PriceList.Lives_Refill_Full,
                category = PaymentCategory.Lives
            };
        }
    }

    public static InAppProduct getInAppProduct(string id)
    {
        return PaymentProvider.Instance.getProduct(id);
    }

    /// <summary>
    /// Registers each of the eleven store ids with a USD price; these are the same ids
    /// PaymentsManager looks up.
    /// </summary>
    public static void initInApps(PaymentProvider provider)
    {
        provider.addProduct(InApp_Coins10, InAppProduct.create(0.99m, "USD"));
        provider.addProduct(InApp_Coins20, InAppProduct.create(1.99m, "USD"));
        provider.addProduct(InApp_Coins55, InAppProduct.create(4.99m, "USD"));
        provider.addProduct(InApp_Coins110, InAppProduct.create(9.99m, "USD"));
        provider.addProduct(InApp_Coins260, InAppProduct.create(20.99m, "USD"));
        provider.addProduct(InApp_Coins510, InAppProduct.create(39.99m, "USD"));
        provider.addProduct(InApp_Coins1300, InAppProduct.create(99.99m, "USD"));

        provider.addProduct(InApp_WeekendSale, InAppProduct.create(1.99m, "USD"));
        provider.addProduct(InApp_WeekendSale2, InAppProduct.create(4.99m, "USD"));
        provider.addProduct(InApp_WeekendSale3, InAppProduct.create(9.99m, "USD"));

        provider.addProduct(InApp_StarterPack, InAppProduct.create(5.99m, "USD"));
    }


    //Private

    private static InnerProduct createBoosterProduct(BoosterInfo info, string server_id, int base_price, int price_coef, int quanity)
    {
        // The price is coef times base minus one, and the id gets an "_x" quantity suffix.
        // Example: Bomb base 10 with coef 5 and quantity 9 gives 49 coins under "bomb_x9".
        return new InnerProduct()
        {
            confirmationInfo = info.createConfirmation(quanity),
            category = PaymentCategory.Boosters,
            coinsPrice = price_coef * base_price - 1,
            serverId = server_id + "_x" + quanity
        };
    }

    /// <summary>
    /// Four tiers with (coef, quantity) of (1, 1), (2, 3), (5, 9) and (9, 18). For Bomb that is 9,
    /// 19, 49 and 89 coins for 1, 3, 9 and 18 bombs, so larger packs cost less per booster.
    /// </summary>
    private static List<InnerProduct> defineBooster(BoosterInfo info, string server_id, int base_price)
    {
        List<InnerProduct> result = new List<InnerProduct>();

        result.Add(createBoosterProduct(info, server_id, base_price, 1, 1));
        result.Add(createBoosterProduct(info, server_id, base_price, 2, 3));
        result.Add(createBoosterProduct(info, server_id, base_price, 5, 9));
        result.Add(createBoosterProduct(info, server_id, base_price, 9, 18));

        return result;
    }

    /// <summary>
    /// Fetches the cached BoosterInfo first, so every tier's confirmation is built from the same
    /// info.
    /// </summary>
    private static List<InnerProduct> createBoosterPurchases(Booster booster)
    {
        BoosterInfo info = getBoosterInfo(booster);
        switch (booster)
        {
            case Booster.Bomb:
                return defineBooster(info, "bomb", PriceList.BoosterBase_Bomb);

            case Booster.DoubleChance:
                return defineBooster(info, "doublechance", PriceList.BoosterBase_DoubleChance);

            case Booster.ExtraTime:
                return defineBooster(info, "extratime", PriceList.BoosterBase_ExtraTime);

            case Booster.SkipQuestion:
                return defineBooster(info, "skip", PriceList.BoosterBase_Skip);

            case Booster.Box_King_Boxes:
                return defineBooster(info, "start_boxes", PriceList.StartingBoosterBase_Boxes);

            case Booster.Box_X_Ray:
                return defineBooster(info, "start_xray", PriceList.StartingBoosterBase_XRay);
        }
        return null;
    }

    /// <summary>
    /// Titles and descriptions go through Translation, while the purchase labels stay untranslated
    /// and keep the {added_count} token.
    /// </summary>
    private static BoosterInfo createBoosterInfo(Booster booster)
    {
        BoosterInfo info = new BoosterInfo();
        info.booster = booster;
        switch (booster)
        {
            case Booster.Bomb:
                info.title = Translation._("Bomb");
                info.description = Translation._("The bomb will remove two wrong answers");
                info.purchaseLabel = "+{added_count} Bomb";
                break;

            case Booster.DoubleChance:
                info.title = Translation._("Double Chance");
                info.description = Translation._("You will have two chances to find the correct answer");
                info.purchaseLabel = "+{added_count} Double Chance";
                break;

            case Booster.ExtraTime:
                info.title = Translation._("Extra time");
                info.description = Translation._("You will get extra 5 seconds of time at the game level");
                info.purchaseLabel = "+{added_count} Extra time";
                break;

            case Booster.SkipQuestion:
                info.title = Translation._("Skip question");
                info.description = Translation._("You can skip any boring question at the game level");
                info.purchaseLabel = "+{added_count} Skip question";
                break;

            case Booster.Box_King_Boxes:
                info.title = Translation._("King Box");
                info.description = Translation._("Two chests will be highlighted. In one of them, you will find the crown");
                info.purchaseLabel = "+{added_count} King Boxes";
                break;

            case Booster.Box_X_Ray:
                info.title = Translation._("X-rays");
                info.description = Translation._("You will see what are under all the chests. It will help  to find the crown");
                info.purchaseLabel = "+{added_count} X-rays";
                break;
        }
        return info;
    }
}
