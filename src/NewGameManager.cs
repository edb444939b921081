/*
 * Remembers the opponent type and language chosen for new games. Each value is kept in a static
 * cache and persisted through KeyValue. Getters read storage only while the cache is unset, and
 * setters update both the cache and storage.
 */
using UnityEngine;

public class NewGameManager
{
    public static string[] ALL_LANGUAGES = { "en", "es", "pt", "de", "fr", "ru"};

    public enum OpponentType {
        /// <summary>
        /// None doubles as the cache's unloaded marker, while the values actually stored are 0 or
        /// 1.
        /// </summary>
        FriendOpponent = 0, RandomOpponent = 1, None = 2
    }

    const string OPPONENT_TYPE_KEY = "opponenttype";
    const string LANGUAGE_KEY = "languagetype";

    const OpponentType default_opponent_type = OpponentType.RandomOpponent;

    private static OpponentType OPPONENT_TYPE = OpponentType.None;

    private static string LANGUAGE_TYPE = null;

    public static OpponentType getNewGameOpponent()
    {
        if (OPPONENT_TYPE == OpponentType.None)
        {
            OPPONENT_TYPE = (OpponentType)KeyValue.readInt(OPPONENT_TYPE_KEY, (int)default_opponent_type);
        }
        return OPPONENT_TYPE;
    }

    public static string getNewGameLanguage()
    {
        if (LANGUAGE_TYPE == null)
        {
            // null marks the cache as unloaded; with nothing stored, the language Api reports as
            // supported is used.
            LANGUAGE_TYPE = KeyValue.readString(LANGUAGE_KEY, Api.Instance.getSupportedLanguage());
        }

        return LANGUAGE_TYPE;
    }

    public static void setNewGameOpponent(OpponentType value)
    {
        OPPONENT_TYPE = value;
        KeyValue.writeInt(OPPONENT_TYPE_KEY, (int)value);
    }

    public static void setNewGameLanguage(string value)
    {
        LANGUAGE_TYPE = value;
        KeyValue.writeString(LANGUAGE_KEY, value);
    }
}
