/*
 * Runs one trivia question screen. openScene loads the scene and then init fills the question
 * text, the four answer buttons and the category colours from Params; Start reads _params, so init
 * must run first. Start plays the intro animation and, half a second later, starts timing and the
 * countdown, which Update drains until onTimeout reports a wrong answer. Answer clicks, boosters
 * from BoosterManager signals and the timer all end in onAnswerMade or onReplaceQuestion, and
 * answer_saved lets only the first of these finish. Loops index answers 0 to 3, so each question
 * and button list needs four entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestionScene: GameScene
{
	/// <summary>
	/// Seconds the extra-time booster adds to both the remaining and the total time; the same
	/// amount is later taken off the reported time.
	/// </summary>
	const float BOOSTER_TIME = 20f;

	const string SceneFile = "QuestionScene";
	public delegate void Callback (Result result);

	/// <summary>
	/// timeForAnswer is the countdown length in seconds; tutorial is read without a null check in
	/// several places, so it must be set.
	/// </summary>
	public class Params
	{
		public TriviaQuestion question;
		public bool forCrown;
		public float timeForAnswer = 20f;
		public bool canReplaceQuestion = true;

		public QuestionScene.Callback callback;
		public TriviaTutorial tutorial;
	}

	public class Result: JSONSupport
	{
		public TriviaQuestion question;
		public bool isRight;
		public float timeTaken;
		public int answerId;
		public bool isTimeout;
		public bool forCrown;
		public bool replaceQuestion;

		/// <summary>
		/// Writes only the outcome, the category index and a non-empty id; question must be set,
		/// and the replacement result from onReplaceQuestion leaves it null.
		/// </summary>
		public override JSONObject toJSON()
		{
			JSONObject data = JSONObject.createEmpty();
			data.set("right", isRight);
			data.set("category", (int)question.category);
			if (question.id != null && question.id.Length > 0){
				data.set("id", question.id);
			}
			return data;
		}
	}

	/// <summary>
	/// The integer values index answerLabelColors and answerShadowColors, so those lists follow
	/// this order.
	/// </summary>
	public enum AnswerTitleType
	{
		Right,
		Wrong,
		TimeOut
	}

	public List<CategorySprite> categorySprites;
	public BoosterPanel boosterPanel;

	public CategoryLabel categoryTitle;
	public CandyLabel questionLabel;
	public List<AnswerButton> answers;
	public UI2DSprite crownSprite;

	public AudioClip soundWrongAnswer;
	public AudioClip soundRightAnswer;
	public AudioClip soundQuestionMoveA;
	public AudioClip soundQuestionMoveB;
	public AudioClip soundQuestionMoveC;
	public AudioClip soundNoTime;

	public UIProgressBar timerProgress;
	public UI2DSprite timerProgressSprite;
	public CandyLabel timerLabel;
	/// <summary>
	/// Last whole-second value shown; -1 makes the first update always write the label.
	/// </summary>
	int timer_seconds = -1;
	public List<Color> timerCategoryColors;

	public List<Color> answerLabelColors;
	public List<Color> answerShadowColors;

	public UILabel answerStatusLabel;
	public UTweenable answerStatusNode;
	public UTweenManager tween;
	public UTweenable questionNode;
	public List<UTweenable> answersNodes;

	[HideInInspector]
	Params _params;
	[HideInInspector]
	TriviaQuestion _question;
	[HideInInspector]
	float additional_time = 0f;
	[HideInInspector]
	bool can_fail = false;
	[HideInInspector]
	bool buttons_blocked = false;
	[HideInInspector]
	bool answer_saved = false;
	[HideInInspector]
	float start_time;
	[HideInInspector]
	float time_taken;
	[HideInInspector]
	bool timer_started;
	[HideInInspector]
	float time_left;
	[HideInInspector]
	float time_left_total;

	// Tutorials
	public GameObject tutorialBoosterBomb;

	void init(Params scene_args)
	{
		_params = scene_args;
		_question = _params.question;
		applyCategoryColor();

		createQuestion();

		// Disable timer
		timerLabel.gameObject.SetActive(false);
		timerProgress.gameObject.SetActive(false);

		// Hide status
		answerStatusLabel.gameObject.SetActive(false);

		// The category's enum value indexes timerCategoryColors, so that list needs one colour per
		// category in enum order.
		timerProgressSprite.color = timerCategoryColors[(int)_question.category];
	}

	void onBoosterUsed(Booster booster_id)
	{
		// The used booster is always disabled; some apply methods below also disable a booster
		// that conflicts with it.
		this.boosterPanel.disableBooster(booster_id);

		switch(booster_id)
		{
			case Booster.Bomb:
			applyBooster_50x50();
			break;

			case Booster.DoubleChance:
			applyBooster_canFail();
			break;

			case Booster.ExtraTime:
			applyBooster_additionalTime();
			break;

			case Booster.SkipQuestion:
			applyBooster_changeQuestion();
			break;
		}
	}

	void applyBooster_50x50()
	{
		// Collects the wrong answers' indexes, shuffles them and disables the first two: a right
		// answer at 2 gives [0, 1, 3], and two of those are picked at random.
		List<int> indexes = new List<int>();
		TriviaQuestion.Answer[] question_answers = this._question.answers;
		for(int i = 0; i < 4; i++){
			if (question_answers[i].isRight == false){
				indexes.Add(i);
			}
		}
		URandom.shuffleArray(indexes);
		AnswerButton wrong1 = this.answers[indexes[0]];
		AnswerButton wrong2 = this.answers[indexes[1]];

		wrong1.state = AnswerButton.State.Disabled;
		wrong2.state = AnswerButton.State.Disabled;
		wrong1.isEnabled = false;
		wrong2.isEnabled = false;
		// Bomb and double chance exclude each other; applying either one disables the other.
		this.boosterPanel.disableBooster(Booster.DoubleChance);
	}

	void applyBooster_canFail()
	{
		this.can_fail = true;
		this.boosterPanel.disableBooster(Booster.Bomb);
	}

	void applyBooster_additionalTime()
	{
		// Adding to the total as well keeps the progress fraction in range: 10 s left of 20
		// becomes 30 of 40, so the bar drops from 0.5 to 0.25.
		this.additional_time = BOOSTER_TIME;
		this.time_left += BOOSTER_TIME;
		this.time_left_total += BOOSTER_TIME;
	}

	void applyBooster_changeQuestion()
	{
		// Blocking first stops answer clicks after the replacement is requested; answer_saved then
		// stops a later timeout.
		blockAllButtons();
		onReplaceQuestion();
	}

	void onReplaceQuestion()
	{
		if (answer_saved){
			return;
		}
		answer_saved = true;

		Result info = new Result();
		// Only replaceQuestion is set; question and every other field keep their defaults.
		info.replaceQuestion = true;

		if (_params.callback != null){
			_params.callback(info);
		}
	}

	void planAnswerAnimation(AudioClip clip, UTweenable answer, float delay)
	{
		answer.AnchoredUIWidgetMode = true;
		answer.UpdateAnchors();
		Vector2 absolute_position = answer.getPosition();
		// The answer starts 600 units left of its laid-out position and eases back to it after
		// delay, playing clip as it starts moving.
		float screenWidth = 600f;
		answer.setPosition(new Vector2(absolute_position.x - screenWidth, absolute_position.y));

		tween.runAction(answer, 
			UTweenAction.DelayTime(delay)
			.then(UTweenAction.CallFunc(()=>{
				NGUITools.PlaySound(clip);
			}))
			.then(UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.MoveTo(0.3f, absolute_position)))
		);
	}

	void startAnimation(){
		this.questionNode.setScale(new Vector2(0.02f, 0.02f));

		NGUITools.PlaySound(this.soundQuestionMoveA);
		tween.runAction(this.questionNode, 
			UTweenAction.Ease(Easing.EaseOutBack, 
				UTweenAction.ScaleTo(0.35f, 1f)
			)
		);

		// Answers enter at 0.3, 0.6, 0.9 and 1.2 s, alternating two sounds.
		float interval = 0.3f;
		planAnswerAnimation(this.soundQuestionMoveB, this.answersNodes[0], interval);
		planAnswerAnimation(this.soundQuestionMoveC, this.answersNodes[1], interval * 2f);
		planAnswerAnimation(this.soundQuestionMoveB, this.answersNodes[2], interval * 3f);
		planAnswerAnimation(this.soundQuestionMoveC, this.answersNodes[3], interval * 4f);
	}

	private IEnumerator startTimeMeasureLater() {
		// Timing and the countdown begin 0.5 s after Start.
		yield return new WaitForSeconds(0.5f);
		startTimeMeasure();
	}

	void OnEnable()
	{
		// Listening only while enabled means a disabled scene no longer reacts to booster use or
		// buy requests.
		BoosterManager.Instance.signalBoosterUsed.AddListener(onBoosterUsed);
		BoosterManager.Instance.signalInitiateBoosterBuyPopUp.AddListener(onOpenBuyBoosterPopUp);
	}

	void OnDisable()
	{
		BoosterManager.Instance.signalBoosterUsed.RemoveListener(onBoosterUsed);
		BoosterManager.Instance.signalInitiateBoosterBuyPopUp.RemoveListener(onOpenBuyBoosterPopUp);
	}

	void onOpenBuyBoosterPopUp(Booster booster_id)
	{
		buyBoosterRoute.startBuyBoosterRoute(booster_id, delegate(bool success)
		{

		});
	}

	void Start()
	{
		startAnimation();
		StartCoroutine(startTimeMeasureLater());

		initBottomPanel();

		if (_params.tutorial.levelBoosterTutorial){
			// The bomb booster is the only one whose tutorial starts here.
			if (_params.tutorial.boosterTutorial_id == Booster.Bomb){
				Tutorial_Booster.startTutorial(this, this.tutorialBoosterBomb, this.boosterPanel, this._params.tutorial);
			}
		}
	}

	void startTimeMeasure(){
		// Real time ignores Time.timeScale, matching the unscaled countdown in Update.
		this.start_time = Time.realtimeSinceStartup;
		this.startTimer();
	}

	void finishTimeMeasure(){
		this.time_taken = Time.realtimeSinceStartup - this.start_time;
	}

	void showRightAnswer(){
		for(int i = 0; i < 4; i++){
			TriviaQuestion.Answer answer = this._question.answers[i];
			if (answer.isRight){
				this.answers[i].state = AnswerButton.State.Right;
			}
		}
	}

	void showAnswerTitle(AnswerTitleType title_type, string text){
		this.answerStatusLabel.text = text;
		this.answerStatusLabel.color = answerLabelColors[(int)title_type];
		this.answerStatusLabel.effectColor = answerShadowColors[(int)title_type];
		this.answerStatusLabel.gameObject.SetActive(true);

		answerStatusNode.setScale(new Vector2(0.02f, 0.02f));
		// The title grows from 0.02 to full size over 1.2 s, then shrinks to nothing over 0.35 s.
		tween.runAction(answerStatusNode, 
			UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.ScaleTo(1.2f, 1f)).then(
				UTweenAction.ScaleTo(0.35f, 0f)
			)
		);
	}

	void onAnswerMade(bool is_right, int answer_id, bool is_timeout = false){
		// A second report, from a late click or the timer, is dropped here.
		if (answer_saved){
			return;
		}
		answer_saved = true;

		finishTimeMeasure();
		blockAllButtons();

		Result info = new Result();
		info.question = _question;
		info.isRight = is_right;
		// Booster time is taken off the measured time: 27 s elapsed with 20 extra seconds gives 7.
		info.timeTaken = this.time_taken - this.additional_time;
		info.answerId = answer_id;
		info.isTimeout = is_timeout;
		info.forCrown = _params.forCrown;

		if (is_right)
			NGUITools.PlaySound(soundRightAnswer);
		else
			NGUITools.PlaySound(soundWrongAnswer);

		// A timeout always arrives with is_right false, so it falls to the second branch and gets
		// its own title.
		if (is_right){
			showAnswerTitle(AnswerTitleType.Right, Translation._("Right"));
		} else if (is_timeout){
			showAnswerTitle(AnswerTitleType.TimeOut, Translation._("Time up"));
		} else {
			showAnswerTitle(AnswerTitleType.Wrong, Translation._("Wrong"));
		}

		// The callback runs 1.5 s later, after the sound and the title animation have started.
		EachSecond.waitSeconds(1.5f, ()=>{
			if (_params.callback != null){
				_params.callback(info);
			}
		});

		if (_params.tutorial.answerQuestionLogTutorial != null){
			Statistics2.logTutorialStart(_params.tutorial.answerQuestionLogTutorial);
		}
	}

	void initBottomPanel(){
		if (! _params.canReplaceQuestion){
			boosterPanel.disableBooster(Booster.SkipQuestion);
		}
		if (_params.tutorial.disableQuestionBoosters){
			boosterPanel.disablePanel();
		}
	}

	void applyCategoryColor(){
		Category category = _question.category;

		foreach(CategorySprite sprite in this.categorySprites){
			sprite.category = category;
		}

		this.categoryTitle.category = category;
	}

	void onAnswerClick(int answer_id){
		if (buttons_blocked){
			return;
		}

		// answer_id is the index that createQuestion gave the button, 0 to 3.
		TriviaQuestion.Answer answer = _question.answers[answer_id];
		bool isright = answer.isRight;

		AnswerButton button = this.answers[answer_id];
		button.isEnabled = false;

		if (isright)
		{
			button.state = AnswerButton.State.Right;
			this.onAnswerMade(true, answer_id);
		}else{
			button.state = AnswerButton.State.Wrong;
			// With double chance, a wrong pick only disables that button and plays the wrong
			// sound; the question and the timer keep going.
			if (can_fail){
				this.can_fail = false;
				NGUITools.PlaySound(this.soundWrongAnswer);
			}else{
				// Marks the right answer before reporting the miss.
				showRightAnswer();
				this.onAnswerMade(false, answer_id);
			}
		}
	}

	void createQuestion()
	{
		if (! _params.forCrown){
			this.crownSprite.gameObject.SetActive(false);
		}

		this.questionLabel.text = _question.text;

		bool hint = false;
		if (_params.tutorial.answerQuestionHint){
			hint = true;
			// Clearing the id makes Result.toJSON leave it out for hinted tutorial questions.
			if (this._question.id != null){
				this._question.id = null;
			}
		}

		for (int answer_id = 0; answer_id < 4; answer_id++) 
		{
			AnswerButton answer = this.answers[answer_id];

			answer.answerId = answer_id;
			answer.answerText = _question.answers[answer_id].answer;
			// Each button reports its own answerId back to onAnswerClick.
			answer.signalOnAnswerClick.AddListener(onAnswerClick);

			// In hint mode only the right answer stays clickable, and it pulses.
			if (hint){
				if (_question.answers[answer_id].isRight){
					answer.isTutorial = true;
					NGUITools.AddMissingComponent<AnimationPulseBigSmall>(answer.gameObject);
				}else{
					answer.isEnabled = false;
				}
			}
		}
	}

	void blockAllButtons()
	{
		this.buttons_blocked = true;
		this.boosterPanel.disablePanel();
		foreach(AnswerButton ans in this.answers){
			ans.isEnabled = false;
		}
	}

	void startTimer()
	{
		if (this.timer_started){
			return;
		}
		// With the timer disabled it never starts, so Update never reaches a timeout.
		if (_params.tutorial.disableQuestionTimer){
			return;
		}
		this.timerLabel.gameObject.SetActive(true);
		this.timerProgress.gameObject.SetActive(true);
		this.timer_started = true;

		this.time_left = _params.timeForAnswer;
		this.time_left_total = _params.timeForAnswer;
	}

	void Update()
	{
		if (this.timer_started){
			// Unscaled time keeps the countdown running whatever Time.timeScale is set to.
			float delta = Time.unscaledDeltaTime;

			this.time_left -= delta;
			if (this.time_left < 0)
				this.time_left = 0;
			// Rounding shows 4.6 s as 5; the warning sound plays each time the shown value changes
			// to 5, 4, 3, 2 or 1.
			setTimerLabelText(Mathf.RoundToInt(time_left));
			// The bar fills from 0 to 1 as time runs out: 5 s left of 20 gives 0.75.
			setTimerPercents(1f - this.time_left / this.time_left_total);

			if (this.time_left <= 0)
			{
				this.onTimeout();
				// Clearing the flag stops Update, so the timeout fires only once.
				this.timer_started = false;
			}
		}
	}

	void setTimerLabelText(int seconds){
		if (this.timer_seconds != seconds){
			this.timer_seconds = seconds;
			this.timerLabel.text = seconds.ToString() + '"';

			if (seconds <= 5 && seconds > 0){
				NGUITools.PlaySound(this.soundNoTime);
			}
		}
	}

	void setTimerPercents(float percents)
	{
		this.timerProgress.value = percents;
	}

	void onTimeout()
	{
		// -1 stands for no chosen answer.
		this.onAnswerMade(false, -1, true);
	}

	//
	// Global
	//
	public static void openScene(Params scene_args){
		openSceneAsync<QuestionScene>(SceneFile, scene=>{
			// init runs on the loaded scene's component, before the scene is used.
			scene.init(scene_args);
		});
	}
}
