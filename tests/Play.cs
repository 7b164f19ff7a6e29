using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as a player would and reads its printed screen.</summary>
public static class Play
{
	/// <summary>SaveManager's statics as the program starts with them.</summary>
	static readonly Dictionary<FieldInfo, object> settings = typeof(SaveManager).GetFields(BindingFlags.Static | BindingFlags.Public)
		.ToDictionary(field => field, field => field.GetValue(null));

	/// <summary>
	/// A fresh start of the program: the statics a new process would have, then the scene, on the
	/// given save folder or a new empty one.
	/// </summary>
	public static Handheld Start(string dataPath = null)
	{
		foreach (KeyValuePair<FieldInfo, object> setting in settings)
			setting.Key.SetValue(null, setting.Value);
		return new Handheld(dataPath ?? Path.Combine(Path.GetTempPath(), "handheld-tests", Guid.NewGuid().ToString("N")), 1);
	}

	/// <summary>Types each line in turn and returns the last screen.</summary>
	public static string Type(this Handheld handheld, params string[] lines)
	{
		string screen = null;
		foreach (string line in lines)
			screen = handheld.Type(line);
		return screen;
	}

	/// <summary>Whether the board shows a block at (x, y); x 10 and on is the preview beside it.</summary>
	public static bool At(string screen, int x, int y)
	{
		return Board(screen)[19 - y][x < 10 ? x : x + 1] == '#';
	}

	/// <summary>The number of blocks on the 10x20 board.</summary>
	public static int Blocks(string screen)
	{
		return Board(screen).Sum(row => row.Take(10).Count(c => c == '#'));
	}

	/// <summary>The board's 20 rows, top first: the lines just above the score, after anything printed.</summary>
	static string[] Board(string screen)
	{
		string[] lines = screen.Split('\n');
		int score = Array.FindIndex(lines, line => line.StartsWith("score:"));
		return lines.Skip(score - 20).Take(20).ToArray();
	}

	/// <summary>The printed line that starts with the label, or null.</summary>
	public static string Line(string screen, string label)
	{
		return screen.Split('\n').FirstOrDefault(line => line.StartsWith(label))?.TrimEnd();
	}
}
