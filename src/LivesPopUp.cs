/*
 * Offers ways to get more lives: ask friends, refill for coins, or watch a rewarded video.
 * createPopUp picks a mode from LifeManager and RewardedAds and applies a title and layout once
 * the popup is open. Each button raises its own signal and then hides the popup. When the
 * refill-lives tutorial is due, Awake forces a fade-in, and Start switches to the no-video layout
 * and launches the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class LivesPopUp : PopUp 
{
	[Header("LivesPopUp config")]
	public List<CandyButton> askFriendsButtons;
	public List<CandyButton> refillButtons;
	public List<CandyButton> rewardButtons;
	public Layout layoutModes;

	[Header("Tutorial")]
	public GameObject tutorialRefill;
	bool _refill_tutorial = false;
	public CallbackVoid hookRefillLives;

	[Serializable]
	public class Layout : MultipleLayouts<Mode> {}

	public enum Mode 
	{
		Full,Unlimited, NotFullVideo, NotFullNoVideo
	}

	[NonSerialized] public SignalVoid signalAskLivesClick = new SignalVoid();
	[NonSerialized] public SignalVoid signalRefillLivesClick = new SignalVoid();
	[NonSerialized] public SignalVoid signalShowRewardedClick = new SignalVoid();

	public override void Awake()
	{
		// The flag is reset first so that only the tutorial case forces a fade-in, and it is set
		// before base.Awake() runs.
		popUpHolder.forceFadeIn = false;
		// ExecuteInEditMode lets Awake run in the editor, and this guard keeps the tutorial check
		// to play mode only.
		if (Application.isPlaying)
		{
			_refill_tutorial = Tutorial_RefillLives.isTimeToShow();
			if (_refill_tutorial)
			{
				popUpHolder.forceFadeIn = true;
			}
		}
		base.Awake();
	}

	void Start () 
	{		
		foreach (CandyButton button in askFriendsButtons)
		{
			button.signalOnClick.AddListener(onAskFriendsClick);
		}

		foreach (CandyButton button in refillButtons)
		{
			// Every refill button shows the coin price of the same refill product.
			InnerProduct product = LifeManager.Instance.refillLivesProduct;
			button.setCoinsQuantity(product.coinsPrice);

			button.signalOnClick.AddListener(onRefillClick);
		}

		foreach (CandyButton button in rewardButtons)
		{
			button.signalOnClick.AddListener(onRewardedClick);
		}			

		if (_refill_tutorial)
		{
			// The tutorial overrides the layout to NotFullNoVideo regardless of the current lives
			// state.
			layoutModes.layout = Mode.NotFullNoVideo;
			Tutorial_RefillLives.showRefillLivesTutorial(this);
		}  
	}

	void onAskFriendsClick()
	{
		if (!hideStarted)
		{
			signalAskLivesClick.Invoke();
			hide();
		}
	}

	void onRefillClick()
	{
		if (!hideStarted)
		{
			// A set hook replaces the refill signal rather than adding to it, so only one of the
			// two ever runs.
			if (hookRefillLives != null)
			{
				hookRefillLives();
			}
			else
			{
				signalRefillLivesClick.Invoke();
			}

			hide ();
		}
	}

	private void onRewardedClick()
	{
		if (!hideStarted)
		{	
			signalShowRewardedClick.Invoke();
			hide();
		}
	}

	private void setMode(Mode mode)
	{
		// Unlimited gets its own title; the other three modes share "Get more lives" and differ
		// only in layout.
		switch (mode)
		{
		case Mode.Full:
			title = Translation._("Get more lives");
			break;
		case Mode.Unlimited:
			title = Translation._("Lives");
			break;
		case Mode.NotFullNoVideo:
			title = Translation._("Get more lives");
			break;
		case Mode.NotFullVideo:
			title = Translation._("Get more lives");
			break;
		}

		layoutModes.layout = mode;
	}

	private static Mode getCurrentMode()
	{
		LifeManager life_manager = LifeManager.Instance;
		// The checks run in priority order: unlimited wins even if lives are also full, and video
		// availability is checked only when lives are neither unlimited nor full.
		if (life_manager.isUnlimitedLives ())
		{
			return LivesPopUp.Mode.Unlimited;
		}
		else if (life_manager.isFullLife())
		{
			return LivesPopUp.Mode.Full;				
		}
		else
		{
			if (RewardedAds.Instance.canShow())
			{
				return LivesPopUp.Mode.NotFullVideo;
			}
			else		
			{
				return LivesPopUp.Mode.NotFullNoVideo;
			}
		}
	}

	public static void createPopUp(GameScene parent, PopUp.Callback<LivesPopUp> callback)
	{
		openPopUp<LivesPopUp>(parent, "LivesPopUp", delegate(LivesPopUp popup) 
		{
			popup.setMode(getCurrentMode());
			callback(popup);
		});
	}
}
