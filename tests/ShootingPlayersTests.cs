using System.Linq;
using Xunit;

public class ShootingPlayersTests
{
	/// <summary>The wall shooter from game selection, once the logo is over.</summary>
	static Handheld StartShooter()
	{
		Handheld h = Play.Start();
		h.Type("wait 8", "start", "right", "right", "right", "right", "right", "start");
		return h;
	}

	static int Count(string s, int y)
	{
		return Enumerable.Range(0, 10).Count(x => Play.At(s, x, y));
	}

	static int Gun(string s)
	{
		return Enumerable.Range(0, 10).First(x => Play.At(s, x, 1));
	}

	/// <summary>
	/// Waits for the enemy's bullet to fall clear of the wall, lines it up with the gun's column
	/// plus offset and returns the screen.
	/// </summary>
	static string Meet(Handheld h, int offset)
	{
		for (int i = 0; i < 200; i++)
		{
			string s = h.Type("wait 0.05");
			int low = Enumerable.Range(2, 18).Reverse().TakeWhile(y => Count(s, y) > 0).DefaultIfEmpty(20).Min();
			int y0 = Enumerable.Range(4, 8).FirstOrDefault(y => y < low - 2 && Count(s, y) == 1);
			if (y0 == 0)
				continue;
			int bullet = Enumerable.Range(0, 10).First(x => Play.At(s, x, y0));
			// The mirror side when the gun cannot stand there.
			int target = bullet - offset >= 0 && bullet - offset < 10 ? bullet - offset : bullet + offset;
			for (int gun = Gun(s); gun != target; gun += gun < target ? 1 : -1)
				s = h.Type(gun < target ? "right" : "left");
			return s;
		}
		return null;
	}

	[Fact]
	public void WallStepsShotsBreakItAndTheEnemysBulletTakesTheLives()
	{
		Handheld h = StartShooter();
		string s = h.Type("wait 1.8");
		// The gun on row 1 over three cells on the bottom row, left of centre.
		Assert.True(Play.At(s, 4, 1) && Play.At(s, 3, 0) && Play.At(s, 4, 0) && Play.At(s, 5, 0));
		Assert.Equal(4, Play.Blocks(s));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		// Speed 1: the wall steps every 1.85 s, with a new top row.
		s = h.Type("wait 0.1");
		Assert.InRange(Count(s, 19), 6, 8);
		s = h.Type("wait 1.85");
		Assert.InRange(Count(s, 18), 6, 8);
		// A shot takes the lowest block in the gun's column.
		int column = Enumerable.Range(0, 10).First(x => Play.At(s, x, 18));
		int blocks = Count(s, 18) + Count(s, 19);
		s = h.Type(Enumerable.Repeat(column < 4 ? "left" : "right", System.Math.Abs(column - 4))
			.Concat(new[] { "enter", "wait 0.5" }).ToArray());
		Assert.False(Play.At(s, column, 18));
		Assert.Equal(blocks - 1, Count(s, 18) + Count(s, 19));
		Assert.Equal("score: 10  best: 10", Play.Line(s, "score"));
		Assert.Equal("status: g o a l 1/300", Play.Line(s, "status"));
		// Left under the enemy's bullet, the gun is hit and a life is lost.
		Meet(h, 0);
		s = h.Type("wait 3");
		Assert.Equal("lives: 3", Play.Line(s, "lives"));
		Assert.Equal("status: g o a l 1/300", Play.Line(s, "status"));
		// The last life ends the game.
		s = h.Type("wait 150");
		Assert.Equal(0, Play.Blocks(s));
		Assert.Equal("menu: finish  score 10  best 10", Play.Line(s, "menu"));
	}

	[Fact]
	public void TheEnemysBulletMissesBesideTheWingsAndAShotCancelsIt()
	{
		Handheld h = StartShooter();
		// A shot up into the enemy's bullet: both go and nothing scores.
		Meet(h, 0);
		string s = h.Type("enter", "wait 0.5");
		Assert.All(Enumerable.Range(2, 10), y => Assert.Equal(0, Count(s, y)));
		Assert.Equal("score: 0  best: 0", Play.Line(s, "score"));
		// One column beside a wing it passes.
		Meet(h, 2);
		s = h.Type("wait 3");
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
	}
}
