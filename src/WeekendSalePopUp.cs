/*
 * Shows the weekend sale offer for the product returned by PaymentsManager and a countdown to its
 * end. Start fills in the coins, jar and third-item quantities and the savings from the product id
 * through the get helpers, and starts the timer. isTimeToShow defines the sale window, and
 * isTimeToShowPopUp adds a tutorial-step check and a minimum gap between automatic displays.
 * showPopUp records the display time, and showSaleIcon adds a countdown button to the games list.
 */
using System;
using UnityEngine;

public class WeekendSalePopUp : PopUp
{
    const string SHOW_POPUP_TIME = "weekend_popup";
    /// <summary>
    /// Minimum gap, in TimeUtils.Now units, between automatic displays that isTimeToShowPopUp
    /// requires.
    /// </summary>
    const int SHOW_POPUP_INTERVAL = 10800;

    [Header("WeekendSalePopUp config")]
    public CandyButton buyButton;
    public CandyLabel labelTimer;
    public CandyLabel labelSave;

    public CandyLabel Label1;
    public CandyLabel Label2;
    public CandyLabel Label3;

    public Transform booster3Icon;
    public Transform lifeIcon;

    public BackwardTimer backwardTimer;

    InAppProduct product;
    /// <summary>
    /// Raised when the payment route finishes, whether or not the purchase succeeded. showPopUp
    /// listens to it.
    /// </summary>
    SignalVoid signalOnPurchaseEnd = new SignalVoid();

    void Start() {
        title = Translation._("Weekend Sale");

        signalOnClose.AddListener(onCloseClick);
        buyButton.signalOnClick.AddListener(onBuyClick);

        product = PaymentsManager.Instance.getWeekendSale();
        Label1.text = getWeekendSaleCoinsQuantity().ToString();
        Label2.text = getWeekendPurchaseJarQuantity();

        // Products with 0 unlimited-lives hours show the striped-booster quantity and icon instead
        // of the lives text and icon.
        if (getWeekendSaleULives() == 0) {
            Label3.text = getWeekendPurchaseStripedQuantity();
            lifeIcon.gameObject.gameObject.SetActive(false);
            booster3Icon.gameObject.gameObject.SetActive(true);
        } else {
            Label3.text = getWeekendSaleULives() + Translation._("hours");
            lifeIcon.gameObject.gameObject.SetActive(true);
            booster3Icon.gameObject.gameObject.SetActive(false);
        }

        InAppPrice price = product.price;
        buyButton.buttonText = price.ToString();

        decimal save_win_coins_percent_value = getWeekendPurchaseSave();
        // The saving shown is price times the product's factor. For a price of 2.00 with
        // "weekend_sale", the factor 1.6 gives 3.20.
        InAppPrice price_with_save = new InAppPrice(price.amount * save_win_coins_percent_value, price.currency);
        labelSave.text = Translation._("You save {price}", new System.Collections.Generic.Dictionary<string, string>() { { "price", price_with_save.ToString() } });

        DateTime date_end = DateTime.Now;
        int weekday = (int)date_end.DayOfWeek;
        int daysToSunday = 7 - weekday; //Так как задано принудительное начало недели с воскресенья
        // DayOfWeek numbers Sunday 0 through Saturday 6, so 7 - weekday reaches the coming Sunday.
        // Thursday (4) adds 3 days. On Sunday no days are added, so the end is the same day.
        if (weekday != (int)DayOfWeek.Sunday) {
            date_end = date_end.AddDays(daysToSunday);
        }
        date_end = date_end.Date + new TimeSpan(22, 0, 0); // конец акции в 22:00

        // Both the countdown here and the icon in showSaleIcon end at Sunday 22:00 local time.
        int time_end = TimeUtils.getTime(date_end);
        backwardTimer.startTimer(time_end);
    }

    public void onBuyClick() {
        if (hideStarted)
        {
            return;
        }
        PaymentRoute.Params args = new PaymentRoute.Params();
        args.category = PaymentCategory.Promo;
        args.product = product;
        // The popup is hidden at once, and the payment callback fires later whatever the success
        // value is.
        parentScene.paymentRoute.startPaymentRoute(args, (bool success) => {
            signalOnPurchaseEnd.Invoke();
        });
        hide();
    }

    public void onCloseClick() {
        if (hideStarted)
        {
            return;
        }
        hide();
    }

    public static void createPopUp(GameScene parent, PopUp.Callback<WeekendSalePopUp> callback) {
        PopUp.openPopUp<WeekendSalePopUp>(parent, "WeekendSalePopUp", callback);
    }

    /// <summary>
    /// Any product id other than the two named ones falls through to the last value in each of
    /// these helpers.
    /// </summary>
    decimal getWeekendPurchaseSave() {
        if (product.id == "weekend_sale")
            return 1.6m;
        if (product.id == "weekend_sale_2")
            return 0.95m;
        return 0.75m;
    }

    string getWeekendPurchaseStripedQuantity() {
        if (product.id == "weekend_sale")
            return "1x";
        return "";
    }

    string getWeekendPurchaseJarQuantity() {
        if (product.id == "weekend_sale")
            return "2x";
        if (product.id == "weekend_sale_2")
            return "3x";
        return "5x";
    }

    int getWeekendSaleCoinsQuantity() {
        if (product.id == "weekend_sale")
            return 10;
        if (product.id == "weekend_sale_2")
            return 50;
        return 100;
    }

    int getWeekendSaleULives() {
        if (product.id == "weekend_sale")
            return 0;
        if (product.id == "weekend_sale_2")
            return 1;
        return 1;
    }

    public static bool isTimeToShow() {
        // Players below tutorial step 6 never see the sale. Otherwise this is true from Friday
        // 20:00 until Sunday 21:59.
        if (Api.Instance.currentPlayer.gameTutorialStep < 6) {
            return false;
        }
        DateTime date_now = DateTime.Now;
        DayOfWeek day_of_week = date_now.DayOfWeek;
        int hour = date_now.Hour;
        //С пятницы 20:00 до воскресенья 22:00
        if (day_of_week == DayOfWeek.Friday && hour >= 20)
            return true;
        if (day_of_week == DayOfWeek.Saturday)
            return true;
        if (day_of_week == DayOfWeek.Sunday && hour < 22)
            return true;
        return false;
    }

    public static bool isTimeToShowPopUp() {
        if (isTimeToShow()) {
            if (Api.Instance.currentPlayer.gameTutorialStep < 7) {
                return false;
            }
            int last_launch = KeyValue.readInt(SHOW_POPUP_TIME, 0);
            int now = TimeUtils.Now;
            // True on the first ever display, when the stored value is the default 0, or once more
            // than SHOW_POPUP_INTERVAL has passed since the last showPopUp.
            int intervals = now - last_launch;
            return (last_launch == 0) ||
                (intervals > SHOW_POPUP_INTERVAL);
        }
        return false;
    }

    public static void showPopUp(GameScene scene, CallbackVoid callback) {
        // Writing the time before opening is what makes isTimeToShowPopUp return false until the
        // interval has passed.
        KeyValue.writeInt(SHOW_POPUP_TIME, TimeUtils.Now);

        createPopUp(scene, (WeekendSalePopUp pop_up) =>{
            // callback is wired to both closing and the end of a purchase.
            pop_up.signalOnClose.AddListener(() =>{
                callback();
            });
            pop_up.signalOnPurchaseEnd.AddListener(() =>{
                callback();
            });
        });
    }

    public static void showSaleIcon(GamesListScene scene) {
        // Computes the same Sunday 22:00 end as Start, so the button's countdown matches the
        // popup's timer.
        DateTime date_end = DateTime.Now;
        int weekday = (int)date_end.DayOfWeek;
        int daysToSunday = 7 - weekday;
        if (weekday != (int)DayOfWeek.Sunday) {
            date_end = date_end.AddDays(daysToSunday);
        }
        date_end = date_end.Date + new TimeSpan(22, 0, 0);

        int time_end = TimeUtils.getTime(date_end);
        scene.saleButton.createSaleButton(Translation._("Sale!"), time_end);
        // The button opens the popup with an empty callback, so the display time is not recorded
        // and no caller is notified.
        scene.saleButton.signalSaleClick.AddListener(() =>{
            createPopUp(scene, (popup) =>{

            });
        });
    }

    public static void hideSaleIcon(GamesListScene scene) {
        scene.saleButton.gameObject.SetActive(false);
    }
}
