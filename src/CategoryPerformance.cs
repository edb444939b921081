/// <summary>
/// Holds a performance value plus flags for best and worst category.
/// </summary>
public class CategoryPerformance {
	public int performance;
	public bool isWorstCategory;
	public bool isBestCategory;
}
