/*
 * Static helpers that read and write PlayerPrefs, adding long storage as text and fixed defaults
 * for reads that name none.
 */
using UnityEngine;

// Wrapper class for PlayerPrefs
public class DataStore
{
    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// PlayerPrefs has no long type, so the value is stored as its decimal string.
    /// </summary>
    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Removes every stored key, not only those written through this class.
    /// </summary>
    public static void Clear()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key)
    {
        // A missing key yields null.
        return GetString(key, null);
    }

    public static long GetLong(string key)
    {
        // A missing key parses as 0; a key holding non-numeric text makes long.Parse throw
        // FormatException.
        return long.Parse(GetString(key, "0"));
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0);
    }

    public static float GetFloat(string key)
    {
        return GetFloat(key, 0f);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static float GetFloat(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }
}
