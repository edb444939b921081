/*
 * Drives one turn in a category from the box scene to the end-of-level scene, storing results in
 * the shared Params. A crown box leads to picking a crown category and answering crown questions.
 * Otherwise box questions run, followed by crown questions when they succeed and the rule allows.
 * The end-level scene then gets the final answer, a function that sends Params, and an exit
 * handler. That handler opens the wheel for the returned game, or the games list when none came
 * back, and runs the callback.
 */
using System.Collections.Generic;

public class CategoryRoute {
    /// <summary>
    /// Inputs are game, tutorial and category; the remaining fields are filled in by the route as
    /// results arrive and travel to the server as a whole.
    /// </summary>
    public class Params {
        public TriviaGame game;
        public TriviaTutorial tutorial;
        public Category category;

        public TriviaBox boxInfo;
        public MultipleQuestionsResult mainQuestionResults;
        public MultipleQuestionsResult crownResults;
        public bool lastQuestionForCrown;
        public bool crownWon;
        public Category crownCategory;
        public ApiGameStatusResult serverResults;
    }

    Params _params;
    CallbackVoid _callback;

    private CategoryRoute() {
        // empty
    }

    private void start() {
        BoxRoute.startBoxRoute(_params, answerBoxQuestions );
    }

    //--
    private void answerBoxQuestions(TriviaBox box_info) {
        _params.boxInfo = box_info;
        if(box_info.crown) {
            startCrownAnswers();
        } else {
            startBoxAnswers();
        }
    }

    //--
    private void startCrownAnswers() {
        ChooseCrownScene.Params chooseCrownParams = new ChooseCrownScene.Params();
        chooseCrownParams.game = _params.game;
        chooseCrownParams.tutorial = _params.tutorial;

        ChooseCrownRoute.startChooseCrownRoute(chooseCrownParams, incomingChooseCrownResult);
    }

    private void incomingChooseCrownResult(ChooseCrownScene.Result result) {
        Category category = result.crownCategory;
        _params.crownCategory = category;

        // Crown questions come from the tutorial's forced selector when it has one, otherwise from
        // the next move for the chosen crown category, and they always use the shared crown rule.
        TriviaNextMove next_move = _params.game.nextMove;
        List<TriviaQuestion> questions = null;
        if (_params.tutorial.forceQuestionSelector != null) {
            questions = _params.tutorial.forceQuestionSelector(category);
        } else {
            questions = next_move.getCrownQuestion(category);
        }
        TriviaQuestionRule rule = TriviaBox.crownRule;


        MultipleQuestionsRoute.Params questions_params = new MultipleQuestionsRoute.Params();
        questions_params.questions = questions;
        questions_params.questionsRule = rule;
        questions_params.tutorial = _params.tutorial;

        MultipleQuestionsRoute.startQuestionsRoute(questions_params, incomingCrownQuestionResult);
    }

    private void incomingCrownQuestionResult(MultipleQuestionsResult question_result) {
        _params.crownResults = question_result;
        onLastQuestionWasAnswered();
    }

    //--
    private void startBoxAnswers() {
        // Box questions use the box's own rule, and the forced selector receives the route's
        // category rather than a crown category.
        TriviaNextMove next_move = _params.game.nextMove;
        List<TriviaQuestion> questions = null;
        if (_params.tutorial.forceQuestionSelector != null) {
            questions = _params.tutorial.forceQuestionSelector(_params.category);
        } else {
            questions = next_move.questions;
        }
        TriviaQuestionRule rule = _params.boxInfo.questionRule;

        MultipleQuestionsRoute.Params questions_params = new MultipleQuestionsRoute.Params();
        questions_params.questions = questions;
        questions_params.questionsRule = rule;
        questions_params.tutorial = _params.tutorial;

        MultipleQuestionsRoute.startQuestionsRoute(questions_params, incomingBoxQuestionsResult);
    }

    private void incomingBoxQuestionsResult(MultipleQuestionsResult questions_result) {
        _params.mainQuestionResults = questions_result;
        // Crown questions follow only a successful box round whose rule sets crownAfterSuccess; a
        // failed round or another rule goes straight to the end.
        if(questions_result.success && _params.boxInfo.questionRule.crownAfterSuccess) {
            startCrownAnswers();
        } else {
            onLastQuestionWasAnswered();
        }
    }

    //--
    private void onLastQuestionWasAnswered() {
        // When a crown round ran, its results win: lastQuestionForCrown and crownWon are recorded
        // in Params for the server, and its answers supply the final question. Otherwise the box
        // results are used.
        var result = _params.mainQuestionResults;
        if (_params.crownResults != null) {
            result = _params.crownResults;
            _params.lastQuestionForCrown = true;
            _params.crownWon = result.success;
        }

        // MultipleQuestionsRoute reports only after adding an answer, so the list always has at
        // least one entry.
        var last_question = result.answers[result.answers.Count - 1];

        EndLevelScene.Params end_params = new EndLevelScene.Params();
        end_params.lastQuestion = last_question;
        end_params.sendGameResultsToServer = sendGameResultsToServer;
        end_params.callback = onLastSceneExit;
        end_params.tutorial = _params.tutorial;

        EndLevelScene.openScene(end_params);
    }

    /// <summary>
    /// Success is the crown result when a crown round ran, else the box result, else false.
    /// </summary>
    private bool isGameSuccess(Params args) {
        if(args.crownResults != null) {
            return args.crownResults.success;
        }
        if(args.mainQuestionResults != null) {
            return args.mainQuestionResults.success;
        }
        return false;
    }

    private void onLastSceneExit(ApiGameStatusResult server_answer) {
        ApiGame.Instance.clearGameListCache();
        if (server_answer != null && server_answer.game != null) {
            TriviaGame new_game = server_answer.game;

            WheelScene.Params wheel_params = new WheelScene.Params();
            wheel_params.game = new_game;
            wheel_params.afterQuestion = true;
            // Forces a move to the opponent only when the turn passed to the opponent even though
            // this turn succeeded.
            if(new_game.mode == TriviaGameMode.OpponentTurn && isGameSuccess(_params)) {
                wheel_params.forceMoveToOpponent = true;
            }

            WheelScene.openGameScene(wheel_params);
            if(_callback != null) {
                _callback();
            }
            if (new_game.mode == TriviaGameMode.OpponentTurn){
                string adjust_label = "Lose-Turn";
                Statistics2.logFlowPoint("Game", adjust_label);
            }
        } else {
            // go to queue screen
            GamesListScene.openScene(null);
            if(_callback != null) {
                _callback();
            }
        }

    }

    private void sendGameResultsToServer(CallbackGameStatus callback) {
        // Handed to the end-level scene as a function; it posts the whole Params, crown fields
        // included.
        ApiGame.Instance.sendGameStatusToServer(_params, callback);
    }

    public static void startCategoryRoute(CategoryRoute.Params args, CallbackVoid callback) {
        CategoryRoute route = new CategoryRoute();
        route._params = args;
        route._callback = callback;

        route.start();
    }
}
