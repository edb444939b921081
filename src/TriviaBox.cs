/*
 * Turns a server box string into the board of boxes for a turn. Each character picks a box's
 * content, its case tells whether the box is opened, and its position is the box id. A random
 * generator seeded from the lowercased string chooses the background and question images, so the
 * same board always draws the same pictures, and opening a box (which changes a letter's case)
 * does not reshuffle them. Each content also gets a TriviaQuestionRule for how its questions are
 * answered, and contentInfo supplies the translated title, text and color for a box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets the answer requirements for a box: how many questions are asked, how many must be right, an
/// optional time limit and crown flags. The defaults ask one question that needs one right answer,
/// and totalTime stays -1 unless a time attack sets it.
/// </summary>
public class TriviaQuestionRule
{
	public bool timeAttack;
	
	public bool disableReplace;
	
	public float totalTime = -1f;
	
	public int questions = 1;
	
	public int right = 1;
	
	public bool forCrown;
	
	public bool crownAfterSuccess;
};

public class TriviaBox
{
	public int boxId;

    public bool isOpened;
    
	public BoxContent content;

    public BoxContentImage imageContent = BoxContentImage.Question0;

    public BoxBackgroundImage imageBackground;

    public TriviaQuestionRule questionRule;

    public bool crown;

    /// <summary>
    /// A fresh rule is built on each get, so a caller may change the returned rule without
    /// affecting others. Crown boxes get no questionRule of their own in createFromChar.
    /// </summary>
    public static TriviaQuestionRule crownRule
    {
        get
        {
            return new TriviaQuestionRule { questions = 1, right = 1, forCrown = true };
        }
    }

    /// <summary>
    /// Maps a lowercase code letter to its content. Letters not listed fall back to a plain
    /// question.
    /// </summary>
    private static Dictionary<char, BoxContent> ContentCodes;

    static TriviaBox()
    {
        ContentCodes = new Dictionary<char, BoxContent>
        {
            {'q', BoxContent.Question},
            {'c', BoxContent.Crown},
            {'a', BoxContent.TwoQuestionsToCrown},
            {'b', BoxContent.TwoQuestions},
            {'d', BoxContent.TimeAttack3}
        };
    }

    /// <summary>
    /// The seed is 1 plus each character's code times its 1-based position, after lowercasing. For
    /// example, "qc" gives 1 + 1·113 + 2·99 = 312. Case is ignored, so opened and closed boards
    /// share a seed.
    /// </summary>
    private static System.Random createBasedOnString(string str)
    {
        str = str.ToLower();
        
        int seed = 1;
        for (int i = 0; i < str.Length; i++)
        {
            char ch = str[i];
            seed += (i + 1) * (int)ch;
        }

        return new System.Random(seed);
    }

    public static List<TriviaBox> createFromString(string boxes_str)
    {
        List<TriviaBox> list = new List<TriviaBox>();

        // One generator is shared across the boxes in order, so each box's images depend on the
        // draws made for the boxes before it.
        System.Random rnd = createBasedOnString(boxes_str);

        for (int i = 0; i < boxes_str.Length; i++) {
            list.Add(createFromChar(i, boxes_str[i], rnd));
        }

        return list;
    }

    private static TriviaBox createFromChar(int box_id, char ch, System.Random rnd)
    {
        // An uppercase letter marks an opened box, because lowering it changes it and sets
        // isOpened to true. Lowercase letters and non-letters count as closed.
        char lower = char.ToLower(ch);
        TriviaBox box = new TriviaBox();

        if (ContentCodes.ContainsKey(lower))
        {
            box.content = ContentCodes[lower];
        }
        else
        {
            box.content = BoxContent.Question;
        }

        box.isOpened = (lower != ch);
        box.boxId = box_id;

        // Next(0, 3) yields 0, 1 or 2, so one of the three backgrounds is always set.
        int rBackground = rnd.Next(0, 3);
        if (rBackground == 0)
        {
            box.imageBackground = BoxBackgroundImage.Background0;
        }
        else if (rBackground == 1)
        {
            box.imageBackground = BoxBackgroundImage.Background1;
        }
        else if (rBackground == 2)
        {
            box.imageBackground = BoxBackgroundImage.Background2;
        }

        // Every box draws once for its background, and only plain questions draw a second time for
        // the question image. Changing which branches draw shifts the images of every later box.
        if (box.content == BoxContent.Crown)
        {
            box.crown = true;
            box.imageContent = BoxContentImage.Crown;
        }
        else if (box.content == BoxContent.TimeAttack3)
        {
            box.imageContent = BoxContentImage.Hero0;
            // A time attack asks three questions, needs all three right within 30 seconds in
            // total, and disables replacing.
            box.questionRule = new TriviaQuestionRule();
            box.questionRule.timeAttack = true;
            box.questionRule.totalTime = 30;
            box.questionRule.questions = 3;
            box.questionRule.right = 3;
            box.questionRule.disableReplace = true;
        }
        else if (box.content == BoxContent.TwoQuestions)
        {
            box.imageContent = BoxContentImage.Hero1;
            box.questionRule = new TriviaQuestionRule();
            // Two questions, where one right answer is enough.
            box.questionRule.questions = 2;
            box.questionRule.right = 1;
        } 
        else if (box.content == BoxContent.TwoQuestionsToCrown)
        {
            box.imageContent = BoxContentImage.Hero2;
            box.questionRule = new TriviaQuestionRule();
            // Two questions, both of which must be right, after which a crown attempt follows.
            box.questionRule.questions = 2;
            box.questionRule.right = 2;
            box.questionRule.crownAfterSuccess = true;
        }
        else
        {
            // Plain questions and unknown codes land here and pick one of two question images.
            int rQuestion = rnd.Next(0, 2);
            if (rQuestion == 0)
            {
                box.imageContent = BoxContentImage.Question0;
            }
            else
            {
                box.imageContent = BoxContentImage.Question1;
            }

            box.questionRule = new TriviaQuestionRule();
            box.questionRule.questions = 1;
            box.questionRule.right = 1;
        }


        return box;
    }


    /// <summary>
    /// Built anew on each read with translated text. The hero name comes from the category tied to
    /// each special box, and plain and crown boxes have none.
    /// </summary>
    public ContentInfo contentInfo
    {
        get
        {
            ContentInfo ci = new ContentInfo();
            if (content == BoxContent.Question)
            {
                ci.title = Translation._("Simple question");
                ci.description = Translation._("Answer the question correctly to continue playing!");
                ci.color = Color.white;
            }
            else if (content == BoxContent.Crown)
            {
                ci.title = Translation._("Crown");
                ci.description = Translation._("Answer the question correctly and win a statuette!");
                ci.color = new Color32(255, 200, 19, 255);
            }
            else if (content == BoxContent.TwoQuestionsToCrown)
            {
                ci.title = Translation._("Two question to the crown");
                ci.description = Translation._("Answer two questions correctly and Albert will give you a chance to win the statuette!");
                ci.hero = CategoryManager.getCategoryHeroName(Category.Science);
                ci.color = new Color32(80, 255, 19, 255);
            }
            else if (content == BoxContent.TwoQuestions)
            {
                ci.title = Translation._("One correct answer");
                ci.description = Translation._("Answer one of two questions correctly with Henry");
                ci.hero = CategoryManager.getCategoryHeroName(Category.History);
                ci.color = new Color32(255, 240, 0, 255);
            }
            else if (content == BoxContent.TimeAttack3)
            {
                ci.title = Translation._("30 seconds questions");
                ci.description = Translation._("Answer 3 questions correctly in 30 seconds with the help of Elvis");
                ci.hero = CategoryManager.getCategoryHeroName(Category.Entertainment);
                ci.color = new Color32(255, 0, 250, 255);
            }
            return ci;
        }
    }

    public class ContentInfo
    {
        public string title;
        public string description;
        public string hero;
        public Color color;
    }
}
