/*
 * Builds share posts for level-ups, new crowns, finishing the game, won prizes and questions, and
 * picks an image for each. performShare fills any field left null with a default and passes the
 * post to SocialShare. A share checkbox is also tracked; it can be off by flag or off until a
 * deadline in Time.realtimeSinceStartup seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShareManager
{
    const string ShareLevelBaseUrl = "share-q-";

    bool is_active_checkbox;
    /// <summary>
    /// Deadline in whole seconds since startup; 0 means no temporary block.
    /// </summary>
    int disabled_until;

    public ShareManager()
    {
        is_active_checkbox = true;

        ShareCustomImages = new Dictionary<string, List<string>> {
            { "ClaimPrize", new List<string> { "share-bonus.png", "share-boosters.png", "share-coins.png" } },
            { "LevelUp", new List<string> { "share-level-up.png" } },
            { "LeagueUp", new List<string> { "share-crown.png" } },
            { "FinishGame", new List<string> { "share-won-1.png", "share-won-2.png" } }
        };
    }

    /// <summary>
    /// Active only when the flag is set and the deadline has passed. Example:
    /// disableCheckboxTemporary(60) at 100.7 seconds sets 160, so it reads inactive until then.
    /// </summary>
    public bool isActiveCheckBox()
    {
        return (is_active_checkbox && disabled_until < Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Toggles the effective state rather than the raw flag. A checkbox that is inactive only
    /// because of the deadline turns on, and its deadline is cleared, so it is active at once.
    /// </summary>
    public void changeCheckBox()
    {
        is_active_checkbox = !isActiveCheckBox();
        if (is_active_checkbox)
        {
            disabled_until = 0;
        }
    }

    public void disableCheckbox()
    {
        is_active_checkbox = false;
    }

    /// <summary>
    /// Leaves the flag alone; the cast drops the fraction of the current time.
    /// </summary>
    public void disableCheckboxTemporary(int time_seconds)
    {
        disabled_until = (int)Time.realtimeSinceStartup + time_seconds;
    }

    public void makeActiveCheckBox()
    {
        is_active_checkbox = true;
    }

    /// <summary>
    /// Always uses the same text and appends "_A" to refId.
    /// </summary>
    private void setDefaultDescription(SocialShare.Share share)
    {
        string kind = "_A";
        string description = Translation._("This quiz is the best game! Do you know the answers to all questions? Play now!");

        share.refId += kind;
        share.description = description;
    }

    /// <summary>
    /// Only null fields are filled, so refId gets the suffix only when the caller left description
    /// null; shareQuestion sets one and keeps "answer".
    /// </summary>
    private void performShare(SocialShare.Share share, CallbackSuccess callback)
    {
        if (share.description == null) {
            setDefaultDescription(share); 
        }
        if (share.caption == null) { share.caption = "Trivia World"; }
        if (share.url == null) { share.url = "https://fb.me/YOUR_APP_LINK_ID"; }
        if (share.image == null) { share.image = "https://trivia.example/m4/triviaworld/web/res/Share/invite-friends.png"; }

        SocialShare.Instance.share(share, callback);
    }

    Dictionary<string, List<string>> ShareCustomImages;

    /// <summary>
    /// The file name ends with the category's enum number; for example, value 3 gives
    /// share-q-3.png.
    /// </summary>
    private string getCategoryImage(Category category_id)
    {
        return "https://trivia.example/m4/triviaworld/web/res/Share/" + ShareLevelBaseUrl + ((int)category_id).ToString() + ".png";
    }

    /// <summary>
    /// Picks one file at random from the list for id; an id missing from ShareCustomImages throws
    /// KeyNotFoundException.
    /// </summary>
    private string getCustomImage(string id)
    {
        List<string> all = ShareCustomImages[id];
        string image = "https://trivia.example/m4/triviaworld/web/res/Share/" + URandom.getArrayRandomElement(all);
        return image;
    }
    
    public void shareLevelUp(int level, CallbackSuccess callback)
    {
        SocialShare.Share share = new SocialShare.Share();
        share.image = getCustomImage("LevelUp");
        share.refId = "level_up";
        share.title = Translation._("Level Up") + " " + level.ToString() + "!";

        performShare(share, callback);
    }

    public void shareNewLeague(int league, CallbackSuccess callback)
    {
        SocialShare.Share share = new SocialShare.Share();
        share.image = getCustomImage("LeagueUp");
        share.refId = "league_up";
        share.title = Translation._("New crown") + " " + RankManager.getCrownInfo(league).title + "!";

        performShare(share, callback);
    }

    public void shareFinishGame(CallbackSuccess callback)
    {
        SocialShare.Share share = new SocialShare.Share();
        share.image = getCustomImage("FinishGame");
        share.refId = "game_end";
        share.title = Translation._("I have just finished the game!");

        performShare(share, callback);
    }

    public void shareWinPrize(string prize, CallbackSuccess callback)
    {
        SocialShare.Share share = new SocialShare.Share();
        share.image = getCustomImage("ClaimPrize");
        share.refId = "prize";
        share.title = Translation._("I have received the gift!") + " " + prize + "!";

        performShare(share, callback);
    }

    public void shareQuestion(TriviaQuestion question, CallbackSuccess callback)
    {
        SocialShare.Share share = new SocialShare.Share();
        share.image = getCategoryImage(question.category);
        share.refId = "answer";
        share.title = question.text;
        // Joins answers as "1. A / 2. B / 3. C", numbered from 1 in array order.
        string answers = string.Empty;
        for (int i = 0; i < question.answers.Length; i++)
        {
            string answerText = question.answers[i].answer;
            if (i > 0)
            {
                answers += " / ";
            }
            answers += (i + 1) + ". " + answerText;
        }
        share.description = answers;
        performShare(share, callback);
    }

    #region 'Singleton' implements
    private static ShareManager instance;

    /// <summary>
    /// Drops the instance; the next one starts with the checkbox active and no deadline.
    /// </summary>
    public static void relogin()
    {
        instance = null;
    }

    public static ShareManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShareManager();
            }
            return instance;
        }
    }
    #endregion
}
