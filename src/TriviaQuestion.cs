/*
 * Parses a trivia question whose four answers arrive with the right one first, then shuffles them
 * so the right answer's position varies. readQuestionArray builds a list from an array of JSON
 * strings and stamps each question with the given category.
 */
using System.Collections.Generic;

public class TriviaQuestion : JSONSupport
{
	public string text;

	public string id;

	public Category category;

	public Answer[] answers = new Answer[4];

	/// <summary>
	/// Scans all four slots and returns the first answer flagged right, or null if none is.
	/// </summary>
	public Answer rightAnswer
	{
		get
		{
			for (int i = 0; i < 4; i++)
			{
				if (this.answers[i] != null && this.answers[i].isRight)
				{
					return this.answers[i];
				}
			}
			return null;
		}
	}

    public override void fromJSON(JSONObject obj)
    {
        this.text = obj.getString("q");
        if (obj.hasKey("id"))
        {
            this.id = obj.getString("id");
        }
        JSONArray answerTexts = obj.getArray("a");
        for (int i = 0; i < 4; i++)
        {
            Answer item = new Answer();
            // The server lists the right answer at index 0. For example, ["A","B","C","D"] marks A
            // right before the shuffle moves it.
            item.isRight = (i == 0);
            item.answer = answerTexts.getString(i);
            this.answers[i] = item;
        }
        URandom.shuffleArray<Answer>(this.answers);
    }

    public static List<TriviaQuestion> readQuestionArray(JSONArray arr, Category category)
    {
        List<TriviaQuestion> list = new List<TriviaQuestion>();
        for (int i = 0; i < arr.Count; i++)
        {
            // Each element is itself a JSON text, which is parsed separately.
            string content = arr.getString(i);
            JSONObject obj = JSONObject.createFromString(content);
            TriviaQuestion item = JSONObject.read<TriviaQuestion>(obj);
            item.category = category;
            list.Add(item);
        }
        return list;
    }

    public class Answer
    {
        public string answer;

        public bool isRight;

        public Answer()
        {
        }

        public Answer(string answer, bool is_right)
        {
            this.answer = answer;
            this.isRight = is_right;
        }
    }
}
