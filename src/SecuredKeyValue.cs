/*
 * Stores JSON-serializable objects and lists through KeyValue, encrypted and under hashed names
 * instead of the plain keys. Both the cipher key and the stored name come from the caller's key
 * plus the storage key set by init, or from a per-call override key. A read must use the same key
 * and override as the matching write. Hashed names are cached in KeyCache, which init clears when
 * the storage key changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class SecuredKeyValue
{
    /// <summary>
    /// Storage key used until init is called.
    /// </summary>
    private static string _storage_key = "_";
    /// <summary>
    /// Maps key, or key|override, to its hashed stored name, so hash64 runs once per combination.
    /// For example, "coins" and "coins|u1" are separate entries.
    /// </summary>
    private static Dictionary<string, string> KeyCache = new Dictionary<string, string>();

    public static void init(string key)
    {
        // Passing the current key keeps the cache. A new key clears it because the cached names
        // were hashed with the old key.
        if (key != _storage_key)
        {
            _storage_key = key;
            KeyCache.Clear();
        }
    }
    public static void flush()
    {
        KeyValue.flush();
    }

    // in-box encode/decode:
    private static void write(string key, string value, string override_key)
    {
        string cipher_text = Crypto.encode(value, getDataKey(key, override_key));
        KeyValue.writeString(getStorageKey(key, override_key), cipher_text);
    }
    private static string read(string key, string default_value, string override_key)
    {
        string cipher_text = KeyValue.readString(getStorageKey(key, override_key), string.Empty);
        // A missing entry yields default_value without decoding.
        if (cipher_text.Length == 0) return default_value;
        return Crypto.decode(cipher_text, getDataKey(key, override_key));
    }

    //in-box keys generation
    private static string getDataKey(string key, string override_key)
    {
        // The cipher key is key + storage key (or the override) + "data"; for example, "coins"
        // with storage key "k" gives "coinskdata".
        string data_key = _storage_key;
        if (override_key != null) data_key = override_key;
        return key + data_key + "data";
    }
    private static string getStorageKey(string key, string override_key)
    {
        // The stored name is hash64 of key + storage key (or the override) + "unity", so the same
        // key under different storage keys maps to different PlayerPrefs entries.
        string storage_key = key;
        if (override_key != null) storage_key = storage_key + "|" + override_key;

        if (!KeyCache.ContainsKey(storage_key))
        {
            string data_key = _storage_key;
            if (override_key != null) data_key = override_key;

            KeyCache[storage_key] = Crypto.hash64(key + data_key + "unity");
        }
        return KeyCache[storage_key];
    }

    //final, exposed "API" part
    // write to encrypted storage
    public static void write<T>(string key, T obj, string override_key = null)
                                        where T : JSONSupport
    {
        // A null object is written as an encrypted empty string, which replaces any earlier value
        // under that key.
        if (obj == null)
        {
            write(key, string.Empty, override_key);
            return;
        }
        write(key, obj.toJSON().ToString(), override_key);
    }
    public static void writeArray<T>(string key, List<T> arr, string override_key = null)
                                        where T : JSONSupport
    {
        if (arr == null)
        {
            write(key, string.Empty, override_key);
            return;
        }
        write(key, JSONArray.toArray(arr).ToString(), override_key);
    }

    // read from encrypted storage
    public static T read<T>(string key, T default_value, string override_key = null)
                                    where T : JSONSupport, new()
    {
        // Returns default_value when nothing is stored or the decoded text is null or empty;
        // otherwise it parses the JSON into a new T.
        string json_str = read(key, string.Empty, override_key);
        if (json_str == null || json_str.Length == 0) return default_value;
        JSONObject obj = new JSONObject(json_str);
        return JSONObject.read<T>(obj);
    }
    public static List<T> readArray<T>(string key, string override_key = null)
                                        where T : JSONSupport, new()
    {
        string json_str = read(key, string.Empty, override_key);
        // Returns an empty list rather than null when nothing usable is stored.
        if (json_str == null || json_str.Length == 0) return new List<T>();
        JSONArray arr = new JSONArray(json_str);
        return JSONArray.read<T>(arr);
    }
}
