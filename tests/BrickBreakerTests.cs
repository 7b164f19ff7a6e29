using UnityEngine;
using Xunit;

public class BrickBreakerTests
{
	static Handheld StartBrickBreaker()
	{
		Handheld handheld = Play.Start();
		handheld.Type("wait 9", "start", "right", "right", "right", "right", "right", "right", "start");
		return handheld;
	}

	[Fact]
	public void TheBallRidesTheRacketUntilLaunchedAndAMissCostsALife()
	{
		Handheld handheld = StartBrickBreaker();
		string screen = handheld.Type("right");
		Assert.True(Play.At(screen, 6, 1) && Play.At(screen, 5, 0) && Play.At(screen, 8, 0) && !Play.At(screen, 4, 0));
		Assert.Equal(24 + 5, Play.Blocks(screen));

		// Held, the action button speeds the ball: to the right wall, across to the left one and
		// into the brick above (2, 15), 13 steps that take 4 seconds at speed 1.
		handheld.Type("enter down", "wait 0.7", "enter up");
		screen = handheld.Screen();
		Assert.Equal("score: 100  best: 100", Play.Line(screen, "score:"));
		Assert.False(Play.At(screen, 2, 16));

		// Down past the racket's left end: the life goes and the round starts again on the bricks left.
		screen = handheld.Type("wait 10");
		Assert.Equal("lives: 3", Play.Line(screen, "lives:"));
		Assert.Equal(23 + 5, Play.Blocks(screen));
		Assert.True(Play.At(screen, 5, 1) && !Play.At(screen, 2, 16));
	}

	/// <summary>Puts the ball at (x, y) going that way and lets it take one step.</summary>
	static string Step(BallController ball, int x, int y, BallDirection direction)
	{
		ball.StopAllCoroutines();
		ball.transform.position = new Vector3(x, y);
		ball.direction = direction;
		ball.Move();
		return ball.transform.position.x + "," + ball.transform.position.y + " " + ball.direction;
	}

	[Fact]
	public void TheBallTurnsAtTheWallsTheRacketCornersAndTheBricks()
	{
		Handheld handheld = StartBrickBreaker();
		handheld.Type("enter");
		BallController ball = Object.FindObjectOfType<BallController>();

		// The racket covers columns 4 to 7: its corners send the ball back, its end cells up.
		Assert.Equal("2,2 TopLeft", Step(ball, 3, 1, BallDirection.BottomRight));
		Assert.Equal("9,2 TopRight", Step(ball, 8, 1, BallDirection.BottomLeft));
		Assert.Equal("8,2 TopRight", Step(ball, 7, 1, BallDirection.BottomRight));
		Assert.Equal("1,11 TopRight", Step(ball, 0, 10, BallDirection.TopLeft));

		// In the top corner it turns back onto the brick at (8, 18), which turns it again in place.
		Assert.Equal("9,19 TopRight", Step(ball, 9, 19, BallDirection.TopRight));
		Assert.Equal("8,18 BottomLeft", Step(ball, 9, 19, BallDirection.TopRight));
		// From that hole both bricks beside its way go at once.
		Assert.Equal("8,18 TopRight", Step(ball, 8, 18, BallDirection.BottomLeft));
		Assert.Equal("score: 300  best: 300", Play.Line(handheld.Screen(), "score:"));

		// With the racket on columns 5 to 8, a ball in the right wall's bottom cell turns off the
		// wall, then off the racket's corner.
		handheld.Type("right");
		Assert.Equal("8,2 TopLeft", Step(ball, 9, 1, BallDirection.BottomRight));
	}
}
