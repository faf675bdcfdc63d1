/*
 * Keeps the player's values in one in-memory table of invariant-culture text, by key. Each Set
 * writes a number, string or position as text, and the matching Get parses it back. A missing key
 * reads as the type's zero value.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The player's values by key, kept as invariant text. An unset key reads as 0, 0, string.Empty or
/// Vector3.zero.
/// </summary>
public static class PlayerSave
{
	public static readonly Dictionary<string, string> values = new Dictionary<string, string>();

	static string Get(string key, string unset)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : unset;
	}

	static float Parse(string value)
	{
		return float.Parse(value, CultureInfo.InvariantCulture);
	}

	static string Format(float value)
	{
		// The R format keeps every digit the float needs to parse back unchanged.
		return value.ToString("R", CultureInfo.InvariantCulture);
	}

	public static int GetInt(string key)
	{
		return int.Parse(Get(key, "0"), CultureInfo.InvariantCulture);
	}

	public static void SetInt(string key, int value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static float GetFloat(string key)
	{
		return Parse(Get(key, "0"));
	}

	public static void SetFloat(string key, float value)
	{
		values[key] = Format(value);
	}

	public static string GetString(string key)
	{
		return Get(key, string.Empty);
	}

	public static void SetString(string key, string value)
	{
		values[key] = value;
	}

	public static Vector3 GetPosition(string key)
	{
		// A position is stored as three invariant numbers split by spaces; for example, (1, 0.5,
		// -2) is stored as 1 0.5 -2. An unset key parses as the zero vector.
		string[] xyz = Get(key, "0 0 0").Split(' ');
		return new Vector3(Parse(xyz[0]), Parse(xyz[1]), Parse(xyz[2]));
	}

	public static void SetPosition(string key, Vector3 value)
	{
		values[key] = Format(value.x) + " " + Format(value.y) + " " + Format(value.z);
	}
}
