/*
 * Collects the settings for a new game, the opponent type and the game language, and reports them
 * in a Result through signalOnNewGame. createPopUp runs init to store Params. Start later reads
 * those Params, applies the tutorial overrides and the saved choices from NewGameManager, and then
 * calls initDesign. On OK the choices are saved back to NewGameManager, so the next popup starts
 * from them. The selections live only in the two checkbox groups. The properties languageType and
 * opponentType translate between group indices and values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class NewGamePopUp : PopUp
{
    public class Result
    {
        public bool randomOpponent = false;
		public string lang = "en";
    }
    [Serializable]
    public class SignalResult : UnityEvent<Result> {
    }

    public class Tutorial
    {
        public bool forceRandom;
        public bool hideOpponent;
        public bool highlightContinue;
        public string logTutorial;
    }

    public CheckboxGroup _opponentsGroup; 
    public CheckboxGroup _flagsGroup;

    public Transform _tutorialArrows;

    public GGButton _okButton;
	
    bool ok_clicked;

	bool forceRandomPlayer;

    Tutorial tutorial;

	/// <summary>
	/// The flag group's button index doubles as an index into NewGameManager.ALL_LANGUAGES, so the
	/// buttons must follow that array's order.
	/// </summary>
	string languageType {
        get {
            int index = _flagsGroup.checkedButton;
            return NewGameManager.ALL_LANGUAGES[index];
		}
        set {
            string[] langs = NewGameManager.ALL_LANGUAGES;
            for (int i = 0; i < langs.Length; i ++) {
                if (langs[i] == value) {
                   _flagsGroup.checkedButton = i;
                   return;
                }
            }
            // A language not in ALL_LANGUAGES selects index 0. For example, if the array is
            // {"en","de"}, setting "fr" checks the first button.
            _flagsGroup.checkedButton = 0;
        } 
	}

    /// <summary>
    /// Casts the checked index straight to OpponentType, so the opponent buttons must follow the
    /// enum's order.
    /// </summary>
    NewGameManager.OpponentType opponentType {
		get {
            int checked_index = _opponentsGroup.checkedButton;
            return (NewGameManager.OpponentType)checked_index;
		}
		set {
			_opponentsGroup.checkedButton = (int)value;
		}
	}
	
	#region Properties
    [NonSerialized]
	[Header ("NewGamePopUp config")]
	public SignalResult signalOnNewGame =  new SignalResult();

	/// <summary>
	/// Indexed in step with ALL_LANGUAGES in initDesign, so it needs at least as many entries as
	/// that array.
	/// </summary>
	public List<PlayerFlag> flags = new List<PlayerFlag>();
    #endregion

    #region Protected members
	
    Params _params;

    public class Params {
        public bool forceRandomPlayer;               
        public Tutorial tutorial = new Tutorial();
    }

    void init(Params my_params) {
        _params = my_params;
        title = Translation._("New Game");
    }

    void showContinueArrows() {
        _tutorialArrows.gameObject.SetActive(true);
    }

    void initDesign() {
		
		languageType = NewGameManager.getNewGameLanguage();

		string[] langs = NewGameManager.ALL_LANGUAGES;
		for (int i = 0; i < langs.Length; i ++) {
			// The "en" language shows the "us" flag, and every other language uses its own code as
			// the flag name.
			if (langs[i] == "en") {
				flags[i].flag = "us";
			} else {
				flags[i].flag = langs[i];
			}
		}
		
        _okButton.signalOnClick.AddListener(onOkClick);
    }

    void Start() {
        Params popup_params = _params;

        this.forceRandomPlayer = popup_params.forceRandomPlayer;
        this.tutorial = popup_params.tutorial;

        // A random opponent is forced if either Params.forceRandomPlayer or the tutorial's
        // forceRandom is set.
        if (tutorial.forceRandom) {
            forceRandomPlayer = true;
        }

        opponentType = NewGameManager.getNewGameOpponent();

        // The forced value overwrites the saved opponent choice read just above.
        if (forceRandomPlayer) {
            opponentType = NewGameManager.OpponentType.RandomOpponent;
        }

        // Hiding the group does not change its selection, so the forced or saved opponent type is
        // still used on OK.
        if (tutorial.hideOpponent) {
            _opponentsGroup.gameObject.SetActive(false);
        }

        if (tutorial.highlightContinue) {
            showContinueArrows();
        }
		
		initDesign();
    }
	
	/// <summary>
	/// ok_clicked blocks a second submit. The language and opponent are saved before the result is
	/// emitted, so listeners already see the new defaults.
	/// </summary>
	void onOkClick() {
        if (ok_clicked) {
            return;
        }
        ok_clicked = true;
        bool random_opponent = false;
        if (opponentType == NewGameManager.OpponentType.RandomOpponent) {
            random_opponent = true;
        }

		NewGameManager.setNewGameLanguage (languageType);
		NewGameManager.setNewGameOpponent (opponentType);

        if (tutorial.logTutorial != null) {
            Statistics2.logTutorialStart(tutorial.logTutorial);
        }
        Result result = new Result();
        result.randomOpponent = random_opponent;
		result.lang = languageType;
        signalOnNewGame.Invoke(result);
        hide();
	}

    public static void createPopUp(GameScene parent, Params my_params, PopUp.Callback<NewGamePopUp> callback)
    {
        PopUp.openPopUp<NewGamePopUp>(parent, "NewGamePopUp", (NewGamePopUp popup) =>{
            popup.init(my_params);
            callback(popup);
        });
	}
	#endregion
}
