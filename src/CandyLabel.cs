/*
 * A label that takes its text from labelText (translated if translateLabel is set) once, in Awake.
 * If code assigns text first, that text wins, because both paths set the same flag.
 */
using UnityEngine;

public class CandyLabel : MonoBehaviour
{
	public enum LabelColor
	{
		PopUpLabelColor,
		SceneLabelColor,
		PopUpHighlightColor,
		RankLabelColor,
		QuestionColor,
		CoinsPopUpColor
	};
	
	[UnityEngine.Header("Label")]
	[SerializeField]
	LabelColor			labelColor;
	
	[SerializeField]
	bool				translateLabel;
	
	[SerializeField]
	string				labelText = "Label";
	
	[SerializeField]
	int					labelMaxFontSize = 30;
	
	[SerializeField]
	[UnityEngine.Header("Pointers (do not change)")]
	UILabel				label;

	/// <summary>
	/// Set by the text setter or by the first prepareLabel call; once set, prepareLabel does
	/// nothing.
	/// </summary>
	bool				_has_assigned = false;
	
	public string text {
		get {
			return label.text;
		}
		set {
			label.text = value;
			_has_assigned = true;
		}
	}

	public UILabel uilabel {
		get {
			return label;
		}
	}

	void prepareLabel() {
		if (_has_assigned) {
			return;
		}
		_has_assigned = true;

		string text = labelText;
		if (translateLabel)
		{
			text = Translation._(text);
		}
		label.text = text;
	}

	void Awake() {
		prepareLabel();
	}
}
