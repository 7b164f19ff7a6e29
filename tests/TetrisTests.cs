/*
 * Drives the falling-block games through a Handheld: each test starts the device, waits out the
 * opening, picks a game and mode with keys, then plays pieces with Drop and reads cells from the
 * returned screen text with Play.At and Row. Every cell assertion depends on the fixed piece order
 * in the class summary, so changing one key in a sequence moves where later pieces land.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The falling-block games, on the fixed seed: the pieces come as O, I, L (turned), J, T (turned),
/// I (turned), and each drop holds down until the piece lands.
/// </summary>
public class TetrisTests
{
	static string Drop(Handheld handheld, params string[] moves)
	{
		handheld.Type(moves);
		// Holding down for a second lets the piece fall to the floor, and the short wait after
		// release lets the landing settle before the screen is returned.
		return handheld.Type("down down", "wait 1", "down up", "wait 0.2");
	}

	static Handheld PlayGame(params string[] selection)
	{
		Handheld handheld = Play.Start();
		// For example, PlayGame("start", "left") types wait 8, start, left, start.
		handheld.Type(new[] { "wait 8" }.Concat(selection).Append("start").ToArray());
		return handheld;
	}

	static int Row(string screen, int y)
	{
		// Only columns 0 to 9 are counted, so cells drawn further right, such as the one checked
		// at column 13, never add to a row.
		return Enumerable.Range(0, 10).Count(x => Play.At(screen, x, y));
	}

	[Fact]
	public void ClassicMovesLandsClearsARowAndReachesTheGoal()
	{
		Handheld handheld = PlayGame("start");
		string screen = handheld.Type("wait 0.5");
		Assert.True(Play.At(screen, 5, 19) && Play.At(screen, 6, 19) && Play.At(screen, 13, 11));
		screen = handheld.Type("left");
		Assert.True(Play.At(screen, 4, 19) && !Play.At(screen, 6, 19));
		// Lowering the goal to one row lets the single clear below reach it; the test then expects
		// speed 2 and a fresh 0/25 goal.
		SaveManager.goalTetris = 1;
		Drop(handheld, "left", "left", "left", "left");
		Drop(handheld, "left", "left");
		Drop(handheld, "enter", "enter", "right", "right", "right");
		screen = Drop(handheld, "enter", "right", "right");
		Assert.Equal("score: 125  best: 125", Play.Line(screen, "score:"));
		Assert.Equal("status: g o a l 0/25", Play.Line(screen, "status:"));
		Assert.Equal(2, SaveManager.speed);
		Assert.Equal(4, Row(screen, 0));
		// A new start from the same save path shows the score back at 0 while the best of 125 is
		// kept.
		Assert.Equal("score: 0  best: 125", Play.Line(Play.Start(Application.persistentDataPath).Type("start"), "score:"));
	}

	[Fact]
	public void TwoRowsClearedAtOnceScoreTheTwoRowPrize()
	{
		Handheld handheld = PlayGame("start");
		Drop(handheld, "left", "left", "left", "left", "left");
		Drop(handheld, "right");
		Drop(handheld, "enter", "enter", "enter", "right", "right");
		Drop(handheld, "left", "left");
		Drop(handheld, "enter", "enter", "enter", "left");
		string screen = Drop(handheld, "right", "right", "right", "right");
		// Two rows in one landing give 300, against 125 for the single row in the classic test.
		Assert.Equal("score: 300  best: 300", Play.Line(screen, "score:"));
		Assert.Equal(3, Row(screen, 0));
	}

	[Fact]
	public void ARowClearedAboveLevelOneEarnsTheLevelBonus()
	{
		Handheld handheld = Play.Start();
		handheld.Type("wait 8", "level", "level", "start");
		Drop(handheld, "left", "left");
		Drop(handheld, "enter", "enter", "enter", "left", "left", "left", "left", "left");
		Drop(handheld, "left", "left");
		Drop(handheld, "enter", "enter", "right");
		Drop(handheld, "left", "left", "left", "left", "left");
		string screen = Drop(handheld, "right", "right", "right", "right");
		Assert.Equal("score: 125  best: 125", Play.Line(screen, "score:"));
	}

	[Fact]
	public void TurningAtTheWallKicksThePieceBackInside()
	{
		Handheld handheld = PlayGame("start");
		Drop(handheld);
		string screen = handheld.Type("enter", "right", "right", "right", "right");
		Assert.True(Play.At(screen, 9, 18) && Play.At(screen, 9, 19) && !Play.At(screen, 8, 19));
		screen = handheld.Type("enter");
		// Drop(handheld) spends the O, so the turned piece here is the I: upright against the
		// right wall, then turned flat and pushed back to columns 6 to 9.
		Assert.Equal(new[] { 6, 7, 8, 9 }, Enumerable.Range(0, 10).Where(x => Play.At(screen, x, 19)));
	}

	[Fact]
	public void ALevelPrefillsTheBottomRows()
	{
		string screen = Play.Start().Type("wait 8", "level", "level", "level", "start", "wait 0.1");
		// The bottom two rows each hold four to six cells, and the row above stays empty.
		Assert.InRange(Row(screen, 0), 4, 6);
		Assert.InRange(Row(screen, 1), 4, 6);
		Assert.Equal(0, Row(screen, 2));
	}

	[Fact]
	public void ModeTwoSlidesTheStackRightAfterALanding()
	{
		string screen = Drop(PlayGame("start", "left", "left", "left"));
		// The O, which lands on columns 5 and 6, is seen one column further right.
		Assert.True(Play.At(screen, 6, 0) && Play.At(screen, 7, 1) && !Play.At(screen, 5, 0));
	}

	[Fact]
	public void ModeThreeHidesTheStackOnceTheLandingIsDone()
	{
		Handheld handheld = PlayGame("start", "left", "left");
		handheld.Type("down down", "wait 0.8");
		// On release the landed piece is still shown; a second later row 0 reads empty.
		Assert.True(Play.At(handheld.Type("down up"), 5, 0));
		Assert.Equal(0, Row(handheld.Type("wait 1"), 0));
	}

	[Fact]
	public void ModeFourRaisesTheFloorOnTheSeventhLanding()
	{
		Handheld handheld = PlayGame("start", "left");
		List<string> screens = new List<string>();
		for (int i = 0; i < 7; i++)
			screens.Add(Drop(handheld));
		// After six landings row 0 holds 2 cells; the seventh brings a new filled row 0 and the
		// stack is seen one row higher.
		Assert.Equal(2, Row(screens[5], 0));
		Assert.InRange(Row(screens[6], 0), 4, 6);
		Assert.True(Play.At(screens[6], 5, 1) && Play.At(screens[6], 6, 2));
	}
}
