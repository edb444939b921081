/*
 * Holds a player's games in three lists: the player's turn, the opponent's turn, and ended.
 */
using System.Collections.Generic;

public class ApiGameList {

    public List<TriviaGame> myTurn = new List<TriviaGame>();
    public List<TriviaGame> opponentTurn = new List<TriviaGame>();
    public List<TriviaGame> ended = new List<TriviaGame>();

    public ApiGameList() {}
}
