/*
 * Whose move a game waits for, or that it has ended.
 */
public enum TriviaGameMode
{
    MyTurn,
    OpponentTurn,
    Ended,
}
