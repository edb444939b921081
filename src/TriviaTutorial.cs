/*
 * Holds tutorial settings for a game as plain public fields with no logic of their own. Every flag
 * starts false, every text starts null, and the category and booster start at their enum defaults.
 */
using System.Collections.Generic;

public class TriviaTutorial
{
	/// <summary>
	/// Takes a category and returns questions. Its signature matches
	/// TriviaNextMove.getCrownQuestion, so that method can be assigned to forceQuestionSelector.
	/// </summary>
	public delegate List<TriviaQuestion> QuestionSelector(Category category);
	
	public bool shouldForceWheelCategory;
	
	public Category forceWheelCategory;
	
	public TriviaTutorial.QuestionSelector forceQuestionSelector;
	
	public bool noAds;
	
	public bool disableChangeCategory;
	
	public bool hideChangeCategory;
	
	public string answerQuestionLogTutorial;
	
	public bool disableQuestionBoosters;
	
	public bool answerQuestionHint;
	
	public bool disableQuestionTimer;
	
	public string confirmCategoryLogTutorial;
	
	public string chooseCrownLogTutorial;
	
	public string boxLogTutorial;
	
	public bool boxTutorial;
	
	public string boxTutorial_text;
	
	public bool disableBoxBoosters;
	
	public bool boxBoosterTutorial;
	
	public bool showContinueCategoryTutorial;
	
	public bool chooseCrownTutorial;
	
	public string chooseCrownTutorial_text;
	
	public bool chooseCrownTutorialHighlightContinue;
	
	public string wheelLogTutorial;
	
	public bool showContinueBoxPopUp;
	
	public string showContinueBoxPopUpLogTutorial;
	
	public string endLevelContinueLogTutorial;
	
	public bool endLevelContinueTutorial;
	
	public bool opponentTurnContinueTutorial;
	
	public bool experienceAndStarsTutorial;
	
	public string experienceAndStarsTutorial_text;
	
	public bool endedGameContinueTutorial;
	
	public bool levelBoosterTutorial;
	
	public Booster boosterTutorial_id;
	
	public string boosterTutorial_text;
	
	public bool wheelTutorial;
	
	public string wheelTutorial_text;
	
	public bool wheelSceneScoreTutorial;
	
	public string wheelSceneScoreTutorial_text;
}
