/// <summary>
/// A game with an experience value that stays -1 unless assigned.
/// </summary>
public class ApiGameStatusResult {
    public TriviaGame game;
    public int experience = -1;

    public ApiGameStatusResult() {
    }
}
