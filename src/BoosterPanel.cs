/*
 * Builds a set of booster buttons into fixed widget slots, using the panel type to decide which
 * boosters appear. It sends clicks to BoosterManager, and it re-sends BoosterManager's buy-popup
 * requests as signalOnBoosterBuyClick while enabled. The _buttons map, keyed by booster, is what
 * later lookups and disabling act on.
 */
using UnityEngine;
using System.Collections.Generic;
using Signals;

public class BoosterPanel : MonoBehaviour
{
	public enum Type {
		BoxBoosters,			// 2 buttons
		LevelBoosters			// 4 buttons
	};

	public bool					canUseBooster;
	public Type					type;
	public GameObject			prefabBoosterButton;

	public bool canBuyBooster = true;

	[UnityEngine.Header("Design")]
	public List<UIWidget> placesBooster = new List<UIWidget>();
	
	[System.NonSerialized]
	public SignalBooster signalOnBoosterBuyClick = new SignalBooster();
	
	Dictionary<Booster, BoosterButton> _buttons = new Dictionary<Booster, BoosterButton>();
	
	void createBoosterButton(int place, Booster booster)
	{
		// placesBooster must hold a widget at each index Awake uses: 1 and 2 for box boosters, 0
		// to 3 for level boosters.
		var prefab = new ChildPrefab(placesBooster[place], prefabBoosterButton);
		var button = BoosterButton.createDynamic(prefab, booster);
		_buttons[booster] = button;
		
		if (canBuyBooster)
		{
			button.plusShown = true;
		}
		else
		{
			button.plusShown = false;
			button.disableOnZero = true;
		}

		button.signalOnClick.AddListener(onBoosterClick);
	}

	void onBoosterClick(Booster booster)
	{
		// getBoosterButton is called only when canUseBooster is true. An unlimited booster is
		// reported as used straight away; all other cases go to BoosterManager together with the
		// panel's use and buy flags.
		if (canUseBooster && getBoosterButton(booster).isUnlimited)
		{
			BoosterManager.Instance.signalBoosterUsed.Invoke(booster);
		}
		else 
		{
			BoosterManager.Instance.onBoosterClick(booster, canUseBooster, canBuyBooster);
		}
	}
	
	/// <summary>
	/// Box panels leave slot 0 empty and use slots 1 and 2.
	/// </summary>
	void Awake()
	{
		if (type == Type.BoxBoosters)
		{
			createBoosterButton(1, Booster.Box_King_Boxes);
			createBoosterButton(2, Booster.Box_X_Ray);
		}
		else
		{
			createBoosterButton(0, Booster.Bomb);
			createBoosterButton(1, Booster.DoubleChance);
			createBoosterButton(2, Booster.ExtraTime);
			createBoosterButton(3, Booster.SkipQuestion);
		}
	}
	
	void OnEnable()
	{ 
		BoosterManager.Instance.signalInitiateBoosterBuyPopUp.AddListener(buyBooster);
	}

	void OnDisable()
	{
		BoosterManager.Instance.signalInitiateBoosterBuyPopUp.RemoveListener(buyBooster);
	}

	void buyBooster(Booster booster_id)
	{
		signalOnBoosterBuyClick.Invoke(booster_id);
	}
	
	/// <summary>
	/// Unlike getBoosterButton, this ignores boosters the panel never created.
	/// </summary>
	public void disableBooster(Booster booster)
	{
		if (_buttons.ContainsKey(booster))
		{
			BoosterButton button = _buttons[booster];
			if (button != null)
			{
				button.isEnabled = false;
			}
		}
	}

	/// <summary>
	/// Throws for a booster this panel type did not create, for example Bomb on a BoxBoosters
	/// panel.
	/// </summary>
	public BoosterButton getBoosterButton(Booster booster)
	{
		return _buttons[booster];
	}

	public void disablePanel()
	{
		foreach (KeyValuePair<Booster, BoosterButton> row in _buttons)
		{
			row.Value.isEnabled = false;
		}
	}
}
