/*
 * Drives the handheld through typed lines and checks the printed screen: the start-up logo, game
 * selection with saved bests, level and speed, and each menu and setting button. Every Play.Start
 * resets SaveManager's public statics before building a Handheld, so a test sees only what its
 * save folder holds. Passing Application.persistentDataPath reopens the folder the previous start
 * used. Type returns the screen after its last line, and Play.Line, At and Blocks read labelled
 * lines and the 10x20 board from that screen.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class HandheldTests
{
	[Fact]
	public void StartUpPlaysTheLogoAndCountsThePlay()
	{
		Handheld handheld = Play.Start();
		string screen = handheld.Type("wait 1");
		// One second in, the logo lights the bottom-left and top-left cells but not the middle of
		// the board.
		Assert.True(Play.At(screen, 0, 0) && Play.At(screen, 0, 19) && !Play.At(screen, 5, 10));
		screen = handheld.Type("wait 8");
		// After eight seconds the logo has left the board empty, and the play has been counted
		// once.
		Assert.Equal(0, Play.Blocks(screen));
		Assert.Equal("logo  number", Play.Line(screen, "logo"));
		Assert.Equal(1, SaveManager.playCounts);
	}

	[Fact]
	public void SelectionStepsThroughTheTwelveGamesAndWrapsAndShowsTheirBest()
	{
		string save = Path.Combine(Path.GetTempPath(), "handheld-tests", "selection");
		Directory.CreateDirectory(save);
		// The save holds bests for only two games, so every other game shows best 0.
		File.WriteAllText(Path.Combine(save, "playerInfo.dat"), "{\"highScoreTank\":300,\"highScoreTetrisFour\":40,\"playCounts\":1}");
		Handheld handheld = Play.Start(save);
		// Thirteen presses of right cover the twelve games and then Tetris again, so the list
		// wraps at its end.
		foreach (string game in new[] { "Tetris", "Tank", "Racing", "Snake", "SupplementShooting", "ShootingPlayers",
			"BrickBreaker", "Frog", "MatchThree", "TetrisTwo", "TetrisThree", "TetrisFour", "Tetris" })
			Assert.Equal("selected: Select" + game, Play.Line(handheld.Type("right"), "selected:"));
		Assert.Equal("score: 0  best: 0", Play.Line(handheld.Screen(), "score:"));
		// Screen reads without a press; the next right moves to Tank, whose saved best is 300.
		Assert.Equal("score: 0  best: 300", Play.Line(handheld.Type("right"), "score:"));
		// Two lefts from Tank pass Tetris and wrap back to the last game, TetrisFour.
		string screen = handheld.Type("left", "left");
		Assert.Equal("selected: SelectTetrisFour", Play.Line(screen, "selected:"));
		Assert.Equal("score: 0  best: 40", Play.Line(screen, "score:"));
	}

	[Fact]
	public void ABeatenBestIsSavedAndShownInSelectionAtTheNextStart()
	{
		// Six rights from Tetris reach BrickBreaker, and holding the action button there for 0.7 s
		// makes the 100 that the next start shows as its best.
		Play.Start().Type("wait 8", "start", "right", "right", "right", "right", "right", "right", "start", "right", "enter down", "wait 0.7", "enter up");
		// Six lefts from Tetris wrap back through TetrisFour to BrickBreaker.
		string screen = Play.Start(Application.persistentDataPath).Type("start", "left", "left", "left", "left", "left", "left");
		Assert.Equal("selected: SelectBrickBreaker", Play.Line(screen, "selected:"));
		Assert.Equal("score: 0  best: 100", Play.Line(screen, "score:"));
	}

	[Fact]
	public void LevelAndSpeedCycleOneToTenAndSetThePace()
	{
		Handheld handheld = Play.Start();
		handheld.Type("level");
		// The second press shows level 2, and nine more go on to 10 and wrap to 1.
		Assert.Equal("Level: 2  Speed: 1", Play.Line(handheld.Type("level"), "Level:"));
		for (int i = 0; i < 8; i++)
			handheld.Type("level");
		Assert.Equal("Level: 1  Speed: 1", Play.Line(handheld.Type("level"), "Level:"));
		Assert.Equal("Level: 1  Speed: 2", Play.Line(handheld.Type("speed"), "Level:"));
		// Speed 2 sets each game's pace in SaveManager; the float tank rate is compared to three
		// decimal places.
		Assert.Equal(0.75f, SaveManager.minoMoveDownTimer);
		Assert.Equal(0.37f, SaveManager.tankEnemyRateMoveTimer, 3);
	}
}

public class HandheldButtonTests
{
	static Handheld PlayTetris()
	{
		Handheld handheld = Play.Start();
		// The first start opens selection and the second plays its first game, Tetris.
		handheld.Type("wait 8", "start", "start", "wait 0.5");
		return handheld;
	}

	[Fact]
	public void StartPausesAndResumesAndTheBackgroundPauses()
	{
		Handheld handheld = PlayTetris();
		string screen = handheld.Type("start");
		Assert.Equal("paused  PAUSE", Play.Line(screen, "paused"));
		// While paused, the first 220 characters of the screen stay the same through two seconds
		// and a press, although a running game would change them.
		Assert.Equal(screen.Substring(0, 220), handheld.Type("wait 2", "left").Substring(0, 220));
		screen = handheld.Type("start");
		Assert.Null(Play.Line(screen, "paused"));
		Assert.NotEqual(screen.Substring(0, 220), handheld.Type("wait 2").Substring(0, 220));
		// The pause button pauses just as start does.
		Assert.NotNull(Play.Line(handheld.Type("pause"), "paused"));
	}

	[Fact]
	public void SettingsOpenAndPauseAndBackClosesThem()
	{
		Handheld handheld = PlayTetris();
		string screen = handheld.Type("setting");
		Assert.Equal("menu: setting", Play.Line(screen, "menu:"));
		Assert.NotNull(Play.Line(screen, "paused"));
		// Back closes the settings menu but leaves the game paused.
		screen = handheld.Type("back");
		Assert.Null(Play.Line(screen, "menu:"));
		Assert.NotNull(Play.Line(screen, "paused"));
	}

	[Fact]
	public void ExitLeavesTheGameThenOpensTheExitMenuWhoseYesQuits()
	{
		Handheld handheld = PlayTetris();
		// wait 0 reads the screen without moving time, and only the first 22 characters of the
		// exit button's line are compared.
		Assert.Equal("exit button: Exit Menu", Play.Line(handheld.Type("wait 0"), "exit button:").Substring(0, 22));
		string screen = handheld.Type("exit", "wait 0.1");
		Assert.Equal("selected: SelectTetris", Play.Line(screen, "selected:"));
		Assert.Equal("exit button: Exit Game", Play.Line(screen, "exit button:").Substring(0, 22));
		Assert.Equal(0, Play.Blocks(screen));
		// On selection, exit opens the exit menu instead of leaving a game.
		Assert.Equal("menu: exit", Play.Line(handheld.Type("exit"), "menu:"));
		// The blank blocker covers the handheld's buttons while the menu is open.
		screen = handheld.Type("start", "wait 1");
		Assert.Equal("menu: exit", Play.Line(screen, "menu:"));
		Assert.Null(Play.Line(screen, "status:"));
		Assert.Null(Play.Line(handheld.Type("back"), "menu:"));
		// Back closes the exit menu, and back on selection opens it again, so yes can be pressed.
		Assert.Equal("menu: exit", Play.Line(handheld.Type("back"), "menu:"));
		handheld.Type("yes");
		Assert.True(handheld.Quit);
	}

	[Fact]
	public void GameOverShowsTheFinishMenuAndReplayStartsTheSameGame()
	{
		// Racing: out of the first car's lane it passes and scores, then the cars take the lives.
		Handheld handheld = Play.Start();
		string screen = handheld.Type("wait 8", "start", "right", "right", "start", "right", "wait 30");
		// Thirty seconds lose every life, and the finish menu shows the score with the best it
		// set.
		Assert.Equal("menu: finish  score 200  best 200", Play.Line(screen, "menu:"));
		Assert.Equal(0, Play.Blocks(screen));
		screen = handheld.Type("replay", "wait 0.5");
		Assert.Null(Play.Line(screen, "menu:"));
		Assert.Equal("status: g o a l 0/50", Play.Line(screen, "status:"));
		Assert.Equal(PlayGameStatus.PlayRacing, GameManager.Instance.playGameStatus);
		// The replay starts again from score 0 while the best of 200 is kept.
		Assert.Equal("menu: finish  score 0  best 200", Play.Line(handheld.Type("wait 30"), "menu:"));
	}

	[Fact]
	public void SoundTurnsOffSilencesTheClicksAndStaysOff()
	{
		Handheld handheld = Play.Start();
		// Each button press plays the click.
		Assert.Equal("playing: clickButton", Play.Line(handheld.Type("start"), "playing:"));
		// Racing's high speed loop plays while the action button is held, and stops with the sound.
		handheld.Type("right", "right", "start", "wait 0.5");
		Assert.Equal("playing: highSpeed", Play.Line(handheld.Type("enter down"), "playing:"));
		// With sound turned off, the right press plays nothing, and the held loop has stopped.
		string screen = handheld.Type("audio", "right");
		Assert.Contains("sound: off", screen);
		Assert.Null(Play.Line(screen, "playing:"));
		// A new start on the same folder keeps sound off, and audio on the running handheld turns
		// it back on.
		Assert.Contains("sound: off", Play.Start(Application.persistentDataPath).Screen());
		Assert.Contains("sound: on", handheld.Type("audio"));
	}

	[Fact]
	public void EachSkinRepaintsTheHandheldAndIsAppliedAtTheNextStart()
	{
		Handheld handheld = Play.Start();
		// StartsWith is used because the yellow line goes on past the text colour.
		Assert.StartsWith("skin: Casing_Yellow  ControlBtnNormalBlue_Yellow  SettingBtnNormalGreen_Yellow  pressed ControlBtnPressedBlue_Yellow  text (0, 0, 0, 1)",
			Play.Line(handheld.Screen(), "skin:"));
		Assert.Equal("skin: Casing_Pink  ControlBtnNormalYellow_Pink  SettingBtnNormalGreen_Pink  pressed ControlBtnPressedYellow_Pink  text (0, 0, 0, 1)  title (0.16, 0.26, 0.65, 1)",
			Play.Line(handheld.Type("pink"), "skin:"));
		// The black skin uses white text.
		Assert.Contains("text (1, 1, 1, 1)", handheld.Type("black"));
		Assert.Contains("skin: Casing_Blue  ControlBtnNormalYellow_Blue", handheld.Type("blue"));
		Assert.Contains("skin: Casing_Green  ControlBtnNormalYellow_Green  SettingBtnNormalBlue_Green", handheld.Type("green"));
		// The last skin chosen, green, is the one a new start on the same folder applies.
		Assert.Contains("skin: Casing_Green", Play.Start(Application.persistentDataPath).Screen());
	}

	[Fact]
	public void TheLeaderboardPostsEveryBestAndSignsInFirst()
	{
		Handheld handheld = Play.Start();
		string screen = handheld.Type("leaderboard");
		// Every game's best, 0 on a fresh save, is listed under its leaderboard id; carriage
		// returns are removed so the check does not depend on line endings.
		Assert.Contains("leaderboard:\n  LEADERBOARD_ID_BRICK_BREAKER 0\n", screen.Replace("\r", ""));
		Assert.Contains("  LEADERBOARD_ID_TETRIS_TWO 0", screen);
		Assert.Contains("signed out", handheld.Type("signout"));
		// Opening the leaderboard while signed out signs in first.
		screen = handheld.Type("leaderboard");
		Assert.Contains("leaderboard:", screen);
		Assert.Contains("signed in", screen);
		Assert.Contains("signed out", handheld.Type("signout"));
		Assert.Contains("signed in", handheld.Type("signin"));
	}

	[Fact]
	public void ShareHandsTheLinkToTheShareSheet()
	{
		string screen = Play.Start().Type("share");
		Assert.Contains("share sheet: Share ", screen);
		// The shared text goes to the Android share intent as plain text.
		Assert.Contains("android.content.Intent.EXTRA_TEXT: Let's play with me this ", screen);
		Assert.Contains("setType: text/plain", screen);
	}

	[Fact]
	public void TheFifthStartShowsTheFeedbackMenuWhoseFeedbackOpensTheStoreAndKeepsItAway()
	{
		// One start on a new folder, three more on it, then this one make five plays.
		Play.Start();
		string save = Application.persistentDataPath;
		for (int i = 0; i < 3; i++)
			Play.Start(save);
		Handheld handheld = Play.Start(save);
		string screen = handheld.Type("wait 1");
		Assert.Equal("menu: feedback", Play.Line(screen, "menu:"));
		Assert.Equal(0, Play.Blocks(screen));
		screen = handheld.Type("feedback");
		// Feedback opens the store page and closes the menu.
		Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.example.retroconsole", screen);
		Assert.Null(Play.Line(screen, "menu:"));
		for (int i = 0; i < 10; i++)
			screen = Play.Start(save).Type("wait 0.1");
		Assert.Null(Play.Line(screen, "menu:"));
		// More games opens the developer's store page.
		Assert.Contains("open url: https://play.google.com/store/apps/dev?id=DEVELOPER_ID", Play.Start(save).Type("moregames"));
	}
}
