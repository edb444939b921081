/*
 * Runs a time-limited starter-pack promotion that is available for three days after the player's
 * local creation time. Start fills three booster slots with 3 of each, and shows the store price,
 * a computed "save" amount and a countdown to the end of that window. Buying starts the payment
 * route and hides the popup; purchase completion raises a private signal. showPopUp stores the
 * show time, which isTimeToShowPopUp uses to limit showing to once per 3 hours within the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Timers;
public class StarterPackPopUp : PopUp
{
	[Header("StarterPackPopUp config")]
	public CandyButton buyButton;
	public CandyLabel labelPackTitle;
	public CandyLabel labelTimer;
	public CandyLabel labelPrice;
	public CandyLabel labelSave;

	public BoosterButton booster1;
	public BoosterButton booster2;
	public BoosterButton booster3;

	public BackwardTimer backwardTimer;

	private SignalVoid signalOnPurchaseEnd = new SignalVoid();

	private const string purchase_id = "starter_pack_6";
	/// <summary>
	/// This multiplier applies to the store price; for example, 2.99 gives 2.99 × 1.08 = 3.2292
	/// before InAppPrice formats it.
	/// </summary>
	private static readonly decimal save = 1.08m;
	private const string SHOW_POPUP_TIME = "starter_popup";
	private const int SHOW_POPUP_INTERVAL = 10800;//3*60*60  3 hours
	private const int booster_quantity = 3;
	private const int coins_quantity = 50;
	/// <summary>
	/// The list order maps to booster1, booster2 and booster3.
	/// </summary>
	static private List<Booster> booster_array = new List<Booster>{Booster.Bomb, Booster.DoubleChance, Booster.Box_King_Boxes};

	void Start()
	{
		title = Translation._("Starter Pack");

		signalOnClose.AddListener(onCloseClick);

		buyButton.signalOnClick.AddListener (onBuyClick);

		booster1.quantity = booster_quantity;
		booster1.plusShown = false;
		booster1.booster = booster_array[0];

		booster2.quantity = booster_quantity;
		booster2.plusShown = false;
		booster2.booster = booster_array[1];

		booster3.quantity = booster_quantity;
		booster3.plusShown = false;
		booster3.booster = booster_array[2];

		labelPackTitle.text = coins_quantity + " " + Translation._("coins") + " + " + Translation._("Boosters");

		InAppProduct product = ProductId.getInAppProduct(purchase_id);
		InAppPrice price = product.price;
		labelPrice.text = Translation._("only:") + " " + price.ToString();

		InAppPrice saving_price = new InAppPrice(price.amount * save, price.currency);
		labelSave.text = Translation._("You save {price}", new Dictionary<string, string>{{"price", saving_price.ToString() }});

		int created_time = Api.Instance.currentPlayer.createdLocal;
		int day_seconds = 1 * 24 * 60 * 60 ;
		// The window ends three days after creation; for example, created at 1000 gives 1000 +
		// 259200 = 260200.
		int show_limit4storagesale = created_time + (day_seconds*3);
		backwardTimer.startTimer(show_limit4storagesale);
	}



	public void onBuyClick()
	{
		if (!hideStarted)
		{
			PaymentRoute.Params payment_params = new PaymentRoute.Params();
			payment_params.category = PaymentCategory.Promo;
			payment_params.product = ProductId.getInAppProduct(purchase_id);

			parentScene.paymentRoute.startPaymentRoute(payment_params, 
				delegate(bool success) 
				{
					// The payment callback ignores success, so the purchase-end signal fires
					// whether the payment succeeded or not.
					signalOnPurchaseEnd.Invoke();
				});

			hide();
		}
	}

	public void onCloseClick()
	{
		if (!hideStarted)
		{
			hide();
		}
	}

	public static void createPopUp(GameScene parent, Callback<StarterPackPopUp> callback)
	{
		openPopUp<StarterPackPopUp>(parent, "StarterPackPopUp", callback);
	}

	public static bool isTimeToShow()
	{
		// A negative tutorial step always blocks the promotion.
		if (Api.Instance.currentPlayer.gameTutorialStep < 0)
		{
			return false;
		}


		int created_time = Api.Instance.currentPlayer.createdLocal;
		int day_seconds = 24*60*60;

		int seconds_now = TimeUtils.Now;

		// A creation time of 0 is treated as unknown, and the promotion is not shown.
		if (created_time == 0)
		{
			return false;			
		}

		// Abs makes the check two-sided: for example, now 100000 and created 50000 gives 50000 ≤
		// 259200, which is true.
		int difference_time = Math.Abs(seconds_now - created_time);

		if (difference_time <= (day_seconds * 3))
		{
			return true;
		}

		return false;
	}

	public static bool isTimeToShowPopUp()
	{
		
		if (isTimeToShow())
		{


		// The popup requires tutorial step 1 or higher, which is stricter than the icon's
		// requirement of 0 or higher.
		if (Api.Instance.currentPlayer.gameTutorialStep < 1)
		{
			return false;
		}

		int last_time_of_show = KeyValue.readInt(SHOW_POPUP_TIME, 0);
		int now_time_of_show = TimeUtils.Now;

		int difference_time_popup = now_time_of_show - last_time_of_show;

		// The popup shows if it has never been shown, or if more than 10800 s have passed; for
		// example, last 1000 and now 12000 gives 11000, so it is true.
		if (last_time_of_show == 0 || difference_time_popup > SHOW_POPUP_INTERVAL)
		{
			return true;
		}

		}
		
		return false;
	}
	
	public static void showPopUp(GameScene scene, CallbackVoid callback)
	{
		// The timestamp is saved before the popup opens, so the 3-hour interval counts from each
		// request to show it.
		KeyValue.writeInt(SHOW_POPUP_TIME,TimeUtils.Now);
		createPopUp(scene, delegate(StarterPackPopUp pop_up) 
		{
			// The caller's callback is subscribed to both close and purchase end, so each of those
			// events invokes it.
			pop_up.signalOnClose.AddListener(
				delegate() 
				{
					callback();
				});		

			pop_up.signalOnPurchaseEnd.AddListener(
				delegate() 
				{
					callback();
				});	
		});
	}

	public static void showStarterIcon(GamesListScene scene)
	{
		int created_time = Api.Instance.currentPlayer.createdLocal;
		int day_seconds = 1 * 24 * 60 * 60 ;
		int show_limit4storagesale = created_time + (day_seconds*3);

		scene.saleButton.createSaleButton(Translation._("Starter Pack"), show_limit4storagesale);
		// Tapping the sale button opens the popup with an empty callback, so no completion
		// handling is attached there.
		scene.saleButton.signalSaleClick.AddListener( delegate() {
				createPopUp(scene, delegate(StarterPackPopUp popup) 
					{
				});
			});
	}

	public static void hideStarterIcon(GamesListScene scene)
	{
			// Only the sale button is deactivated; listeners added by showStarterIcon stay
			// attached.
			scene.saleButton.gameObject.SetActive(false);
	}
}
