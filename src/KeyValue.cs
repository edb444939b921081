/*
 * Wraps Unity PlayerPrefs, putting a shared prefix in front of every key. It saves PlayerPrefs to
 * disk whenever the pause signal fires, once init or setPrefix has registered the listener.
 */
using UnityEngine;

public class KeyValue
{
    private static string _prefix = string.Empty;

    public static void setPrefix(string val)
    {
        // Appends a dot, so after setPrefix("p1") the key "coins" is stored as "p1.coins". Values
        // written under the earlier prefix keep their old names.
        _prefix = val + ".";
        init();
    }

    private static bool _init_done;
    public static void init()
    {
        // Registers flush only once, however many times init or setPrefix run.
        if (!_init_done)
        {
            _init_done = true;
            //should save data on pause manually. This is not done automatically on Android devices
            EachSecond.Instance.signalOnPause.AddListener(flush);
        }
    }
    public static void flush()
    {
        PlayerPrefs.Save();
    }

    public static int readInt(string key, int default_value = 0)
    {
        return PlayerPrefs.GetInt(_prefix + key, default_value);
    }
    public static string readString(string key, string default_value = "")
    {
        return PlayerPrefs.GetString(_prefix + key, default_value);
    }

    public static void writeInt(string key, int value)
    {
        PlayerPrefs.SetInt(_prefix + key, value);
    }
    public static void writeString(string key, string value)
    {
        PlayerPrefs.SetString(_prefix + key, value);
    }
}
