/*
 * Shows the result of one trivia question: the question with the chosen and correct answers, art
 * coloured by category, an optional ad banner and a progress bar while the game result goes to the
 * server. openScene loads the scene and then calls init, which builds the view, starts the send,
 * queues the experience animation for the reply and starts the loading clock that Update advances.
 * The send and the bar share sendToServerFinished. Code that waits for the reply goes through a
 * callback list that is emptied once. Continue appears after the bar fills, and a click waits for
 * the reply before passing it to Params.callback.
 */
using UnityEngine;
using System.Collections.Generic;


public class EndLevelScene : GameScene {
	public List<CategorySprite> categorySprites;
	public List<CategoryLabel> categoryTitle;

	public Layout layoutModes;

	[System.Serializable]
	public class Layout : MultipleLayouts<Mode>{
	}

	public BottomLayout bottomLayoutModes;
	
	[System.Serializable]
	public class BottomLayout : MultipleLayouts<BottomMode>{
	}
	
	public BannerPlace banner;
	public CandyButton continueButton;

	public UIWidget loadingBlock;
	public UIProgressBar loadingProgress;

	public AnswerButton answerLeft;
	public AnswerButton answerRight;
	public AnswerButton answerCenter;

	public UI2DSprite crownSprite;

	public CandyLabel questionText;

	public AudioClip soundWinCrown;

	public ExperienceProgress experienceProgress;
	public Transform continueTutorial;

    private Params _params;
    private Category _category;
    /// <summary>
    /// Both are set from the last question: _happy when it was answered right, _crown_question when
    /// it was played for a crown. Together they choose the layouts, the crown sound and whether ads
    /// are tried.
    /// </summary>
    private bool _happy = false;
    private bool _crown_question = false;

    /// <summary>
    /// Loading bar window in seconds. The bar starts with a LOADING_MAX window, and once the server
    /// answers it is pulled in to end LOADING_MIN seconds after it started.
    /// </summary>
    private const float LOADING_MIN = 3f;
    private const float LOADING_MAX = 15f;

    /// <summary>
    /// Makes a second call to sendResultsToServer do nothing.
    /// </summary>
    private bool send_started = false;

    private float loading_start;
    private float loading_end;
    private bool loading_running = false;

    private bool continue_clicked = false;

    private bool callback_called = false;

    /// <summary>
    /// Scene arguments: the question result to show, the function that posts the game result,
    /// tutorial flags and the callback that gets the server result after Continue.
    /// </summary>
    public class Params {
        public QuestionScene.Result lastQuestion;
        
        public delegate void ServerFunction(CallbackGameStatus callback);
        public ServerFunction sendGameResultsToServer;
        public TriviaTutorial tutorial;

        public EndLevelScene.Callback callback;
    }

    private void init(Params scene_args) {
        _params = scene_args;
        if(_params.lastQuestion.isRight) 
            _happy = true;

		_category = _params.lastQuestion.question.category;

        if(_params.lastQuestion.forCrown)
            _crown_question = true;

		experienceProgress.gameObject.SetActive(false);

        applyCategoryColor();
        initHeroes();
        initQuestion();

        // The button stays hidden until Update sees both the server reply and a full loading bar.
        continueButton.signalOnClick.AddListener(onContinueClick);
        continueButton.gameObject.SetActive(false);

        sendResultsToServer();
        waitUntilServerResults();
        startLoading();

        initContinueTutorial();
    }

    private void initContinueTutorial() {
        if(_params.tutorial.endLevelContinueTutorial){
            continueTutorial.gameObject.SetActive(true);
        }else{
            continueTutorial.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// True once the send has succeeded, or once it was given up from the no-internet pop-up. In
    /// the second case sendToServerResult stays null.
    /// </summary>
    private bool sendToServerFinished = false;
    private ApiGameStatusResult sendToServerResult;

    private delegate void CallbackServerStatus(ApiGameStatusResult result);
    /// <summary>
    /// Callbacks waiting for the server reply; they are run and dropped when it arrives.
    /// </summary>
    private List<CallbackServerStatus> sendToServerCallbacks = new List<CallbackServerStatus>();

    private void sendResultsToServer() {
        if(send_started) return;
        send_started = true;

        // Attempts in the current round. It is shared by the closures below and reset to 0 when
        // the player picks retry in the pop-up.
        int sendToServerTry = 0;

        CallbackVoid oneIteration = null;
        CallbackVoid showNoInternetPopUp = null;
        CallbackVoid notifyFail = null;

        // A fresh list is swapped in before the old one is run, so each queued callback runs once.
        // The loading bar is then shortened to end LOADING_MIN seconds after it started.
        CallbackVoid sendResultToCallbacks = delegate {
            List<CallbackServerStatus> old_callbacks = sendToServerCallbacks;
            sendToServerCallbacks = new List<CallbackServerStatus>();
            foreach(CallbackServerStatus callback in old_callbacks) {
                callback(sendToServerResult);
            }

            setLoadingToGo(LOADING_MIN);
        };

        oneIteration = delegate {
            // After three failed attempts the player gets the pop-up instead of a fourth automatic
            // try. For example, failures on tries 1, 2 and 3 leave the counter at 3, so the pop-up
            // opens.
            if(sendToServerTry >= 3){
                showNoInternetPopUp();
                return;
            }

            sendToServerTry++;

            // A failed reply starts the next attempt straight away, with no delay between tries.
            _params.sendGameResultsToServer(delegate(bool success, ApiGameStatusResult result) {
                if(!success){
                    oneIteration();
                    return;
                }

                sendToServerFinished = true;
                sendToServerResult = result;
                
                sendResultToCallbacks();
            });
        };

        // Retry starts a new round of three attempts. The other choice, notifyFail, finishes
        // without a result. The banner is hidden while the pop-up shows.
        showNoInternetPopUp = delegate {
            NoInternetPopUp.createWithRetry(this, delegate{
                sendToServerTry = 0;
                oneIteration();
            },
            notifyFail);

            hideAds();
        };

        notifyFail = delegate {
            sendToServerFinished = true;
            
            sendResultToCallbacks();
        };

        oneIteration();
    }

    /// <summary>
    /// Moves the bar's end to loading_start + seconds, but never earlier than now and always at
    /// least about one second ahead. Example with start 10 and seconds 3: at 11 the end is 13; at
    /// 12.5 diff is 0.5, so the end is 14; at 20 the end becomes 20 with diff 0, so it is 21.
    /// </summary>
    private void setLoadingToGo(float seconds){
        float current = Time.realtimeSinceStartup;

        float end = loading_start + seconds;
        float diff = end - current;
        if(diff < 0) {
            end += - diff;
            diff = end - current;
        }

        if(diff < 1) {
            end ++;
        }

        loading_end = end;
    }

    /// <summary>
    /// Registers the experience animation for the server reply. Nothing is shown for a null result
    /// (the give-up path) or for zero experience.
    /// </summary>
    private void waitUntilServerResults(){
        onServerResultsReceived(delegate(ApiGameStatusResult result) {
            if(result != null && result.experience > 0) {
                showExperienceAddedAnimation(result.experience);
            }
        });
    }

    private void showExperienceAddedAnimation(int experience){
        if(experienceProgress == null || experienceProgress.gameObject == null) return;

        experienceProgress.gameObject.SetActive(true);
        experienceProgress.updatePlayerAnimated(Api.Instance.currentPlayer, experience);
    }

    /// <summary>
    /// Runs the callback at once if the reply is already in; otherwise it is queued for
    /// sendResultToCallbacks.
    /// </summary>
    private void onServerResultsReceived(CallbackServerStatus callback) {
        if(sendToServerFinished)
            callback(sendToServerResult);
        else
            sendToServerCallbacks.Add(callback);
    }

	private void initContinueButton(){
		loadingBlock.gameObject.SetActive(false);
		continueButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// A right answer shows only the centre button, holding the correct answer. A wrong answer
	/// shows the player's choice on the left as wrong and the correct answer on the right. All the
	/// buttons are disabled, so they only display.
	/// </summary>
	void initQuestion() {
		if(_happy && _crown_question) {
			NGUITools.PlaySound (soundWinCrown);
		}

		if(_crown_question) {
			crownSprite.gameObject.SetActive(true);
		} else {
			crownSprite.gameObject.SetActive(false);
		}

		QuestionScene.Result last_question = _params.lastQuestion;

		questionText.text = last_question.question.text;

		TriviaQuestion question = last_question.question;

		if(last_question.isRight) {
			answerCenter.isEnabled = false;
			answerCenter.answerText = question.rightAnswer.answer;
			answerCenter.state = AnswerButton.State.Right;

			answerLeft.gameObject.SetActive(false);
			answerRight.gameObject.SetActive(false);

		} else {
			answerCenter.gameObject.SetActive(false);

			answerLeft.isEnabled = false;
			if(last_question.isTimeout){
				answerLeft.answerText = Translation._("No answer");
			}else{
				// answerId indexes question.answers. On timeout no answer was picked, so the left
				// text is a translated string instead.
				answerLeft.answerText = question.answers[last_question.answerId].answer;
			}
			answerLeft.state = AnswerButton.State.Wrong;

			answerRight.isEnabled = false;
			answerRight.answerText = question.rightAnswer.answer;
			answerRight.state = AnswerButton.State.Right;
		}
	}

    /// <summary>
    /// continue_clicked drops repeated taps. The work waits for the server reply, and
    /// callback_called makes sure the callback body runs once.
    /// </summary>
    private void onContinueClick() {
        if(continue_clicked) return;
        continue_clicked = true;

        onServerResultsReceived(delegate(ApiGameStatusResult results) {
            if(callback_called) return;
            callback_called = true;
            
            hideAds();

            if(_params.tutorial.endLevelContinueLogTutorial != null){
                Statistics2.logTutorialStart(_params.tutorial.endLevelContinueLogTutorial);
            }
            shareAndCallback();
		});
    }

    private void share(CallbackSuccess callback){
        ShareManager.Instance.shareQuestion(_params.lastQuestion.question, callback);
    }

    /// <summary>
    /// Sharing is offered only when the tutorial allows ads. Either way Params.callback gets
    /// sendToServerResult, which is null if the send was given up.
    /// </summary>
    private void shareAndCallback(){
        bool should_share = ! _params.tutorial.noAds;
        if(! should_share){
            _params.callback(sendToServerResult);
            return;
        }

        ShareRoute.startShare(this, share, delegate{
            _params.callback(sendToServerResult);
        });
    }

    /// <summary>
    /// Only a shown, non-native banner is hidden. After that the top layout switches from Ads to
    /// the result layout.
    /// </summary>
    private void hideAds() {
        if(banner.isNative) return;
        
        if(! banner.isShown) return;

        banner.hideNotNative();
        setTopModeNoAds();
    }

    private void setTopModeNoAds() {
        if(_happy) {
            if(_crown_question) {
                layoutModes.layout = Mode.Crown;
            } else {
                layoutModes.layout = Mode.Win;
            }
        } else {
            layoutModes.layout = Mode.Lose;
        }
    }

    /// <summary>
    /// No ads are tried after a crown win or when the tutorial turns them off.
    /// </summary>
    private void showAdsIfNeeded() {
        if(_happy && _crown_question) {
            return;
        }

        if(_params.tutorial.noAds) {
            return;
        }
        
        banner.tryToShowAds();
    }

	/// <summary>
	/// Picks the top layout (Ads when the banner showed, otherwise the result layout) and the
	/// bottom hero layout from the outcome and the category. Examples: a wrong answer in Sport
	/// gives Lose3, a right answer in Art gives Win2, and a crown win gives Win3 whatever the
	/// category.
	/// </summary>
	void initHeroes() {

	    showAdsIfNeeded();

        if(banner.isShown) {
            layoutModes.layout = Mode.Ads;
        }else{
            setTopModeNoAds();
        }

		if(_happy) {
			if(_crown_question) {
				bottomLayoutModes.layout = BottomMode.Win3;
			} else {
				if(_category == Category.Sport || _category == Category.General) {
					bottomLayoutModes.layout = BottomMode.Win3;
				} else if(_category == Category.Art || _category == Category.Entertainment) {
					bottomLayoutModes.layout = BottomMode.Win2;
				} else if(_category == Category.Science || _category == Category.Geography) {
					bottomLayoutModes.layout = BottomMode.Win1;
				} else {
					bottomLayoutModes.layout = BottomMode.None;
				}
			}
		} else {
			if(_category == Category.Entertainment || _category == Category.Sport) {
				bottomLayoutModes.layout = BottomMode.Lose3;
			} else if(_category == Category.Science || _category == Category.General) {
				bottomLayoutModes.layout = BottomMode.Lose2;
			} else if(_category == Category.Art || _category == Category.Geography) {
				bottomLayoutModes.layout = BottomMode.Lose1;
			} else {
				bottomLayoutModes.layout = BottomMode.None;
			}
		}
	}

	public enum BottomMode {
		None, 
		Win1, Win2, Win3,
		Lose1, Lose2, Lose3
	}

	void applyCategoryColor() {
		Category category = _category;
		
		foreach(CategorySprite sprite in categorySprites) {
			sprite.category = category;
		}
		
		foreach(CategoryLabel label in categoryTitle) {
			label.category = category;
		}
	}

	void startLoading() {
		loading_start = Time.realtimeSinceStartup;
        loading_end = loading_start + LOADING_MAX;
        loading_running = true;
	}

    /// <summary>
    /// The bar shows the time passed over the current window. Example: with a 0–15 s window and no
    /// reply, at 12.1 s the fraction is about 0.81, so the end moves to 20 and the next frame reads
    /// about 0.6.
    /// </summary>
    void Update() {
        if(loading_running) {
            float current = Time.realtimeSinceStartup;

            float seconds = loading_end - loading_start;
            float passed = current - loading_start;
            float fraction = passed / seconds;

            if(fraction > 0.8f && ! sendToServerFinished) {
                //last case, but we should increase working time
                loading_end += 5;
            }

            float value = fraction;
            if(value > 1) value = 1;

            loadingProgress.value = value;

            // The bar stops only when the reply is in and the window has fully passed. The
            // displayed value is clamped at 1.
            if(sendToServerFinished && fraction >= 1) {
                loading_running = false;
                initContinueButton();
            }

        }
    }

	/// <summary>
	/// Loads the scene asynchronously and calls init on it once it is loaded.
	/// </summary>
	public static void openScene(EndLevelScene.Params scene_args) {
		GameScene.openSceneAsync<EndLevelScene>("EndLevelScene", delegate(EndLevelScene scene) {
			scene.init(scene_args);
		});
	}

    public delegate void Callback(ApiGameStatusResult result);

    public enum Mode {Ads, Win, Lose, Crown}
}
