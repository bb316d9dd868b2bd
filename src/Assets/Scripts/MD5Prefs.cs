/*
 * Stores each value as the 32-character uppercase hex MD5 of key, value and a fixed salt, followed
 * by the value itself. mHasKey recomputes that hash on read, so an edited value or one copied from
 * another key fails the check; mGetString then returns empty and mGetInt 0.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

// PlayerPrefs whose values carry an MD5 of key, value and salt; a value whose MD5 does not match reads as absent.
public static class MD5Prefs
{
    const string salt = "chunghakdong";

    static string Hash(string key, string value)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key + value + salt)));
    }

    public static void mSetString(string key, string value)
    {
        PlayerPrefs.SetString(key, Hash(key, value) + value);
    }

    public static bool mHasKey(string key)
    {
        string stored = PlayerPrefs.GetString(key, string.Empty);
        return stored.Length >= 32 && stored.Substring(0, 32) == Hash(key, stored.Substring(32));
    }

    public static string mGetString(string key)
    {
        return mHasKey(key) ? PlayerPrefs.GetString(key).Substring(32) : string.Empty;
    }

    public static void mDeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static void mSetInt(string key, int value)
    {
        mSetString(key, value.ToString());
    }

    public static int mGetInt(string key)
    {
        int value;
        // Also 0 for a stored value that is not a whole number.
        return int.TryParse(mGetString(key), out value) ? value : 0;
    }
}
