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
		Assert.True(Play.At(screen, 0, 0) && Play.At(screen, 0, 19) && !Play.At(screen, 5, 10));
		screen = handheld.Type("wait 8");
		Assert.Equal(0, Play.Blocks(screen));
		Assert.Equal("logo  number", Play.Line(screen, "logo"));
		Assert.Equal(1, SaveManager.playCounts);
	}

	[Fact]
	public void TheFifthStartShowsTheFeedbackMenuInsteadOfTheLogo()
	{
		Play.Start();
		string save = Application.persistentDataPath;
		for (int i = 0; i < 3; i++)
			Play.Start(save);
		string screen = Play.Start(save).Type("wait 1");
		Assert.Equal("menu: feedback", Play.Line(screen, "menu:"));
		Assert.Equal(0, Play.Blocks(screen));
		Assert.Equal("selected: SelectTetris", Play.Line(Play.Start(save).Type("start"), "selected:"));
	}

	[Fact]
	public void SelectionStepsThroughTheTwelveGamesAndShowsTheirBest()
	{
		string save = Path.Combine(Path.GetTempPath(), "handheld-tests", "selection");
		Directory.CreateDirectory(save);
		File.WriteAllText(Path.Combine(save, "playerInfo.dat"), "{\"highScoreTank\":300,\"highScoreTetrisFour\":40,\"playCounts\":1}");
		Handheld handheld = Play.Start(save);
		Assert.Equal("selected: SelectTetris", Play.Line(handheld.Type("right"), "selected:"));
		Assert.Equal("score: 0  best: 300", Play.Line(handheld.Type("right"), "score:"));
		string screen = handheld.Type("left", "left");
		Assert.Equal("selected: SelectTetrisFour", Play.Line(screen, "selected:"));
		Assert.Equal("score: 0  best: 40", Play.Line(screen, "score:"));
		Assert.Equal("selected: SelectTetris", Play.Line(handheld.Type("right"), "selected:"));
	}

	[Fact]
	public void LevelAndSpeedCycleOneToTenAndSetThePace()
	{
		Handheld handheld = Play.Start();
		handheld.Type("level");
		Assert.Equal("Level: 2  Speed: 1", Play.Line(handheld.Type("level"), "Level:"));
		for (int i = 0; i < 8; i++)
			handheld.Type("level");
		Assert.Equal("Level: 1  Speed: 1", Play.Line(handheld.Type("level"), "Level:"));
		Assert.Equal("Level: 1  Speed: 2", Play.Line(handheld.Type("speed"), "Level:"));
		Assert.Equal(0.75f, SaveManager.minoMoveDownTimer);
		Assert.Equal(0.37f, SaveManager.tankEnemyRateMoveTimer, 3);
	}
}
