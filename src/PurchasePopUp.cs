/*
 * Shows the outcome of a purchase. init fills in the title, product icon, quantity text and status
 * sprites from Params, and hooks up the continue button, which raises signalContinueClick and
 * hides. createPopUp calls init before the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasePopUp : PopUp
{
	public GGButton continueButton;
	public UI2DSprite purchaseIcon;
	public CandyLabel purchaseLabel;
	public UI2DSprite purchaseStatusBackground;
	public UI2DSprite purchaseStatusIcon;
	public CandyLabel purchaseStatusLabel;

	[NonSerialized][Header("PurchasePopUp config")]
	public SignalVoid signalContinueClick = new SignalVoid();

	public List<Sprite> purchaseIconSprites = new List<Sprite>();
	public List<Sprite> purchaseStatusAllBackgrounds = new List<Sprite>();
	public List<Sprite> purchaseStatusAllIcons = new List<Sprite>();

	public class Params
	{
		public Status status;
		public PaymentConfirmationInfo info;
	}

	public enum Status
	{
		Success, Fail
	}

	private void init(Params my_params)
	{
		if (my_params.status == Status.Success)	
		{
			title = Translation._("Purchase success!");		
		}
		else
		{
			title = Translation._("Purchase failed!");	
		}

		// The icon enum is cast to an int and used as an index, so the sprite list must follow the
		// enum order.
		purchaseIcon.sprite2D = purchaseIconSprites[(int)my_params.info.icon];

		// "+0" is kept when the matching success or fail label is null. Otherwise the label is
		// translated with added_count replaced by the quantity; for example, quantity 5 fills in
		// "5".
		string label_added_string = "+0";
		if (my_params.status == Status.Success)	
		{
			if (my_params.info.successLabel != null)
			{
				label_added_string = Translation._(my_params.info.successLabel, new Dictionary<string, string>
					{{ "added_count", my_params.info.quantity.ToString() },});
			}
		}
		else
		{
			if (my_params.info.failLabel != null)
			{
				label_added_string = Translation._(my_params.info.failLabel, new Dictionary<string, string>
					{{ "added_count", my_params.info.quantity.ToString() },});
			}
		}					
		purchaseLabel.text = label_added_string;

		string main_string = string.Empty;		
		// Index 0 means success and 1 means failure; it selects from both the background and icon
		// lists, so each list needs at least two entries.
		int status_index = 0;
		if (my_params.status == Status.Success)	
		{
			main_string = Translation._("Purchase success!");
		}
		else
		{
			status_index = 1;
			main_string = Translation._("Purchase failed!");
		}
		purchaseStatusLabel.text = main_string;
		purchaseStatusBackground.sprite2D = purchaseStatusAllBackgrounds[status_index];
		purchaseStatusIcon.sprite2D = purchaseStatusAllIcons[status_index];

		// The listener is added inside init, so calling init more than once would attach it again.
		continueButton.signalOnClick.AddListener(onContinueButtonClick);		
	}

	private void onContinueButtonClick()
	{
		signalContinueClick.Invoke();
		hide();
	}

	public static void createPopUp(GameScene parent, Params my_params, PopUp.Callback<PurchasePopUp> callback)
	{
		openPopUp<PurchasePopUp>(parent, "PurchasePopUp", delegate(PurchasePopUp popup) 
			{
				popup.init(my_params);
				callback(popup);
			});
	}
}
