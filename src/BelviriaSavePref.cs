/*
 * Each method forwards to the PlayerPrefs call of its type under the same key, and the loads
 * return the given default when the key is absent; bools are kept as the ints 1 and 0.
 */
using UnityEngine;

/// <summary>
/// Typed values over PlayerPrefs.
/// </summary>
public static class BelviriaSavePref
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static bool LoadBool(string key, bool defaultValue = false)
	{
		// Only a stored 1 reads true, so a stored 2 gives false; a missing key yields the default.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SaveBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static int LoadInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SaveInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float LoadFloat(string key, float defaultValue = 0f)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SaveFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static string LoadString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SaveString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
}
