using System.Linq;
using UnityEngine;
using Xunit;

public class SnakeTests
{
	/// <summary>Snake from game selection, once the logo is over, after the given setting presses.</summary>
	static Handheld StartSnake(params string[] settings)
	{
		Handheld h = Play.Start();
		h.Type("wait 8", "start", "right", "right", "right");
		h.Type(settings.Append("start").ToArray());
		return h;
	}

	static string Row(string s, int y)
	{
		return string.Concat(Enumerable.Range(0, 10).Select(x => Play.At(s, x, y) ? '#' : '.'));
	}

	/// <summary>Puts the food in the cell the head steps into next, then presses that way.</summary>
	static void Feed(Handheld h, string direction)
	{
		Transform food = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().First(t => t.name == "Food");
		food.position = Object.FindObjectOfType<SnakePlayerController>().transform.position
			+ new Vector3(direction == "right" ? 1 : direction == "left" ? -1 : 0, direction == "up" ? 1 : direction == "down" ? -1 : 0);
		SnakeManager.Instance.UpdateGrid(food);
		h.Type(direction);
	}

	[Fact]
	public void SnakeMovesTurnsEatsAndLosesItsLives()
	{
		Handheld h = StartSnake();
		// Three cells heading right on the bottom row, a step taken at once, then one each second.
		Assert.Equal("...###....", Row(h.Type("wait 0.1"), 0));
		Assert.Equal(".....###..", Row(h.Type("wait 2.5"), 0));
		// Up and left to the food at (2, 2), each press a step at once: up straight after its own
		// step turns it, so left is no way back into its body.
		string s = h.Type("up", "left", "up", "left", "left", "left", "left");
		Assert.Equal("..####....", Row(s, 2));
		Assert.Equal("score: 100  best: 100", Play.Line(s, "score"));
		Assert.Equal("status: g o a l 1/22", Play.Line(s, "status"));
		// A press the other way is ignored.
		Assert.Equal("..####....", Row(h.Type("right"), 2));
		// Up held steps at once; a tap left meanwhile, too short for a held step, turns it nowhere,
		// so down is still the way back.
		s = h.Type("up down", "left", "down", "up up");
		Assert.True(Play.At(s, 2, 3) && Row(s, 2) == "..###.....");
		// Circling tightly, the head takes each cell its tail has just left.
		s = h.Type("right", "down", "left", "up");
		Assert.True(Row(s, 2) == "..##......" && Row(s, 3) == "..##......");
		// Held, the action button hurries it on.
		s = h.Type("enter down", "wait 1", "enter up");
		Assert.True(Play.At(s, 2, 8));
		// The top wall costs a life; the round starts again.
		s = h.Type("enter down", "wait 2.5", "enter up", "wait 1.5");
		Assert.Equal("lives: 3", Play.Line(s, "lives"));
		Assert.Equal("status: g o a l 0/22", Play.Line(s, "status"));
		Assert.StartsWith("...###", Row(s, 0));
		// The right wall takes the other three, and the last ends the game.
		for (int i = 0; i < 3; i++)
			s = h.Type("enter down", "wait 1", "enter up", "wait 1.8");
		Assert.StartsWith("menu: finish", Play.Line(s, "menu"));
	}

	[Fact]
	public void TwentyTwoFoodsRaiseTheLevelWithItsObstacles()
	{
		Handheld h = StartSnake();
		// Each press steps at once onto the food, along the bottom two rows and on up.
		foreach (string d in Enumerable.Repeat("right", 4).Append("up").Concat(Enumerable.Repeat("left", 9)).Append("up").Concat(Enumerable.Repeat("right", 7)))
			Feed(h, d);
		string s = h.Type("wait 3.6");
		Assert.Equal("Level: 2  Speed: 1", Play.Line(s, "Level"));
		Assert.Equal("score: 2200  best: 2200", Play.Line(s, "score"));
		Assert.Equal("status: g o a l 0/22", Play.Line(s, "status"));
		Assert.Equal("..######..", Row(s, 10));
		Assert.StartsWith("...###", Row(s, 0));
		// The obstacle costs a life.
		s = h.Type("up", "enter down", "wait 1.5", "enter up", "wait 1.3");
		Assert.Equal("lives: 3", Play.Line(s, "lives"));
	}

	[Fact]
	public void FromLevelNineItStartsDownTheLeftEdge()
	{
		string s = StartSnake("level", "level", "level", "level", "level", "level", "level", "level").Type("wait 2.5");
		Assert.Equal("Level: 9  Speed: 1", Play.Line(s, "Level"));
		Assert.True(Play.At(s, 0, 6) && Play.At(s, 0, 8) && !Play.At(s, 0, 9));
		Assert.Equal("...#######", Row(s, 0));
		Assert.Equal("lives: 4", Play.Line(s, "lives"));
	}
}
