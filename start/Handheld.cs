/*
 * Plays the handheld as a player would. The constructor builds and loads the scene and runs one
 * frame. Type splits each typed line into words and maps them to a wait, the Escape key, a pause,
 * or a button's down, up and click actions, stepping at least one frame after each action.
 * Anything written to the console during the line, such as the help text or an error, is captured
 * and followed by a text rendering of the screen. Screen reads back block positions, labels,
 * menus, skin and playing audio. State is kept in Host and the managers' Instance singletons, not
 * in fields of this class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The handheld as a player holds it: loads the scene, runs frames at 60 a second of game time,
/// takes each typed line as a button and prints the screen.
/// </summary>
public class Handheld
{
	/// <summary>
	/// One frame of game time. A wait turns seconds into a count of these steps: for example, wait
	/// 0.5 gives round(0.5 / 0.016667) = 30 frames.
	/// </summary>
	const float Frame = 1f / 60f;

	/// <summary>Each button: what its pointer-down and pointer-up send GameManager, and its click.</summary>
	static readonly Dictionary<string, (Action down, Action up, Action click)> buttons = new Dictionary<string, (Action, Action, Action)>
	{
		// A button with null down and up actions only has its click invoked; its down and up parts
		// still step a frame each.
		["start"] = (null, null, () => GUIManager.Instance.PressStartPauseGame()),
		["enter"] = (() => GameManager.Instance.StartEnter(), () => GameManager.Instance.EndEnter(), () => GUIManager.Instance.PressEnter()),
		["right"] = (() => GameManager.Instance.StartMoveRight(), () => GameManager.Instance.EndMoveRight(), () => GUIManager.Instance.PressNextGameBtn()),
		["left"] = (() => GameManager.Instance.StartMoveLeft(), () => GameManager.Instance.EndMoveLeft(), () => GUIManager.Instance.PressPrevGameBtn()),
		["up"] = (() => GameManager.Instance.StartMoveUp(), () => GameManager.Instance.EndMoveUp(), () => GUIManager.Instance.PressNextGameBtn()),
		["down"] = (() => GameManager.Instance.StartMoveDown(), () => GameManager.Instance.EndMoveDown(), () => GUIManager.Instance.PressPrevGameBtn()),
		["level"] = (null, null, () => GUIManager.Instance.PressLevelBtn()),
		["speed"] = (null, null, () => GUIManager.Instance.PressSpeedBtn()),
		["audio"] = (null, null, () => GUIManager.Instance.PressAudioBtn()),
		["setting"] = (null, null, () => GUIManager.Instance.PressSettingBtn()),
		["exit"] = (null, null, () => GUIManager.Instance.PressExitBtn()),
		["yellow"] = (null, null, () => GUIManager.Instance.SelectYellowSkin()),
		["pink"] = (null, null, () => GUIManager.Instance.SelectPinkSkin()),
		["black"] = (null, null, () => GUIManager.Instance.SelectBlackSkin()),
		["blue"] = (null, null, () => GUIManager.Instance.SelectBlueSkin()),
		["green"] = (null, null, () => GUIManager.Instance.SelectGreenSkin()),
		["leaderboard"] = (null, null, () => GUIManager.Instance.ShowLeaderBoard()),
		["signin"] = (null, null, () => ServicesManager.Instance.SignInGooglePlayServices()),
		["signout"] = (null, null, () => ServicesManager.Instance.SignOutGooglePlayServices()),
		["share"] = (null, null, () => UnityEngine.Object.FindObjectOfType<NativeShare>().ShareLink()),
		["moregames"] = (null, null, () => GUIManager.Instance.MoreGames()),
		["feedback"] = (null, null, () => GUIManager.Instance.LeaveFeedBack()),
		["replay"] = (null, null, () => GUIManager.Instance.RePlay()),
		["close"] = (null, null, () => GUIManager.Instance.BackSelectGameMenu()),
		["yes"] = (null, null, () => GUIManager.Instance.ExitGame()),
	};

	/// <summary>The handheld's own buttons: while a menu is open, GUIManager's blank blocker covers them.</summary>
	static readonly HashSet<string> covered = new HashSet<string> { "start", "enter", "right", "left", "up", "down", "level", "speed", "audio", "setting", "exit" };

	/// <summary>
	/// Lists every key of buttons, plus back and pause, which Run handles separately.
	/// </summary>
	public static readonly string Help = "buttons: " + string.Join(" ", buttons.Keys) + " back pause; "
		+ "'BUTTON down' / 'BUTTON up' hold and release; 'wait SECONDS' lets game time run";

	/// <summary>
	/// The data folder is created before Host.Reset receives it. Scene.Build creates the objects
	/// that Host.LoadScene then starts. The closing step runs one frame, so the first screen
	/// already reflects a running scene.
	/// </summary>
	public Handheld(string dataPath, int seed)
	{
		Directory.CreateDirectory(dataPath);
		Host.Reset(dataPath, seed);
		Scene.Build();
		Host.LoadScene();
		Host.Step(Frame);
	}

	/// <summary>
	/// Both Program's read loop and Run's wait loop stop on this flag.
	/// </summary>
	public bool Quit { get { return Host.quitRequested; } }

	/// <summary>Runs one typed line and returns what it printed, then the screen.</summary>
	public string Type(string line)
	{
		// The console is swapped so text written while the line runs ends up in output. The
		// finally block restores the console even when Run throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e)
		{
			// Uses the inner exception's message when there is one, so a wrapped error shows its
			// cause. The screen is still appended afterwards.
			output.WriteLine("error: " + (e.InnerException ?? e).Message);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output + Screen();
	}

	void Run(string[] words)
	{
		// A blank line changes nothing but still prints the screen.
		if (words.Length == 0)
			return;
		// A wait with any other number of words falls through to the help text, because wait is
		// not a button key. A number that does not parse becomes an error line.
		if (words[0] == "wait" && words.Length == 2)
		{
			int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame);
			for (int i = 0; i < frames && !Quit; i++)
				Host.Step(Frame);
		}
		else if (words[0] == "back")
		{
			// Escape is held for one frame and released for the next, so the game sees both the
			// press and the release.
			Host.PressKey(KeyCode.Escape);
			Host.Step(Frame);
			Host.ReleaseKey(KeyCode.Escape);
			Host.Step(Frame);
		}
		else if (words[0] == "pause")
		{
			Host.Pause();
			Host.Step(Frame);
		}
		else if (buttons.TryGetValue(words[0], out var button))
		{
			// With no second word, the line does down, a step, up, click and another step. Down
			// alone and up alone do their own half only. Any other second word acts like a full
			// press.
			string part = words.Length > 1 ? words[1] : "press";
			// A covered button can't be pressed; one held before the menu opened is still released.
			bool blocked = covered.Contains(words[0]) && GUIManager.Instance.blankBtn.activeSelf;
			// A covered button is ignored while blankBtn is active, except for its up part, which
			// still releases the button but skips the click.
			if (blocked && part != "up")
				return;
			if (part != "up")
			{
				button.down?.Invoke();
				Host.Step(Frame);
			}
			if (part != "down")
			{
				button.up?.Invoke();
				if (!blocked)
					button.click();
				Host.Step(Frame);
			}
		}
		else
		{
			Console.WriteLine(Help);
		}
	}

	/// <summary>The 10x20 board with the preview beside it, then what the labels show.</summary>
	public string Screen()
	{
		// Columns 0 to 9 are the board and 10 to 17 the preview, with 20 rows. Blocks that round
		// to a cell outside this range are dropped.
		bool[,] cells = new bool[18, 20];
		foreach (Transform block in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name.StartsWith("block")))
		{
			int x = Mathf.RoundToInt(block.position.x), y = Mathf.RoundToInt(block.position.y);
			if (x >= 0 && x < 18 && y >= 0 && y < 20)
				cells[x, y] = true;
		}
		// The array flattens with y varying fastest, at index x * 20 + y, so skipping 200 leaves
		// only columns 10 and up. The preview is printed only when any of those cells is filled.
		int width = cells.Cast<bool>().Skip(10 * 20).Any(cell => cell) ? 18 : 10;
		StringBuilder screen = new StringBuilder();
		for (int y = 19; y >= 0; y--)
		{
			for (int x = 0; x < width; x++)
				screen.Append(x == 10 ? "|" : "").Append(cells[x, y] ? '#' : '.');
			screen.AppendLine();
		}
		GUIManager gui = GUIManager.Instance;
		screen.AppendLine($"score: {gui.currentScore.text}  best: {gui.highScore.text}");
		screen.AppendLine($"{Shown(gui.levelLabel)}: {Shown(gui.level)}  {Shown(gui.speedLabel)}: {Shown(gui.speed)}");
		if (gui.statusGameLabel.text != "")
			screen.AppendLine($"status: {gui.statusGameLabel.text} {gui.statusGameValue.text}");
		if (gui.playerHealth.activeSelf)
			screen.AppendLine("lives: " + gui.playerHealth.transform.Cast<Transform>().Count(life => life.gameObject.activeSelf));
		// Counts as paused only at full alpha. Scene starts the pause image at 70/255, so the game
		// does not begin paused.
		if (gui.pauseImage.color.a == 1)
			screen.AppendLine("paused" + (gui.pauseNotification.enabled ? "  PAUSE" : ""));
		foreach (GameObject menu in new[] { gui.feedbackMenu, gui.finishMenu, gui.exitMenu, gui.settingMenu })
		{
			if (menu.activeSelf)
				screen.AppendLine("menu: " + menu.name + (menu == gui.finishMenu ? $"  score {gui.currentScoreFinishMenu.text}  best {gui.highScoreFinishMenu.text}" : ""));
		}
		if (gui.selectGameStatus != SelectGameStatus.None)
			screen.AppendLine("selected: " + gui.selectGameStatus);
		if (IntroductionMenu.Instance.logoGame.activeSelf)
			screen.AppendLine("logo" + (IntroductionMenu.Instance.number.activeSelf ? "  number" : ""));
		// Newlines are flattened so the screen stays one line per item: Exit\nGame prints as "Exit
		// Game".
		screen.AppendLine($"exit button: {gui.exitBtnLabel.text.Replace('\n', ' ')}  sound: {(gui.audioImage.color.a == 1 ? "on" : "off")}"
			+ $"  {(ServicesManager.Instance.SignOutBtn.activeSelf ? "signed in" : "signed out")}");
		screen.AppendLine($"skin: {gui.casingImage.sprite.name}  {gui.listNormalButtonControl[0].sprite.name}  {gui.listNormalButtonSetting[0].sprite.name}"
			+ $"  pressed {gui.listPressedButtonControl[0].spriteState.pressedSprite.name}  text {gui.listTextButton[0].color}  title {gui.titleGame.color}");
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying))
			screen.AppendLine("playing: " + source.clip.name);
		return screen.ToString();
	}

	static string Shown(Text label)
	{
		// A hidden label prints as empty text rather than its stale value.
		return label.gameObject.activeSelf ? label.text : "";
	}
}
