/*
 * Draws one booster slot (icon, count, background and plus badge) and re-sends clicks as
 * signalOnClick with the booster id. The background has four states, chosen in a fixed order:
 * unlimited, then disabled, then zero quantity, then normal. The quantity, isEnabled,
 * disableOnZero and makeUnlimited setters all feed into updateBackground. createDynamic gets its
 * count from BoosterButtonAutoupdate, while createStatic sets a fixed count.
 */
using UnityEngine;
using System.Collections.Generic;
using Signals;

public class BoosterButton : MonoBehaviour
{
	[SerializeField]
	UI2DSprite			backgroundSprite;

	[SerializeField]
	UI2DSprite			iconSprite;

	[SerializeField]
	UI2DSprite			plusSprite;

	[SerializeField]
	UILabel				quantityLabel;

	/// <summary>
	/// Indexed by the Booster enum value, so its order must match the enum.
	/// </summary>
	[SerializeField]
	List<Sprite>		boosterIcons;

	[SerializeField]
	Sprite				normalBackground;

	[SerializeField]
	Sprite				disabledBackground;

	[SerializeField]
	Sprite				zeroQuantityBackground;

	[SerializeField]
	GGButton			button;
	
	Booster				_booster;
	bool				_enabled = true;
	int					_quantity;
	bool				_disable_on_zero = false;
	bool				_is_unlimited = false;
	UIButton			_backgroundButton;

	/// <summary>
	/// Kept out of Unity serialization, so listeners attach to the instance created here.
	/// </summary>
	[System.NonSerialized]
	public SignalBooster signalOnClick = new SignalBooster();

	UIButton backgroundButton {
		get {
			if (_backgroundButton == null)
			{
				_backgroundButton = backgroundSprite.GetComponent<UIButton>();
			}
			return _backgroundButton;
		}
	}

	public bool isUnlimited {
		get {
			return _is_unlimited;
		}
	}

	/// <summary>
	/// _is_unlimited is set before isEnabled, and it makes later quantity sets do nothing, so the
	/// "∞" text stays until the button is disabled.
	/// </summary>
	public void makeUnlimited() {
		_is_unlimited = true;
		isEnabled = true;
		quantityLabel.text = "∞";
		updateBackground();
	}

	public Booster booster {
		set {
			_booster = value;
			iconSprite.sprite2D = boosterIcons[(int)_booster];
		}
		get {
			return _booster;
		}
	}

	/// <summary>
	/// The states are checked in order. For example, if unlimited is cleared, the button is enabled
	/// and quantity is 0, the zero-quantity sprite is used. The hover button's normal sprite is
	/// changed only when a GGButton is assigned.
	/// </summary>
	void updateBackground() {
		if (_is_unlimited)
		{
			backgroundSprite.sprite2D = normalBackground;
			if (button != null)
			{
				backgroundButton.normalSprite2D = normalBackground;
			}
		}
		else if (!_enabled)
		{
			backgroundSprite.sprite2D = disabledBackground;
			if (button != null)
			{
				backgroundButton.normalSprite2D = disabledBackground;
			}
		}
		else if (_quantity == 0)
		{
			backgroundSprite.sprite2D = zeroQuantityBackground;
			if (button != null)
			{
				backgroundButton.normalSprite2D = zeroQuantityBackground;
			}
		}
		else
		{
			backgroundSprite.sprite2D = normalBackground;
			if (button != null)
			{
				backgroundButton.normalSprite2D = normalBackground;
			}
		}
	}

	/// <summary>
	/// Setting the flag re-applies the current quantity, so a button that already shows 0 is
	/// disabled at once.
	/// </summary>
	public bool disableOnZero {
		set {
			_disable_on_zero = value;
			quantity = quantity;
		}
		get {
			return _disable_on_zero;
		}
	}

	/// <summary>
	/// With disableOnZero set, a quantity of 0 disables the button instead of only redrawing it. A
	/// later nonzero value only redraws; it does not enable the button again.
	/// </summary>
	public int quantity {
		set {
			if (_is_unlimited)
			{
				return;
			}
			_quantity = value;
			quantityLabel.text = _quantity.ToString();
			if (_disable_on_zero && _quantity == 0)
			{
				isEnabled = false;
			}
			else
			{
				updateBackground();
			}
		}
		get {
			return _quantity;
		}
	}
	
	public bool isEnabled {
		get {
			return _enabled;
		}

		// Disabling an unlimited button clears the unlimited flag and re-applies the stored
		// quantity, which puts the number back in place of "∞". If that quantity is 0 with
		// disableOnZero set, the nested call re-enters this setter with false; unlimited is
		// already cleared by then, so it does not loop.
		set {
			_enabled = value;
			if (_is_unlimited && !_enabled)
			{
				_is_unlimited = false;
				quantity = _quantity;
			}
			if (button != null)
			{
				button.isEnabled = _enabled;
			}
			updateBackground();
			
			// A disabled button never shows the plus badge; enabling it does not bring the badge
			// back.
			if (!_enabled)
			{
				plusShown = false;
			}
		}
	}

	public bool plusShown {
		set {
			plusSprite.gameObject.SetActive(value);
		}
	}

	void onClick() {
		signalOnClick.Invoke(booster);
	}

	void Start() {
		if (button != null)
		{
			button.signalOnClick.AddListener(onClick);
		}
	}

	/// <summary>
	/// The button's count is kept live by the added BoosterButtonAutoupdate, which reads
	/// BoosterManager when it is enabled.
	/// </summary>
	public static BoosterButton createDynamic(ChildPrefab prefab, Booster booster)
	{
		BoosterButton me = prefab.create<BoosterButton>();
		me.booster = booster;
		me.gameObject.AddComponent<BoosterButtonAutoupdate>();

		return me;
	}

	/// <summary>
	/// Fixed count with no plus badge; the quantity defaults to 1.
	/// </summary>
	public static BoosterButton createStatic(ChildPrefab prefab, Booster booster, int quantity = 1)
	{
		BoosterButton me = prefab.create<BoosterButton>();
		me.booster = booster;
		me.plusShown = false;
		me.quantity = quantity;

		return me;
	}
}
