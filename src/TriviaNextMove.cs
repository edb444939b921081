/*
 * Reads one turn's data: the wheel category, its questions, the box layout string and, per
 * category index, optional crown questions.
 */
using System.Collections.Generic;

public class TriviaNextMove : JSONSupport
{
	public Category wheel;

	public List<TriviaQuestion> questions;

    public List<TriviaBox> boxes = new List<TriviaBox>();

	public List<Category> crownsAvaliable = new List<Category>();

	private Dictionary<Category, List<TriviaQuestion>> crowns = new Dictionary<Category, List<TriviaQuestion>>();

	/// <summary>
	/// Only categories listed in crownsAvaliable have an entry. Any other key makes the dictionary
	/// indexer throw.
	/// </summary>
	public List<TriviaQuestion> getCrownQuestion(Category category)
	{
		return this.crowns[category];
	}
	
	public override void fromJSON(JSONObject obj)
	{
		this.wheel = (Category)obj.getInt("wheel");
		this.boxes = TriviaBox.createFromString(obj.getString("boxes"));
		// The wheel questions take the wheel category. Crown questions below take their own
		// category.
		this.questions = TriviaQuestion.readQuestionArray(obj.getArray("questions"), this.wheel);
		JSONArray crownArray = obj.getArray("crowns");
		// Index i of "crowns" is the category number. Null entries mean that category has no crown
		// questions, and they are left out of crownsAvaliable.
		for (int i = 0; i < crownArray.Count; i++)
		{
			Category category = (Category)i;
			JSONArray questionArray = crownArray.getArray(i);
			if (questionArray != null)
			{
				this.crownsAvaliable.Add(category);
				this.crowns[category] = TriviaQuestion.readQuestionArray(questionArray, category);
			}
		}
	}
}
