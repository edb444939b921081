/*
 * Maps a category to its translated name and hero name, and rates the current player's accuracy in
 * one category against the others. The two name tables are built on first access and then kept in
 * static fields. getCategoryPerformance turns each category's right and wrong counts into a
 * percentage, sorts the categories that have enough answers, and flags the requested one as worst
 * or best by which third of that ranking it falls into.
 */
using UnityEngine;
using System.Collections.Generic;

public class CategoryManager
{
    /// <summary>
    /// Used twice: a category needs this many answers to be ranked, and this many ranked categories
    /// are needed before any best or worst flag is set.
    /// </summary>
    private const int MIN_FOR_PERFORMANCE = 3;

    private static string[] _category_cache = null;

    private static string[] categoryTranslations
    {
        get
        {
            // Built once on first use, so the strings stay in the language that was active at that
            // moment.
            if (_category_cache == null)
            {
                _category_cache = new string[] {
                    Translation._("History"),
                    Translation._("Sport"),
                    Translation._("Art"),
                    Translation._("Entertainment"),
                    Translation._("Geography"),
                    Translation._("Science")
                };
            }

            return _category_cache;
        }
    }

    private static string[] _heroes_cache = null;

    private static string[] heroTranslations
    {
        get
        {
            if (_heroes_cache == null)
            {
                _heroes_cache = new string[] {
                    Translation._("Henry"),
                    Translation._("Billie"),
                    Translation._("Grace"),
                    Translation._("Elvis"),
                    Translation._("Leonardo"),
                    Translation._("Albert")
                };
            }

            return _heroes_cache;
        }
    }


    public static string getCategoryName(Category category)
    {
        // Indexed by the enum's integer value, so the array order must match the Category enum's
        // order.
        return categoryTranslations[(int)category];
    }

    public static string getCategoryHeroName(Category category)
    {
        return heroTranslations[(int)category];
    }
	
	public static bool canUseChangeRewarded() {
		return RewardedAds.Instance.canShow ();
	}

    public static CategoryPerformance getCategoryPerformance(Category category)
    {
        int category_int = (int)category;
        Player player = Api.Instance.currentPlayer;

        List<CategoryAndPerformace> sorted_list = new List<CategoryAndPerformace>();
        for (int i = 0; i < Player.CATEGORIES_COUNT; ++i)
        {
            CategoryStats stats = player.stats[i];
            int total = stats.right + stats.wrong;
            if (total >= MIN_FOR_PERFORMANCE)
            {
                CategoryAndPerformace item = new CategoryAndPerformace();
                // Rounded percentage of right answers, for example 7 right and 3 wrong gives 70.
                item.performance = Mathf.RoundToInt(100f * stats.right / total);
                item.category = i;
                sorted_list.Add(item);
            }
        }

        bool isWorstCategory = false;
        bool isBestCategory = false;
        // Returned unchanged as 100 when the category has too few answers or fewer than three
        // categories qualify.
        int performance = 100;
        if (sorted_list.Count >= MIN_FOR_PERFORMANCE)
        {
            sorted_list.Sort(delegate (CategoryAndPerformace a, CategoryAndPerformace b) {
                // Ascending, so the weakest category comes first.
                return a.performance - b.performance;
            });

            int my_position = -1;
            for (int i = 0, l = sorted_list.Count; i < l; ++i)
            {
                if (sorted_list[i].category == category_int)
                {
                    my_position = i;
                    performance = sorted_list[i].performance;
                    break;
                }
            }

            if (my_position >= 0)
            {
                int length = sorted_list.Count;
                // With 6 ranked, length/3 is 2: positions 0–1 are worst, positions 4–5 are best,
                // and 2–3 get neither flag. With 3 ranked, only position 0 is worst and only
                // position 2 is best.
                if (my_position < (length / 3))
                {
                    isWorstCategory = true;
                }
                else if (my_position >= (length / 3 * 2))
                {
                    isBestCategory = true;
                }
            }
        }

        CategoryPerformance retval = new CategoryPerformance();
        retval.performance = performance;
        retval.isBestCategory = isBestCategory;
        retval.isWorstCategory = isWorstCategory;
        return retval;
    }

    private struct CategoryAndPerformace
    {
        public int performance;
        public int category;
    }
}
