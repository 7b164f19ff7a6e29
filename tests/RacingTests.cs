using System;
using System.Linq;
using Xunit;

public class RacingTests
{
	/// <summary>Racing from game selection, once the logo is over, after the given setting presses.</summary>
	static Handheld StartRacing(params string[] settings)
	{
		Handheld h = Play.Start();
		h.Type("wait 8", "start", "right", "right");
		h.Type(settings.Append("start").ToArray());
		return h;
	}

	/// <summary>Whether the car with its origin at (x, y) is drawn: nose, axle, body and two wheels.</summary>
	static bool Car(string s, int x, int y)
	{
		return Play.At(s, x, y + 1) && Play.At(s, x - 1, y) && Play.At(s, x, y) && Play.At(s, x + 1, y) && Play.At(s, x, y - 1)
			&& Play.At(s, x - 1, y - 2) && Play.At(s, x + 1, y - 2) && !Play.At(s, x, y - 2);
	}

	/// <summary>The lowest row above the player's car with a block in that lane, or 0 for none.</summary>
	static int Ahead(string s, int lane)
	{
		return Enumerable.Range(4, 16).FirstOrDefault(y => Enumerable.Range(lane - 1, 3).Any(x => Play.At(s, x, y)));
	}

	static string Column(string s, int x)
	{
		return string.Concat(Enumerable.Range(0, 20).Select(y => Play.At(s, x, y) ? '#' : '.'));
	}

	/// <summary>
	/// Holds the action button (again after each pass, as a level-up drops the pace) and changes lane
	/// when a car's wheels are one or two rows above the nose, until done.
	/// </summary>
	static string Drive(Handheld h, Func<string, bool> done)
	{
		string s = h.Type("enter down"), status = null;
		for (int i = 0; i < 3000 && !done(s); i++)
		{
			int lane = Play.At(s, 3, 2) ? 3 : 6, ahead = Ahead(s, lane);
			string line = ahead == 4 || ahead == 5 ? (lane == 3 ? "right" : "left") : status != Play.Line(s, "status") ? "enter down" : "wait 0.05";
			status = Play.Line(s, "status");
			s = h.Type(line);
		}
		h.Type("enter up");
		return s;
	}

	[Fact]
	public void CarsScrollChangeLaneSpeedUpAndCrash()
	{
		Handheld h = StartRacing();
		string s = h.Type("wait 0.1");
		Assert.True(Car(s, 3, 2));
		Assert.Equal("status: g o a l 0/50", Play.Line(s, "status"));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		// Both roadsides, three blocks and a gap, step down together.
		string edge = Column(s, 0);
		Assert.Equal("###.###.###.###.###.", edge);
		Assert.Equal(edge, Column(s, 9));
		s = h.Type("wait 0.3");
		Assert.Equal(edge.Substring(1) + edge[0], Column(s, 9));
		Assert.True(Car(h.Type("right"), 6, 2));
		s = h.Type("left");
		Assert.True(Car(s, 3, 2) && !Play.At(s, 6, 3));
		// The first car comes down the lane a row each 0.18 s, and faster while up is held.
		int row = Ahead(s, 3);
		Assert.Equal(row - 3, Ahead(h.Type("wait 0.55"), 3));
		Assert.True(Ahead(h.Type("up down", "wait 0.3", "up up"), 3) < row - 9);
		// Its crash costs a life and starts the round again; the last life ends the game.
		s = h.Type("wait 3");
		Assert.Equal("lives: 3", Play.Line(s, "lives"));
		Assert.True(Car(s, 3, 2));
		s = h.Type("wait 16");
		Assert.StartsWith("menu: finish", Play.Line(s, "menu"));
		Assert.Equal(0, Play.Blocks(s));
	}

	[Fact]
	public void FiftyPassesRaiseTheSpeedThenTheLevel()
	{
		Handheld h = StartRacing();
		// A pass scores 100 at speed 1, and the 50th starts the count again at a speed up...
		string s = Drive(h, x => Play.Line(x, "score") == "score: 5000  best: 5000");
		Assert.Equal("status: g o a l 0/50", Play.Line(s, "status"));
		// ...where it scores 150, and the next 50 raise the level.
		s = Drive(h, x => Play.Line(x, "score") == "score: 12500  best: 12500");
		Assert.Equal("status: g o a l 0/50", Play.Line(s, "status"));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		Assert.Equal("Level: 2  Speed: 2", Play.Line(Drive(h, x => Play.Line(x, "Level: 2") != null), "Level"));
	}

	[Fact]
	public void AtSpeedTenPassesRaiseTheLevelUpToEndless()
	{
		Handheld h = StartRacing("speed", "speed", "speed", "speed", "speed", "speed", "speed", "speed", "speed",
			"level", "level", "level", "level", "level", "level", "level", "level");
		Assert.Equal("Level: 9  Speed: 10", Play.Line(h.Type("wait 0.1"), "Level"));
		// 100 + 9 * 50 + 8 * 10 a pass.
		string s = Drive(h, x => Play.Line(x, "score") == "score: 31500  best: 31500");
		Assert.Equal("status: E n d l e s s", Play.Line(s, "status"));
		Assert.Equal("Level: 10  Speed: 10", Play.Line(Drive(h, x => Play.Line(x, "Level: 10") != null), "Level"));
	}
}
