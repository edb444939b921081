/*
 * Records which of the six categories a player has crowned, read from a JSON array of category
 * numbers.
 */
using System.Collections.Generic;

public class TriviaCategoryCrowns
{
	public const int CATEGORIES = 6;
	
	private bool[] _categories = new bool[CATEGORIES];
	
	/// <summary>
	/// Clears every flag first, then sets the flags whose index is in range. For example, [0, 3, 7]
	/// sets 0 and 3 and drops 7.
	/// </summary>
	private void fillWithValues(List<int> list = null)
	{
		for (int i = 0; i < CATEGORIES; i++)
		{
			this._categories[i] = false;
		}
		if (list != null)
		{
			foreach (int id in list)
			{
				if (id < CATEGORIES && id >= 0)
				{
					this._categories[id] = true;
				}
			}
		}
	}
	
	public bool hasCrown(int id)
	{
		// Out-of-range ids report no crown instead of throwing.
		return id >= 0 && id < CATEGORIES && this._categories[id];
	}
	
	public bool hasCrown(Category category)
	{
		return this.hasCrown((int)category);
	}
	
	/// <summary>
	/// A null array leaves the current flags unchanged.
	/// </summary>
	public void fromJSON(JSONArray arr)
	{
		if (arr != null)
		{
			this.fillWithValues(JSONArray.readInt(arr));
		}
	}
}
