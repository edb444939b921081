/// <summary>
/// Right and wrong answer counts for one question category.
/// </summary>
public struct CategoryStats {
    public int right;
    public int wrong;

    public CategoryStats(int r, int w) {
        right = r;
        wrong = w;
    }
}
