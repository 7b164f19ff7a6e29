using System;
using System.IO;
using Xunit;

public class FrogTests
{
	/// <summary>Frog from game selection, once the logo is over.</summary>
	static Handheld StartFrog(string save = null)
	{
		Handheld h = Play.Start(save);
		h.Type("wait 8", "start", "right", "right", "right", "right", "right", "right", "right", "start");
		return h;
	}

	/// <summary>Whether a crocodile is within two cells of the frog's column 4 on row y.</summary>
	static bool Near(string s, int y)
	{
		for (int x = 2; x <= 6; x++)
			if (Play.At(s, x, y))
				return true;
		return false;
	}

	/// <summary>Steps the frog up from the bottom, waiting below each crocodile row until it is clear.</summary>
	static string Climb(Handheld h, int rows = 19)
	{
		string s = h.Type("up");
		for (int y = 1; y < rows; y++)
		{
			while (y % 2 == 1 && Near(s, y + 1))
				s = h.Type("wait 0.05");
			s = h.Type("up");
		}
		return s;
	}

	static int Row(string s, int y)
	{
		int count = 0;
		for (int x = 0; x < 10; x++)
			if (Play.At(s, x, y))
				count++;
		return count;
	}

	[Fact]
	public void FrogCrossesScoresAndKeepsItsBest()
	{
		string save = Path.Combine(Path.GetTempPath(), "handheld-tests", Guid.NewGuid().ToString("N"));
		Handheld h = StartFrog(save);
		string s = h.Type("wait 0.1");
		// The frog at the bottom, five crocodile rows of three at level 1.
		Assert.True(Play.At(s, 4, 0));
		Assert.Equal(16, Play.Blocks(s));
		Assert.Equal("status: g o a l 0/10", Play.Line(s, "status"));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		// The action button steps up too.
		Assert.True(Play.At(h.Type("enter"), 4, 1));
		h.Type("down");
		s = Climb(h);
		Assert.Equal("score: 100  best: 100", Play.Line(s, "score"));
		Assert.Equal("status: g o a l 1/10", Play.Line(s, "status"));
		Assert.True(Play.At(s, 4, 0) && Row(s, 19) == 0);
		// The best was saved at once.
		s = Play.Start(save).Type("wait 8", "start", "left", "left", "left", "left", "left");
		Assert.Equal("score: 0  best: 100", Play.Line(s, "score"));
	}

	[Fact]
	public void FrogStaysOnTheBoard()
	{
		Handheld h = StartFrog();
		string s = h.Type("down", "left", "left", "left", "left", "left");
		Assert.True(Play.At(s, 0, 0) && Row(s, 0) == 1);
		for (int i = 0; i < 10; i++)
			s = h.Type("right");
		Assert.True(Play.At(s, 9, 0) && Row(s, 0) == 1);
	}

	[Fact]
	public void CrocodilesWrapInOppositeDirectionsAndKeepTheirLength()
	{
		Handheld h = StartFrog();
		string before = h.Type("wait 0.1");
		// One step later row 2 has moved right and row 4 left, wrapping at the edges.
		string s = h.Type("wait 0.85");
		for (int x = 0; x < 10; x++)
		{
			Assert.Equal(Play.At(before, x, 2), Play.At(s, (x + 1) % 10, 2));
			Assert.Equal(Play.At(before, x, 4), Play.At(s, (x + 9) % 10, 4));
		}
		// Every row keeps its three cells on the board through a few turns of the board.
		for (int i = 0; i < 40; i++)
		{
			s = h.Type("wait 0.3");
			for (int y = 2; y <= 10; y += 2)
				Assert.Equal(3, Row(s, y));
		}
	}

	[Fact]
	public void EachCrocodileCostsOneLifeAndTheLastEndsTheGame()
	{
		Handheld h = StartFrog();
		string s = h.Type("wait 0.1");
		for (int life = 4; life > 0; life--)
		{
			Assert.Equal("lives: " + life, Play.Line(s, "lives"));
			if (life % 2 == 0)
			{
				// Met by one: standing on row 4, where one comes within seven steps; the row moves
				// left, so each of its three cells passes the frog in the step that meets it.
				Climb(h, 4);
				s = h.Type("wait 9");
			}
			else
			{
				// Meeting one: stepping onto a crocodile.
				s = Climb(h, 1);
				while (!Play.At(s, 4, 2))
					s = h.Type("wait 0.05");
				s = h.Type("up", "wait 2");
			}
			// A new round: the frog back at the bottom and five whole rows of three.
			if (life > 1)
				Assert.True(Play.At(s, 4, 0) && Play.Blocks(s) == 16);
		}
		Assert.StartsWith("menu: finish", Play.Line(s, "menu"));
		Assert.Null(Play.Line(s, "lives"));
		Assert.Null(Play.Line(s, "status"));
	}

	[Fact]
	public void TheGoalRaisesTheLevelAddsARowAndTheBonus()
	{
		Handheld h = StartFrog();
		string s = null;
		for (int i = 0; i < 10; i++)
			s = Climb(h);
		Assert.Equal("status: g o a l 0/10", Play.Line(s, "status"));
		s = h.Type("wait 4");
		Assert.Equal("Level: 2  Speed: 1", Play.Line(s, "Level"));
		Assert.Equal(3, Row(s, 12));
		Assert.Equal("score: 1110  best: 1110", Play.Line(Climb(h), "score"));
	}
}
