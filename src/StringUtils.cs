/*
 * Converts between semicolon-joined strings and string, int and float arrays. Parsing drops empty
 * entries, so "1;;2;" yields two items. Building joins with ";" and does no escaping, so a string
 * item that contains ";" reads back as several items.
 */
using System.Linq;

public static class StringUtils
{
	/// <summary>
	/// Can read the const declared below it, because a const is fixed at compile time.
	/// </summary>
	private static readonly string[] arraySeperators = new string[]{ arraySeperator };
	const string arraySeperator = ";";
	public static string[] ToStringArray(string str)
	{
		return str.Split (arraySeperators, System.StringSplitOptions.RemoveEmptyEntries);
	}

	public static int[] ToIntArray(string str)
	{
		// int.Parse throws on any entry that is not an integer.
		return
			str.Split (arraySeperators, System.StringSplitOptions.RemoveEmptyEntries)
				.Select (int.Parse)
				.ToArray ();
	}

	public static float[] ToFloatArray(string str)
	{
		return
			str.Split (arraySeperators, System.StringSplitOptions.RemoveEmptyEntries)
				.Select (float.Parse)
				.ToArray ();
	}

	public static string BuildString (string[] strs)
	{
		return string.Join (arraySeperator, strs);
	}

	public static string BuildString (int[] ints)
	{
		return string.Join (arraySeperator, ints.Select (n => n.ToString ()).ToArray ());
	}

	public static string BuildString (float[] floats)
	{
		return string.Join (arraySeperator, floats.Select (f => f.ToString ()).ToArray ());
	}
}
