/*
 * Shows one titled section of games, chosen by the serialized _mode. Awake sets the title,
 * background and close-button visibility once. updateGamesList hides the section when it is empty,
 * rebuilds one GameInList row per game and relays row clicks through signalOnGameClick. The close
 * button is shown only for ended games and raises signalOnDeleteClosedGames.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class TriviaGameList : MonoBehaviour
{
	public enum Mode { MyTurn = 0, OpponentTurn = 1, Ended = 2 }

	public CandyLabel titleLabel;
	public GGButton closeButton;
	public UI2DSprite panelBackground;
	public UIGrid listGrid;
	public List<Sprite> backgrounds;
	public GameObject oneItemPrefab;
	public UIScrollView parentScrollview;

	[NonSerialized] public SignalTriviaGame signalOnGameClick = new SignalTriviaGame();
	[NonSerialized] public SignalVoid signalOnDeleteClosedGames = new SignalVoid();

	private UIWidget _close_widget;
	
	private UIWidget closeWidget
	{
		get
		{
			if (_close_widget == null)
			{
				_close_widget = closeButton.GetComponent<UIWidget>();
			}
			
			return _close_widget;
		}
	}

	public Mode _mode;
	private void updateMode()
	{
		if (_mode == Mode.Ended)
		{
			closeButton.gameObject.SetActive(true);
		}
		else
		{
			closeButton.gameObject.SetActive(false);
		}

		// Enum values index the sprite list directly, so backgrounds needs three entries in
		// MyTurn, OpponentTurn, Ended order.
		panelBackground.sprite2D = backgrounds[(int)_mode];
		
		switch (_mode)
		{
			case Mode.MyTurn:
				titleLabel.text = Translation._("Your turn");
				break;
			case Mode.OpponentTurn:
				titleLabel.text = Translation._("Opponent turn");
				break;
			default:
				titleLabel.text = Translation._("Ended games");
				break;
		}
	}

	private void updateVisibility(List<TriviaGame> games)
	{
        // Unity's overloaded == reports a destroyed component as null, so a call that reaches a
        // destroyed list returns without touching it.
        if ((this == null) || (gameObject == null))
        {
            return;
        }
		if (games == null || games.Count == 0)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	private void deleteOldRows()
	{
		Transform tr = listGrid.transform;
		// Always takes index 0 because the child list shrinks. The loop ends only if each
		// destroyed child leaves the grid at once.
		while(tr.childCount > 0)
		{
			Transform child = tr.GetChild( 0 );
			NGUITools.Destroy( child );
		}
	}

	private void appendNewRows( List<TriviaGame> games)
	{
		if (games == null) return;
		for (int i = 0; i < games.Count; i++)
		{
			GameObject obj = NGUITools.AddChild(listGrid.gameObject, oneItemPrefab);
			GameInList item = obj.GetComponent<GameInList>();
            // The first row (index 0) counts as odd, so stripes alternate odd, even, odd from the
            // top.
            if (i % 2 == 0)
            {
                item.isOdd = true;
            }
            else
            {
                item.isOdd = false;
            }
			item.game = games[i];
			item.dragScrollview.scrollView = parentScrollview;
            item.signalOnGameClick.AddListener(onGameClick);
		}
	}

    /// <summary>
    /// Runs after the rows change, so the grid lays them out and the close button and title anchors
    /// follow the new layout.
    /// </summary>
    private void updatePositions()
    {
        listGrid.Reposition();
        closeWidget.UpdateAnchors();
        titleLabel.uilabel.UpdateAnchors();
    }

	public void updateGamesList(List<TriviaGame> games)
    {
        if ((this == null) || (gameObject == null))
        {
            return;
        }
        updateVisibility(games);
		deleteOldRows();
		appendNewRows(games);
        updatePositions();
	}
	
	private void onGameClick(TriviaGame game)
    {
        signalOnGameClick.Invoke(game);
    }
	
	void Awake()
	{
		closeButton.signalOnClick.AddListener(signalOnDeleteClosedGames);

		updateMode();
	}
}
