// Replacement for the EncryptedPlayerPrefs add-on (not available here): each value stays under its
// own key in PlayerPrefs, beside a check made from the keys, so a value altered outside the game
// reads as unset. The keys are the ones PlayerData sets.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static string[] keys;

	public static bool HasKey(string key) { return read(key) != null; }

	public static int GetInt(string key)
	{
		string v = read(key);
		int i;
		return v != null && v[0] == 'i' && int.TryParse(v.Substring(1), out i) ? i : 0;
	}

	public static float GetFloat(string key)
	{
		string v = read(key);
		float f;
		return v != null && v[0] == 'f' && float.TryParse(v.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
	}

	public static void SetInt(string key, int value) { write(key, "i" + value); }
	public static void SetFloat(string key, float value) { write(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }

	static string check(string key, string value)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key + "_" + value + "_" + string.Concat(keys))));
	}

	static void write(string key, string value) { PlayerPrefs.SetString(key, value + ":" + check(key, value)); }

	/// <summary>The stored value, or null when it is missing or its check fails.</summary>
	static string read(string key)
	{
		string stored = PlayerPrefs.GetString(key);
		int cut = stored.LastIndexOf(':');
		if (cut < 1)
			return null;
		string value = stored.Substring(0, cut);
		return check(key, value) == stored.Substring(cut + 1) ? value : null;
	}
}
