/*
 * Holds experience constants and a ten-entry league table with rank ranges and an experience
 * multiplier. It also builds leaderboard rows. getCrownInfo clamps a league id and derives the
 * rank range, the experience per right answer and per win, and a translated crown title, caching
 * the result. createTopList merges the current player into a fetched leaderboard, caps it at about
 * fifty rows, sorts it by rank descending and numbers places from 1. The country, world and league
 * lists all go through createTopList, and the league list can be cut to a top three plus the
 * player's own row.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankManager
{
    public const int Experience_Win = 300;
    public const int Experience_Draw = 200;
    public const int Experience_Lose = 50;
    public const int Experience_WinTimeout = 150;
    public const int Experience_RightAnswer = 10;
    public const int Experience_WrongAnswer = 5;
    /// <summary>
    /// Sets both the number of league entries and the size of the crown cache, covering league ids
    /// 0–9.
    /// </summary>
    private const int LeaguesSupported = 10;

    private struct LeagueInfo
    {
        public int minRank;
        public int maxRank;
        public int experience;

        public LeagueInfo(int minRank, int maxRank, int experience)
        {
            this.minRank = minRank;
            this.maxRank = maxRank;
            this.experience = experience;
        }
    }

    private static List<LeagueInfo> leagues;

    static RankManager()
    {
        // List position equals league id, so entry 0 is league 0. The last field is the multiplier
        // applied to the per-answer and per-win experience.
        List<LeagueInfo> leagues_list = new List<LeagueInfo>();
        leagues_list.Add(new LeagueInfo(0, 299, 1));
        leagues_list.Add(new LeagueInfo(300, 399, 2));
        leagues_list.Add(new LeagueInfo(400, 499, 3));
        leagues_list.Add(new LeagueInfo(500, 699, 4));
        leagues_list.Add(new LeagueInfo(700, 899, 5));
        leagues_list.Add(new LeagueInfo(900, 1099, 6));
        leagues_list.Add(new LeagueInfo(1100, 1399, 7));
        leagues_list.Add(new LeagueInfo(1400, 1699, 8));
        leagues_list.Add(new LeagueInfo(1700, 1999, 9));
        leagues_list.Add(new LeagueInfo(2000, 2399, 10));
        leagues = leagues_list;

        _crown_info = new CrownInfo[LeaguesSupported];
    }

    /// <summary>
    /// Leagues 1–3, 4–6 and 7–9 become Bronze, Silver and Gold crowns numbered 1–3; any other value
    /// gets the plain title.
    /// </summary>
    private static string getRankCrownName(int league)
    {
        string retval = null;
        if (league == 1)
        {
            retval = Translation._("Bronze crown") + " 1";
        }
        else if (league == 2)
        {
            retval = Translation._("Bronze crown") + " 2";
        }
        else if (league == 3)
        {
            retval = Translation._("Bronze crown") + " 3";
        }
        else if (league == 4)
        {
            retval = Translation._("Silver crown") + " 1";
        }
        else if (league == 5)
        {
            retval = Translation._("Silver crown") + " 2";
        }
        else if (league == 6)
        {
            retval = Translation._("Silver crown") + " 3";
        }
        else if (league == 7)
        {
            retval = Translation._("Gold crown") + " 1";
        }
        else if (league == 8)
        {
            retval = Translation._("Gold crown") + " 2";
        }
        else if (league == 9)
        {
            retval = Translation._("Gold crown") + " 3";
        }
        else
        {
            retval = Translation._("Crown");
        }
        return retval;
    }

    public class CrownInfo
    {
        public int minRank;
        public int maxRank;
        public int experienceRightAnswer;
        public int experienceWonGame;
        public int league;
        public string title;
    }

    public static CrownInfo currentCrown
    {
        get
        {
            int currentLeague = Api.Instance.currentPlayer.league;
            return getCrownInfo(currentLeague);
        }
    }

    public static CrownInfo nextCrown
    {
        get
        {
            int currentLeague = Api.Instance.currentPlayer.league;
            int nextLeague = currentLeague + 1;
            // Returns null from league 9 upward, because no crown exists past the last table
            // entry.
            if (nextLeague < LeaguesSupported)
            {
                return getCrownInfo(nextLeague);
            }
            return null;
        }
    }

    private static CrownInfo[] _crown_info;

    public static CrownInfo getCrownInfo(int league_id)
    {
        // League 0 is shown as league 1 and ids of 10 or more as league 9, so the clamped id
        // indexes both the table and the cache.
        if (league_id == 0)
        {
            league_id = 1;
        }
        if (league_id >= LeaguesSupported)
        {
            league_id = (LeaguesSupported - 1);
        }

        // Built on first request and kept, so the title stays in the language active at that time.
        if (_crown_info[league_id] == null)
        {
            CrownInfo info = new CrownInfo();
            LeagueInfo league = leagues[league_id];

            info.minRank = league.minRank;
            info.maxRank = league.maxRank;
            // For example, league 4 has multiplier 4, giving 40 experience per right answer and
            // 1200 per won game.
            info.experienceRightAnswer = league.experience * Experience_RightAnswer;
            info.experienceWonGame = league.experience * Experience_Win;
            info.title = getRankCrownName(league_id);
            info.league = league_id;

            _crown_info[league_id] = info;
        }

        return _crown_info[league_id];
    }

    public static List<int> getPassedCrownsList()
    {
        int current_league = Api.Instance.currentPlayer.league;
        List<int> retval = new List<int>();
        // Counts down from the current league, so league 3 yields [3, 2, 1] and league 0 yields an
        // empty list.
        for (int i = current_league; i > 0; --i)
        {
            retval.Add(i);
        }
        return retval;
    }

    private const int TOP_LENGTH = 50;

    private static List<RankRow> createTopList(List<PlayerShort> list, bool force_in_list = false)
    {
        List<RankRow> retval = new List<RankRow>();

        PlayerShort current_player = Api.Instance.currentPlayer;
        // Means the player should be added, and it stays true for an empty list, which then yields
        // only the player at place 1.
        bool current_player_added = true;

        if (list.Count > 0)
        {
            // Forcing reserves one of the fifty slots, so at most 49 fetched players are taken.
            int max_length = (force_in_list ? (TOP_LENGTH - 1) : TOP_LENGTH);
            if (!force_in_list && (list.Count >= max_length))
            {
                // if current player already in leaderboard - set max length as one less
                // and if current player will be greater than last in the list (added to the list) - this is also fine.
                // in case current player is less than last one - add it as last.
                PlayerShort last_player = list[list.Count - 1];
                // Compared with the list's final entry. If the list has 60 players and the last
                // has rank 800, a player at 900 gives 49 rows plus the player. A player at 700
                // gives the first 50 rows without the player.
                if (current_player.rank >= last_player.rank)
                {
                    max_length = (TOP_LENGTH - 1);
                }
                else
                {
                    current_player_added = false;
                }
            }

            // A list shorter than the cap is taken whole.
            max_length = Mathf.Min(max_length, list.Count);
            for (int i = 0; i < max_length; ++i)
            {
                RankRow row = new RankRow();
                row.player = list[i];
                retval.Add(row);
            }
        }

        if (current_player_added || force_in_list)
        {
            // add me
            RankRow row = new RankRow();
            row.isMe = true;
            row.player = current_player;
            retval.Add(row);

            // re-sort list
            retval.Sort(delegate (RankRow a, RankRow b) {
                // Sorted by rank descending, so the highest rank takes place 1.
                return (b.player.rank - a.player.rank);
            });
        }

        // set indexes
        for (int i = 0; i < retval.Count; ++i)
        {
            // Places are 1-based and follow the sorted order.
            retval[i].place = (i + 1);
        }

        return retval;
    }

    public class RankRow
    {
        public int place;
        public PlayerShort player;
        public bool isMe;
    }

    public static List<RankRow> getCountryTopList()
    {
        List<PlayerShort> country_top = ApiGame.Instance.leaderboards.country;
        return createTopList(country_top);
    }

    public static List<RankRow> getWorldTopList()
    {
        List<PlayerShort> world_top = ApiGame.Instance.leaderboards.world;
        return createTopList(world_top);
    }

    public static List<RankRow> getMyCrownList(bool few_row_mode = false)
    {
        List<PlayerShort> my_crowns = ApiGame.Instance.leaderboards.league;
        // The league list always forces the player in, so an isMe row is present in full_crowns.
        List<RankRow> full_crowns = createTopList(my_crowns, true);
        if (few_row_mode)
        {
            List<RankRow> top3_crowns = new List<RankRow>();
            bool isMeSet = false;
            // Takes up to three rows. If the player is not among them, the player's row is
            // appended with its original place, for example places 1, 2, 3 and 12.
            for (int i = 0, l = Mathf.Min(3, full_crowns.Count); i < l; ++i)
            {
                RankRow row = full_crowns[i];
                if (row.isMe)
                {
                    isMeSet = true;
                }
                top3_crowns.Add(row);
            }
            if (!isMeSet)
            {
                // add current player to the list - represent his position in the list
                RankRow current = null;
                for (int i = 0, l = full_crowns.Count; i < l; ++i)
                {
                    if (full_crowns[i].isMe)
                    {
                        current = full_crowns[i];
                        break;
                    }
                }
                if (current != null)
                {
                    top3_crowns.Add(current);
                }
            }
            return top3_crowns;
        }
        else
        {
            return full_crowns;
        }
    }
}
