/*
 * Maps a game's tutorialId to a builder that returns the TriviaTutorial settings for that game's
 * current step. BasicTutorials covers games in progress (ids 0 to 3), and EndedTutorials covers
 * finished games (ids 0 to 2, where 1 and 2 share one builder). An id below zero or missing from
 * the table yields a default TriviaTutorial. The first-game builder further branches on
 * tutorialQuestionId, turning on overlays, hints and log tags step by step and loosening
 * restrictions as steps pass. The ended-game builders also clear canRematch on the game passed in.
 */
using System.Collections.Generic;

public class TutorialSeries
{
    /// <summary>
    /// Takes the game so a builder can read its current step and, for ended games, change it.
    /// </summary>
    public delegate TriviaTutorial TutorialBuilder( TriviaGame game );
    
    public static Dictionary<int, TutorialBuilder> BasicTutorials;
    public static Dictionary<int, TutorialBuilder> EndedTutorials;

	static TutorialSeries()
	{
		BasicTutorials = new Dictionary<int, TutorialBuilder>();
        BasicTutorials.Add(0, new TutorialBuilder(createFirstGameTutorial));
		BasicTutorials.Add(1, new TutorialBuilder(game2Tutorial));
		BasicTutorials.Add(2, new TutorialBuilder(game3Tutorial));
		BasicTutorials.Add(3, new TutorialBuilder(endLevelContinueTutorial));
		EndedTutorials = new Dictionary<int, TutorialBuilder>();
		EndedTutorials.Add(0, new TutorialBuilder(firstWonGame));
		EndedTutorials.Add(1, new TutorialBuilder(wonGameContinueTutorial));
		EndedTutorials.Add(2, new TutorialBuilder(wonGameContinueTutorial));
	}

    /// <summary>
    /// Needs at least three wrong answers and fills answer slots 0 to 3. The right answer goes into
    /// slot 3, and the shuffle then moves it to a random place, so callers must find it by its
    /// flag, not its slot.
    /// </summary>
    private static TriviaQuestion buildQuestion(Category category, string text, string rightAnswer, List<string> otherAnswers)
    {
        TriviaQuestion q = new TriviaQuestion();
        q.category = category;
        q.text = text;
        for (int i = 0; i < 3; i++)
        {
            q.answers[i] = new TriviaQuestion.Answer(otherAnswers[i], false);
        }
        q.answers[3] = new TriviaQuestion.Answer(rightAnswer, true);
        URandom.shuffleArray(q.answers);
        return q;
    }

    /// <summary>
    /// Serves as the forced question selector for step 1 of the first game. The category passed in
    /// is stamped on the single fixed question.
    /// </summary>
    private static List<TriviaQuestion> firstQuestion(Category category)
    {
        List<TriviaQuestion> result = new List<TriviaQuestion>();
        result.Add(buildQuestion(category, Translation._("On which continent are the United States located?"),
            Translation._("North America"),
            new List<string> {Translation._("Europe"), Translation._("Asia"), Translation._("Africa")}));
        return result;
    }

	/// <summary>
	/// Both lookups check ContainsKey first, so unknown ids never throw and simply mean no
	/// tutorial.
	/// </summary>
	public static TriviaTutorial getTutorialForGame(TriviaGame game)
	{
		if (game.tutorialId >= 0 && BasicTutorials.ContainsKey(game.tutorialId))
		{
			return BasicTutorials[game.tutorialId](game);
		}
		return new TriviaTutorial();
	}

	public static TriviaTutorial getTutorialForEndedGame(TriviaGame game)
	{
		if (game.tutorialId >= 0 && EndedTutorials.ContainsKey(game.tutorialId))
		{
			return EndedTutorials[game.tutorialId](game);
		}
		return new TriviaTutorial();
	}

	/// <summary>
	/// Steps 0 to 3 are scripted, and every later step falls into the last branch. The log strings
	/// tag each stage with a letter per step, A for step 0 through E for later steps.
	/// </summary>
	private static TriviaTutorial createFirstGameTutorial(TriviaGame game)
	{
        TriviaTutorial result = new TriviaTutorial();
        int my_question_count = game.tutorialQuestionId;
        // Step 0 is the only step that also hides the change-category control. It turns on the
        // wheel and box overlays with their texts and the answer hint.
        if (my_question_count == 0)
        {
            result.disableChangeCategory = true;
            result.hideChangeCategory = true;
			result.showContinueCategoryTutorial = true;
            result.disableBoxBoosters = true;
            result.disableQuestionBoosters = true;
            
            result.wheelLogTutorial =
                "TG1-A1 Wheel";
            result.confirmCategoryLogTutorial =
                "TG1-A2 ConfirmCategory";
            result.boxLogTutorial =
                "TG1-A3 OpenBox";
            result.showContinueBoxPopUpLogTutorial =
                "TG1-A4 ConfirmBox";
            result.answerQuestionLogTutorial =
                "TG1-A5 AnswerQuestion";
            result.endLevelContinueLogTutorial =
                "TG1-A6 Continue";

            result.showContinueBoxPopUp = true;
            result.answerQuestionHint = true;
            result.disableQuestionTimer = true;
			result.noAds = true;
			result.endLevelContinueTutorial = true;

			result.wheelTutorial = true;
            result.wheelTutorial_text = Translation._("Let's spin the wheel!");

			result.boxTutorial = true;
            result.boxTutorial_text = Translation._("Let's choose the box. What can be inside?");
        }
        else if (my_question_count == 1)
        {
            result.disableChangeCategory = true;
            result.showContinueCategoryTutorial = true;
            result.disableBoxBoosters = true;
            result.disableQuestionBoosters = true;
            
            result.showContinueBoxPopUp = true;
            result.disableQuestionTimer = true;
            result.noAds = true;
            result.endLevelContinueTutorial = true;

            result.wheelLogTutorial =
                "TG1-B1 Wheel";
            result.confirmCategoryLogTutorial =
                "TG1-B2 ConfirmCategory";
            result.boxLogTutorial =
                "TG1-B3 OpenBox";
            result.showContinueBoxPopUpLogTutorial =
                "TG1-B4 ConfirmBox";
            result.answerQuestionLogTutorial =
                "TG1-B5 AnswerQuestion";
            result.endLevelContinueLogTutorial =
                "TG1-B6 Continue";

            result.shouldForceWheelCategory = true;
            result.forceWheelCategory = Category.Geography;
            result.forceQuestionSelector = new TriviaTutorial.QuestionSelector(firstQuestion);
        }
		else if (my_question_count == 2)
        {
            result.disableChangeCategory = true;
            result.showContinueCategoryTutorial = true;
            result.disableBoxBoosters = true;
            result.disableQuestionBoosters = true;

            result.disableQuestionTimer = true;
            result.answerQuestionHint = true;
            result.noAds = true;
            result.endLevelContinueTutorial = true;

			result.boxTutorial = true;
            result.boxTutorial_text = Translation._("One crown is hidden in these boxes. Let's try to find this crown!");
            result.showContinueBoxPopUp = true;

            result.wheelLogTutorial =
                "TG1-C1 Wheel";
            result.confirmCategoryLogTutorial =
                "TG1-C2 ConfirmCategory";
            result.boxLogTutorial =
                "TG1-C3 OpenBox";
            result.showContinueBoxPopUpLogTutorial =
                "TG1-C4 ConfirmBox";
            result.chooseCrownLogTutorial =
                "TG1-C5 ChooseCrown";
            result.answerQuestionLogTutorial =
                "TG1-C6 AnswerQuestion";
            result.endLevelContinueLogTutorial =
                "TG1-C7 Continue";

            result.chooseCrownTutorial = true;
            result.chooseCrownTutorial_text =
                Translation._("You should choose your favorite category to win the statuette of this category!");
        }
		else if (my_question_count == 3)
        {
            result.disableChangeCategory = true;
            result.showContinueCategoryTutorial = true;
            result.disableBoxBoosters = true;
            result.disableQuestionBoosters = true;

            result.disableQuestionTimer = true;
            result.noAds = true;
            result.endLevelContinueTutorial = true;
            result.chooseCrownTutorialHighlightContinue = true;

            result.wheelLogTutorial =
                "TG1-D1 Wheel";
            result.confirmCategoryLogTutorial =
                "TG1-D2 ConfirmCategory";
            result.boxLogTutorial =
                "TG1-D3 OpenBox";
            result.showContinueBoxPopUpLogTutorial =
                "TG1-D4 ConfirmBox";
            result.chooseCrownLogTutorial =
                "TG1-D5 ChooseCrown";
            result.answerQuestionLogTutorial =
                "TG1-D6 AnswerQuestion";
            result.endLevelContinueLogTutorial =
                "TG1-D7 Continue";

            result.wheelSceneScoreTutorial = true;
            result.wheelSceneScoreTutorial_text =
            Translation._("You have 1 statuette while your opponent has 0. You need more statuettes to win this game.");
        }
        else
        {
            result.disableChangeCategory = true;
            result.disableBoxBoosters = true;
            result.noAds = true;
            result.endLevelContinueTutorial = true;
            result.chooseCrownTutorialHighlightContinue = true;
            result.wheelLogTutorial =
                "TG1-E1 Wheel";
            result.confirmCategoryLogTutorial =
                "TG1-E2 ConfirmCategory";
            result.boxLogTutorial =
                "TG1-E3 OpenBox";
            result.showContinueBoxPopUpLogTutorial =
                "TG1-E4 ConfirmBox";
            result.chooseCrownLogTutorial =
                "TG1-E5 ChooseCrown";
            result.answerQuestionLogTutorial =
                "TG1-E6 AnswerQuestion";
            result.endLevelContinueLogTutorial =
                "TG1-E7 Continue";
        }
        return result;
	}
    
    /// <summary>
    /// For the second game, step 0 shows the x-ray box booster and step 1 the bomb booster with the
    /// timer off. Every step gets the end-of-level continue overlay.
    /// </summary>
    private static TriviaTutorial game2Tutorial(TriviaGame game)
	{
		TriviaTutorial result = new TriviaTutorial();

        int my_question_count = game.tutorialQuestionId;
        if (my_question_count == 0)
        {
            result.disableChangeCategory = true;
            result.endLevelContinueTutorial = true;
            result.chooseCrownTutorialHighlightContinue = true;

            result.boxBoosterTutorial = true;
            result.boosterTutorial_id = Booster.Box_X_Ray;
            result.boosterTutorial_text =
                Translation._("I have a surprise for you. This x-ray will help you to see the content of all boxes.");
        }
        else if (my_question_count == 1)
        {
            result.levelBoosterTutorial = true;
            result.boosterTutorial_id = Booster.Bomb;
            result.boosterTutorial_text =
                Translation._("This Booster helps to eliminate 2 wrong answers. Let's try!");
            result.disableQuestionTimer = true;
            result.endLevelContinueTutorial = true;
        }
        else
        {
            result.endLevelContinueTutorial = true;
        }

        return result;
	}

    /// <summary>
    /// For the third game, every step gets continue overlays for the opponent's turn and for the
    /// end of the level.
    /// </summary>
    private static TriviaTutorial game3Tutorial(TriviaGame game)
	{
        return new TriviaTutorial
        {
            opponentTurnContinueTutorial = true,
			endLevelContinueTutorial = true
        };
	}
    
    private static TriviaTutorial endLevelContinueTutorial(TriviaGame game)
    {
        return new TriviaTutorial
        {
			endLevelContinueTutorial = true
        };
    }
    
	/// <summary>
	/// Has a side effect: the game passed in loses its rematch option before the stars explanation
	/// is returned.
	/// </summary>
	private static TriviaTutorial firstWonGame(TriviaGame game)
	{
		game.canRematch = false;
		return new TriviaTutorial
        {
			experienceAndStarsTutorial = true,
			experienceAndStarsTutorial_text =
			Translation._("You will be receiving experience and stars when you win each game. You need more stars to become the top player.")
        };
	}
    
    /// <summary>
    /// Shared by ended ids 1 and 2, and it also clears rematch on the game.
    /// </summary>
    private static TriviaTutorial wonGameContinueTutorial(TriviaGame game)
    {
		game.canRematch = false;
        return new TriviaTutorial
        {
			endedGameContinueTutorial = true
        };
    }
}
