using System;
using System.IO;

/// <summary>
/// The start: loads the handheld's scene, then takes one typed line at a time and prints the screen,
/// until Application.Quit or the end of input. The save goes to HANDHELD_DATA, or by default to a
/// handheld folder in the user's local application data.
/// </summary>
public static class Program
{
	public static void Main()
	{
		string dataPath = Environment.GetEnvironmentVariable("HANDHELD_DATA")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "handheld");
		Handheld handheld = new Handheld(dataPath, Environment.TickCount);
		Console.WriteLine(Handheld.Help);
		Console.Write(handheld.Screen());
		string line;
		while (!handheld.Quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(handheld.Type(line));
		}
	}
}
