// Stand-in for the PlayerPrefsX helper script that the game uses: bools and float arrays kept
// through PlayerPrefs.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PlayerPrefsX {
    public static bool GetBool(string name) => PlayerPrefs.GetInt(name) == 1;
    public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);

    public static float[] GetFloatArray(string key) =>
        PlayerPrefs.GetString(key).Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

    public static void SetFloatArray(string key, float[] floatArray) =>
        PlayerPrefs.SetString(key, string.Join(" ", floatArray.Select(f => f.ToString("R", CultureInfo.InvariantCulture))));
}
