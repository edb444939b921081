/*
 * The score of a game: both players' scores and the crowns each has won. The scenes show it in
 * full; a games-list row shows the compact style without the crowns.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameScore : MonoBehaviour
{
	public enum Style
	{
		Default,
		GamesList
	}

	public static Color GamesListWinColor = new Color32(64, 160, 48, 255);
	public static Color GamesListLoseColor = new Color32(200, 48, 48, 255);

	public UILabel labelMyScore;
	public UILabel labelOpponentScore;
	public UILabel labelMyCrowns;
	public UILabel labelOpponentCrowns;

	Style _style = Style.Default;
	TriviaGame _game;

	public Style style
	{
		set
		{
			_style = value;
			updateWidget();
		}
	}

	public TriviaGame game
	{
		set
		{
			_game = value;
			updateWidget();
		}
	}

	void updateWidget()
	{
		if (_game == null)
		{
			return;
		}
		labelMyScore.text = _game.me.score.ToString();
		labelOpponentScore.text = _game.opponent.score.ToString();

		bool show_crowns = _style == Style.Default;
		labelMyCrowns.gameObject.SetActive(show_crowns);
		labelOpponentCrowns.gameObject.SetActive(show_crowns);
		labelMyCrowns.text = crownsText(_game.me.crowns);
		labelOpponentCrowns.text = crownsText(_game.opponent.crowns);
	}

	static string crownsText(TriviaCategoryCrowns crowns)
	{
		List<string> names = new List<string>();
		for (int i = 0; i < TriviaCategoryCrowns.CATEGORIES; i++)
		{
			if (crowns.hasCrown(i))
			{
				names.Add(CategoryManager.getCategoryName((Category)i));
			}
		}
		return string.Join(", ", names.ToArray());
	}
}
