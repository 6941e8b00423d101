// Stand-in for the array-prefs plug-in: bool and array values kept in PlayerPrefs.
using System;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool GetBool(string key, bool defaultValue = false) {
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;
	}
	public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

	/// <summary>The saved array resized to size, new slots holding defaultValue; all defaults when none is saved.</summary>
	static T[] Get<T>(string key, T defaultValue, int size, Func<string, T> parse) {
		T[] result = Enumerable.Repeat(defaultValue, size).ToArray();
		if (PlayerPrefs.HasKey(key)) {
			string[] saved = PlayerPrefs.GetString(key).Split('|');
			// Here a saved array is cut or padded to size, unlike the plug-in, which returns the
			// saved array at its own length and uses size only when nothing is saved.
			for (int i = 0; i < size && i < saved.Length; i++) result[i] = parse(saved[i]);
		}
		return result;
	}
	static void Set<T>(string key, T[] values, Func<T, string> format) { PlayerPrefs.SetString(key, string.Join("|", values.Select(format))); }

	public static int[] GetIntArray(string key, int defaultValue, int size) { return Get(key, defaultValue, size, int.Parse); }
	public static void SetIntArray(string key, int[] values) { Set(key, values, v => v.ToString()); }
	public static float[] GetFloatArray(string key, float defaultValue, int size) {
		return Get(key, defaultValue, size, s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
	}
	public static void SetFloatArray(string key, float[] values) { Set(key, values, v => v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
	public static bool[] GetBoolArray(string key, bool defaultValue, int size) { return Get(key, defaultValue, size, s => s == "1"); }
	public static void SetBoolArray(string key, bool[] values) { Set(key, values, v => v ? "1" : "0"); }
}
