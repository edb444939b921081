// Stand-in for the game's server: the question bank read from questions.json beside the program.
// Shape: { "<lang>": [ { "category": 0..5, "name": "...", "questions": [ { "id", "q", "a": [right, wrong, wrong, wrong] } ] } ] }
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer;

public class Question {
	public string Id;
	public string Text;
	public string[] Answers;

	/// <summary>The client reads each question as a JSON text inside a string (TriviaQuestion.cs).</summary>
	public string Encode() {
		JsonObject o = new JsonObject();
		o["id"] = Id;
		o["q"] = Text;
		JsonArray answers = new JsonArray();
		foreach (string answer in Answers) {
			answers.Add(answer);
		}
		o["a"] = answers;
		return o.ToJsonString();
	}
}

public class QuestionBank {
	public const string DefaultLang = "en";

	readonly Dictionary<string, List<Question>[]> _byLang = new Dictionary<string, List<Question>[]>();

	public static QuestionBank Load(string path) {
		QuestionBank bank = new QuestionBank();
		JsonObject root = (JsonObject)JsonNode.Parse(File.ReadAllText(path));
		foreach (KeyValuePair<string, JsonNode> lang in root) {
			List<Question>[] categories = new List<Question>[Rules.CategoryCount];
			for (int i = 0; i < categories.Length; i++) {
				categories[i] = new List<Question>();
			}
			foreach (JsonNode set in (JsonArray)lang.Value) {
				int category = (int)set["category"];
				foreach (JsonNode item in (JsonArray)set["questions"]) {
					JsonArray answers = (JsonArray)item["a"];
					if (answers.Count != 4) {
						throw new InvalidDataException("question " + (string)item["id"] + " needs 4 answers");
					}
					Question q = new Question();
					q.Id = (string)item["id"];
					q.Text = (string)item["q"];
					q.Answers = new string[4];
					for (int i = 0; i < 4; i++) {
						q.Answers[i] = (string)answers[i];
					}
					categories[category].Add(q);
				}
			}
			bank._byLang[lang.Key] = categories;
		}
		if (!bank._byLang.ContainsKey(DefaultLang)) {
			throw new InvalidDataException("questions.json has no \"" + DefaultLang + "\" questions");
		}
		foreach (List<Question> category in bank._byLang[DefaultLang]) {
			if (category.Count == 0) {
				throw new InvalidDataException("questions.json lacks a category in \"" + DefaultLang + "\"");
			}
		}
		return bank;
	}

	/// <summary>
	/// Picks count different questions of a category in the language (else English), preferring
	/// ones whose id is not in used; when too few are unused, used ones fill the rest.
	/// </summary>
	public List<Question> Pick(string lang, int category, int count, ICollection<string> used, Random random) {
		List<Question>[] categories;
		if (lang == null || !_byLang.TryGetValue(lang, out categories) || categories[category].Count == 0) {
			categories = _byLang[DefaultLang];
		}
		List<Question> fresh = new List<Question>();
		List<Question> stale = new List<Question>();
		foreach (Question q in categories[category]) {
			(used.Contains(q.Id) ? stale : fresh).Add(q);
		}
		shuffle(fresh, random);
		shuffle(stale, random);
		fresh.AddRange(stale);
		return fresh.GetRange(0, Math.Min(count, fresh.Count));
	}

	static void shuffle(List<Question> list, Random random) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = random.Next(i + 1);
			Question t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}
}
