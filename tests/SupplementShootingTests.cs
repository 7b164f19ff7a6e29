using System.Linq;
using UnityEngine;
using Xunit;

public class SupplementShootingTests
{
	/// <summary>The filling shooter from game selection, once the logo is over, after the given setting lines.</summary>
	static Handheld StartShooter(Handheld h, params string[] settings)
	{
		h.Type("wait 8", "start", "right", "right", "right", "right");
		foreach (string line in settings)
			h.Type(line);
		h.Type("start");
		return h;
	}

	static int Count(string s, int y)
	{
		return Enumerable.Range(0, 10).Count(x => Play.At(s, x, y));
	}

	[Fact]
	public void WallStepsShotsFillARowAndTheWallTakesTheLives()
	{
		// Speed 2: the wall steps every 3.3 s.
		Handheld h = StartShooter(Play.Start(), "speed");
		string s = h.Type("wait 3.2");
		// The gun on row 1 over three cells on the bottom row, left of centre.
		Assert.True(Play.At(s, 4, 1) && Play.At(s, 3, 0) && Play.At(s, 4, 0) && Play.At(s, 5, 0));
		Assert.Equal(4, Play.Blocks(s));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
		s = h.Type("wait 0.2");
		Assert.InRange(Count(s, 19), 3, 6);
		s = h.Type("wait 3.3");
		Assert.InRange(Count(s, 18), 3, 6);
		Assert.InRange(Count(s, 19), 3, 6);
		// Shots into the gaps of the wall's lowest row stick under the wall until the row is full.
		for (int i = 0; i < 100 && Play.Line(s, "score") == "score: 0  best: 0"; i++)
		{
			int low = Enumerable.Range(2, 18).First(y => Count(s, y) > 0);
			int gun = Enumerable.Range(0, 10).First(x => Play.At(s, x, 1));
			int gap = Enumerable.Range(0, 10).Where(x => !Play.At(s, x, low)).OrderBy(x => System.Math.Abs(x - gun)).First();
			s = h.Type(gap < gun ? "left" : gap > gun ? "right" : "enter", "wait 0.3");
		}
		// 100 a line, and 25 more for each speed above 1.
		Assert.Equal("score: 125  best: 125", Play.Line(s, "score"));
		Assert.Equal("status: g o a l 1/20", Play.Line(s, "status"));
		// Left alone, the wall reaches row 1 and takes a life; the board starts again.
		s = h.Type("wait 70");
		Assert.Equal("lives: 3", Play.Line(s, "lives"));
		Assert.True(Play.At(s, 4, 1) && Play.At(s, 3, 0) && Play.At(s, 5, 0));
		Assert.Equal("status: g o a l 1/20", Play.Line(s, "status"));
		s = h.Type("wait 200");
		Assert.Equal(0, Play.Blocks(s));
		Assert.Equal("menu: finish  score 125  best 125", Play.Line(s, "menu"));
	}

	[Fact]
	public void ShotsStackDownAColumnToRowTwoAndNoneSticksOnTheGun()
	{
		// The wall stands still.
		Handheld h = Play.Start();
		SaveManager.timeFallDownSupplementShooting = 100;
		StartShooter(h);
		string s = h.Type("enter down", "wait 8", "enter up", "wait 0.5", "left");
		Assert.All(Enumerable.Range(2, 18), y => Assert.True(Play.At(s, 4, y)));
		Assert.False(Play.At(s, 4, 1));
		Assert.Equal(18 + 4, Play.Blocks(s));
	}

	[Fact]
	public void AShotThatFillsTheTopRowClearsItAndTheBlocksUnderItRise()
	{
		Handheld h = StartShooter(Play.Start());
		SupplementShootingManager manager = SupplementShootingManager.Instance;
		foreach (int[] xy in Enumerable.Range(0, 9).Select(x => new[] { x, 19 }).Append(new[] { 0, 18 }))
			manager.UpdateGrid(Object.Instantiate(manager.minoPrefab, new Vector3(xy[0], xy[1]), Quaternion.identity).transform);
		// From column 9, at the edge, the shot flies to the top row.
		string s = h.Type("right", "right", "right", "right", "right", "enter", "wait 0.5");
		Assert.Equal("score: 100  best: 100", Play.Line(s, "score"));
		Assert.True(Play.At(s, 0, 19));
		Assert.Equal(1, Count(s, 19));
		Assert.Equal(0, Count(s, 18));
	}
}
