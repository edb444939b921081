/*
 * Runs a series of question scenes under a rule and reports one MultipleQuestionsResult holding
 * success and every counted answer. The round ends as soon as enough answers are right, all
 * required questions are done, or the target is out of reach. Questions are taken in list order.
 * One replacement is allowed unless the rule disables it. In time attack mode the rule's total
 * time is shared across questions.
 */
using System.Collections.Generic;

public class MultipleQuestionsResult {
    public bool success;
    public List<QuestionScene.Result> answers;
}

public class MultipleQuestionsRoute {
    public class Params {
        public List<TriviaQuestion> questions;
        public TriviaQuestionRule questionsRule;
        public TriviaTutorial tutorial;
    }

    public delegate void Callback(MultipleQuestionsResult result);

    public MultipleQuestionsRoute() {
        // empty
    }

    private const float DEFAULT_ANSWER_TIME = 20f;

    Params _params;
    Callback _callback;

    //--
    TriviaQuestionRule rule;
    List<TriviaQuestion> questions;

    int next_question;
    bool replace_question_used;
    bool is_time_attack;
    float time_attack_time;

    //--
    int question_finished;
    int question_right;

    List<QuestionScene.Result> question_results = new List<QuestionScene.Result>();
    //--

    private void start() {
        rule = _params.questionsRule;
        questions = _params.questions;

        // Marking the replacement as used up front hides the replace option from the very first
        // question.
        if(rule.disableReplace) {
            replace_question_used = true;
        }
        is_time_attack = rule.timeAttack;
        time_attack_time = rule.totalTime;

        showNextQuestion();
    }

    private bool isTaskFinished() {
        // Example with questions 3 and right 2: two wrong answers leave 1 question and at most 1
        // right, below 2, so the round ends as failed; one right and one wrong leave 2 possible,
        // so it continues.
        int questions_left = rule.questions - question_finished;
        if (questions_left == 0) {
            return true;
        }

        if (question_right >= rule.right) {
            return true;
        }

        int potential_rights = question_right + questions_left;

        if (potential_rights < rule.right) {
            return true;
        }

        return false;
    }

    private bool isTaskSuccessful() {
        return question_right >= rule.right;
    }

    //--
    private void onQuestionAnswered(QuestionScene.Result question_result) {
        // A replacement counts as neither finished nor right, and the next question in the list is
        // shown instead.
        if(question_result.replaceQuestion) {
            replace_question_used = true;
            showNextQuestion();
            return;
        }

        question_finished++;
        if(question_result.isRight)
            question_right++;

        time_attack_time -= question_result.timeTaken;

        question_results.Add(question_result);

        if (isTaskFinished()) {
            bool success = isTaskSuccessful();
            var res = new MultipleQuestionsResult();
            res.success = success;
            res.answers = question_results;
            _callback(res);
            return;
        }
        showNextQuestion();
    }

    private void showNextQuestion() {
        bool callback_called = false;

        // Ignores repeat calls from the same scene so each question is counted at most once.
        QuestionScene.Callback callback = (QuestionScene.Result question_result) => {
            if (callback_called)
                return;

            callback_called = true;
            onQuestionAnswered(question_result);
        };

        float timeForAnswer = DEFAULT_ANSWER_TIME;
        if (is_time_attack)
            timeForAnswer = time_attack_time;

        // Example: a time-attack budget of 20 after answers totalling 19.2 leaves 0.8, which is
        // raised to 1.5.
        if(timeForAnswer < 1.5f) timeForAnswer = 1.5f;

        QuestionScene.Params question_params = new QuestionScene.Params();

        question_params.question = questions[next_question];
        question_params.timeForAnswer = timeForAnswer;
        question_params.canReplaceQuestion = !replace_question_used;
        question_params.forCrown = rule.forCrown;
        question_params.tutorial = _params.tutorial;
        question_params.callback = callback;

        // Wraps modulo the list length, so a list shorter than the questions needed repeats from
        // the start.
        next_question = (next_question + 1) % questions.Count;

        QuestionScene.openScene(question_params);
    }

    //--
    public static void startQuestionsRoute(Params args, Callback callback) {
        MultipleQuestionsRoute route = new MultipleQuestionsRoute();
        route._params = args;
        route._callback = callback;

        route.start();
    }
}
