/*
 * Shows one quiz answer as a button whose look follows a State and an enabled flag, and reports
 * clicks with the answer's id. Setting state or isEnabled stores the value and reruns updateState,
 * which derives the panel alpha, the button's enabled flag, the background sprite and the label
 * colour from both. Start hooks the inner button's click and applies the state once. A click
 * raises signalOnAnswerClick with answerId, which callers must set beforehand.
 */
using UnityEngine;

public class AnswerButton : MonoBehaviour {
	public GGButton _button;
	public CandyLabel _answerLabel;
	public UIWidget _parentWidget;
	
	public UI2DSprite _buttonBackground;
	public Sprite _backgroundDefault;
	public Sprite _backgroundRightAnswer;
	public Sprite _backgroundWrongAnswer;
	
	public Transform _tutorialLayer;
	
	[System.NonSerialized]
	public SignalInt signalOnAnswerClick = new SignalInt();
	
	public enum State {
		Default,
		Right,
		Wrong,
		Disabled,
	}
	
	private State _state;
	
	private int _answer_id;
	private bool _enabled = true;
	
	public Color _rightWrongColor = Color.white;
	public Color _defaultColor = new Color32(65, 65, 65, 255);
	public float _alphaDisabled = 0.6f;
	
	private UIButtonColor _button_internal = null;
	
	private UIButtonColor buttonInternal {
		get {
			if (_button_internal == null) {
				_button_internal = _button.GetComponent<UIButtonColor>();
			}
			return _button_internal;
		}
	}
	
	public bool isTutorial {
		set {
			_tutorialLayer.gameObject.SetActive(value);
		}
	}
	
	public int answerId {
		set {
			_answer_id = value;
		}
		
		get {
			return _answer_id;
		}
	}
	
	public string answerText {
		set {
			_answerLabel.text = value;
		}
	}
	
	public State state {
		get {
			return _state;
		}
		set {
			_state = value;
			updateState();
		}
	}
	
	public bool isEnabled {
		get {
			return _enabled;
		}
		set {
			_enabled = value;
			updateState();
		}
	}
	
	void updateState() {
		// Only Disabled dims the widget, and the enabled flag is applied separately, so a Disabled
		// button still takes clicks unless isEnabled is also false.
		var st = state;
		if (st == State.Disabled) {
			_parentWidget.alpha = _alphaDisabled;
		} else  {
			_parentWidget.alpha = 1.0f;
		}
		_button.isEnabled = _enabled;
		
		if (st == State.Right) {
			_buttonBackground.sprite2D = _backgroundRightAnswer;
			_answerLabel.uilabel.color = _rightWrongColor;
		} else if (st == State.Wrong) {
			_buttonBackground.sprite2D = _backgroundWrongAnswer;
			_answerLabel.uilabel.color = _rightWrongColor;
		} else { //default or disabled has the same color
			_buttonBackground.sprite2D = _backgroundDefault;
			_answerLabel.uilabel.color = _defaultColor;
		}
	}
	
	void Start() {
		_button.signalOnClick.AddListener(onClick);
		updateState();
	}
	
	void onClick()
	{
		// Carries the stored id rather than the label text, so listeners can tell which answer was
		// picked.
		signalOnAnswerClick.Invoke(answerId);
	}
}
