using Xunit;

public class MatchThreeTests
{
	/// <summary>Each slot of the row and the button that changes its piece.</summary>
	static readonly (int x, string button)[] slots = { (1, "left"), (4, "up"), (7, "right") };

	/// <summary>Match three from game selection, once the logo is over, at the given speed and level.</summary>
	static Handheld StartMatchThree(int speed = 1, int level = 1)
	{
		Handheld h = Play.Start();
		h.Type("wait 8", "start");
		for (int i = 1; i < speed; i++)
			h.Type("speed");
		for (int i = 1; i < level; i++)
			h.Type("level");
		for (int i = 0; i < 8; i++)
			h.Type("right");
		h.Type("start", "wait 0.1");
		return h;
	}

	/// <summary>The cells a slot's piece covers on row y and the row above.</summary>
	static string Piece(string s, int x, int y)
	{
		string cells = "";
		for (int dy = 0; dy < 2; dy++)
			for (int dx = -1; dx <= 1; dx++)
				cells += Play.At(s, x + dx, y + dy) ? '#' : '.';
		return cells;
	}

	/// <summary>The enemy row's base: every piece has a block on its slot there.</summary>
	static int EnemyRow(string s)
	{
		int y = 19;
		while (!Play.At(s, 1, y))
			y--;
		return Play.At(s, 1, y - 1) ? y - 1 : y;
	}

	/// <summary>Changes the player's pieces, on row y, to the enemy's and raises them to it.</summary>
	static string Match(Handheld h, int y)
	{
		string s = h.Type("wait 0.05");
		int enemy = EnemyRow(s);
		foreach (var (x, button) in slots)
		{
			string wanted = Piece(s, x, enemy);
			for (int i = 0; i < 4 && Piece(s, x, y) != wanted; i++)
				s = h.Type(button);
		}
		return h.Type("enter", "wait 0.7");
	}

	[Fact]
	public void MatchThreeChangesRisesScoresAndLosesItsLives()
	{
		Handheld h = StartMatchThree();
		string s = h.Type("wait 0.55");
		Assert.Equal(18, EnemyRow(s));
		Assert.Equal("status: g o a l 0/25", Play.Line(s, "status"));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		// Speed 1 moves the enemy row down a row every 0.75 s.
		s = h.Type("wait 0.1");
		Assert.Equal(17, EnemyRow(s));
		// Each button changes only its own piece, and four presses go round to the same piece.
		string before = s;
		s = h.Type("left");
		Assert.NotEqual(Piece(before, 1, 0), Piece(s, 1, 0));
		Assert.Equal(Piece(before, 4, 0) + Piece(before, 7, 0), Piece(s, 4, 0) + Piece(s, 7, 0));
		s = h.Type("left", "left", "left");
		Assert.Equal(Piece(before, 1, 0), Piece(s, 1, 0));
		// An unmatched rise scores nothing and comes back down.
		s = h.Type("enter", "wait 0.7");
		Assert.Equal("score: 0  best: 0", Play.Line(s, "score"));
		Assert.Equal(Piece(before, 1, 0) + Piece(before, 4, 0), Piece(s, 1, 0) + Piece(s, 4, 0));
		// A match scores and brings a new enemy row from the top.
		s = Match(h, 0);
		Assert.StartsWith("score: 25  best: 25", Play.Line(s, "score"));
		Assert.Equal("status: g o a l 1/25", Play.Line(s, "status"));
		Assert.Equal(18, EnemyRow(s));
		// The goal raises the level, and the player row one row with it.
		for (int i = 1; i < 25; i++)
			s = Match(h, 0);
		Assert.Equal("status: g o a l 0/25", Play.Line(s, "status"));
		s = h.Type("wait 3.5");
		Assert.Equal("Level: 2  Speed: 1", Play.Line(s, "Level"));
		Assert.True(Play.At(s, 1, 1) && Play.At(s, 4, 1) && Play.At(s, 7, 1) && !Play.At(s, 1, 0));
		s = Match(h, 1);
		Assert.StartsWith("score: 655", Play.Line(s, "score"));
		// Left alone, each row that lands costs a life and the last one ends the game.
		s = h.Type("wait 16");
		Assert.Equal("lives: 3", Play.Line(s, "lives"));
		s = h.Type("wait 48");
		Assert.StartsWith("menu: finish  score 655", Play.Line(s, "menu"));
		Assert.Equal(0, Play.Blocks(s));
	}

	[Fact]
	public void TheGoalAtLevelTenWrapsToLevelOneAndRaisesTheSpeed()
	{
		// Level 10 puts the player row on row 9.
		Handheld h = StartMatchThree(9, 10);
		string s = h.Type("wait 0.55");
		for (int i = 0; i < 25; i++)
			s = Match(h, 9);
		s = h.Type("wait 3.5");
		Assert.Equal("Level: 1  Speed: 10", Play.Line(s, "Level"));
		Assert.True(Play.At(s, 1, 0) && Play.At(s, 4, 0) && Play.At(s, 7, 0));
	}
}
