/*
 * A styled button that also runs in the editor, so OnEnable fills in the label there too. The
 * label comes from labelText, translated when translateLabel is set, unless code has already set
 * buttonText. The right label can show a coin count.
 */
using UnityEngine;
using Signals;

[ExecuteInEditMode]
public class CandyButton : GGButton
{
	[UnityEngine.Header("Main")]
	public Background		backgroundStyle;

	public bool				translateLabel;
	/// <summary>
	/// Set by buttonText; after that, OnEnable no longer overwrites the label with labelText.
	/// </summary>
	private bool			labelTextFromScript;

	[UnityEngine.Header("Label")]
	public string			labelText = "Label";

	public int				labelMaxFontSize = 50;
	
	[UnityEngine.Header("Icons")]
	public bool				hasLeftIcon;
	public bool				hasRightIcon;
	public Sprite			leftIcon;
	public Sprite			rightIcon;
	public float			additionalLeftPadding;
	public float			additionalRightPadding;

	[UnityEngine.Header("Right Label")]
	public bool				hasRightLabel;

	[UnityEngine.Header("Coins")]
	public bool				hasCoins;

	[UnityEngine.Header("Project config (change on empty prefab)")]

	public Sprite			primaryColor;
	public Sprite			secondaryColor;
	public Sprite			socialIcon;
	public Sprite			coinsIcon;

	[UnityEngine.Header("Auto (do not change)")]
	public float			labelLeftPadding;
	public float			labelRightPadding;

	[UnityEngine.Header("Pointers (do not change)")]
	public UI2DSprite		background;
	public UI2DSprite		leftIconPlace;
	public UI2DSprite		rightIconPlace;
	public UILabel			label;
	public UILabel			rightLabel;

	/// <summary>
	/// Runs on every enable, so labelText is applied again each time the object is activated,
	/// unless the text came from code.
	/// </summary>
	void prepareLabel() {
		if (!labelTextFromScript) {
			string text = labelText;
			if (translateLabel)
			{
				text = Translation._(text);
			}
			label.text = text;
		}
	}

	public string buttonText {
		get {
			return label.text;
		}
		// Turns translation off and marks the text as set from code, so a later OnEnable keeps
		// this exact string.
		set { 
			translateLabel = false;
			labelTextFromScript = true;
			label.text = value;
		}
	}

	/// <summary>
	/// A CandyLabel on the right label is written through its own text property, which stops its
	/// Awake from replacing the text; a plain UILabel is written directly.
	/// </summary>
	public void setCoinsQuantity(int quantity) {
		CandyLabel candyRightLabel = rightLabel.GetComponent<CandyLabel>();
		if (candyRightLabel != null)
		{
			candyRightLabel.text = quantity.ToString();
		}
		else
		{
			rightLabel.text = quantity.ToString();
		}
	}

	void OnEnable() {
		prepareLabel();
	}

	public enum Background {
		PrimaryColor,
		SecondaryColor,
		SocialColor,
	};
}
