using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene, made in code as Unity would load it: the handheld's managers and menus with every
/// field the scripts read, and the prefabs kept under an inactive holder for Instantiate to copy.
/// Art is a blank placeholder: a block is an empty object at its cell, a sprite or clip an empty
/// named object.
/// </summary>
public static class Scene
{
	static Transform holder;

	/// <summary>A new prefab, kept out of the running scene.</summary>
	public static GameObject Prefab(string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.transform.parent = holder;
		return prefab;
	}

	/// <summary>An empty object named block at local cell (x, y); the screen marks each one.</summary>
	public static GameObject Block(Transform parent, float x, float y)
	{
		GameObject block = new GameObject("block");
		block.transform.parent = parent;
		block.transform.localPosition = new Vector3(x, y);
		return block;
	}

	/// <summary>A prefab with one block child for each (x, y) pair.</summary>
	public static GameObject Blocks(string name, params int[] xy)
	{
		GameObject prefab = Prefab(name);
		for (int i = 0; i < xy.Length; i += 2)
			Block(prefab.transform, xy[i], xy[i + 1]);
		return prefab;
	}

	public static void Build()
	{
		holder = new GameObject("prefabs").transform;
		holder.gameObject.SetActive(false);

		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.tetrisManagerPrefab = TetrisPrefabs.Make();
		game.tankManagerPrefab = TankPrefabs.Make();
		game.racingManagerPrefab = RacingPrefabs.Make();
		game.snakeManagerPrefab = SnakePrefabs.Make();
		game.supplementManagerPrefab = SupplementShootingPrefabs.Make();
		game.shootingPlayerManagerPrefab = ShootingPlayersPrefabs.Make();
		game.brickBreakerManagerPrefab = BrickBreakerPrefabs.Make();
		game.frogManagerPrefab = FrogPrefabs.Make();
		game.matchThreeManagerPrefab = MatchThreePrefabs.Make();

		BuildGUI();

		IntroductionMenu introduction = new GameObject("IntroductionMenu").AddComponent<IntroductionMenu>();
		introduction.listGame = new List<GameObject>();
		foreach (string name in new[] { "Tetris", "Tank", "Racing", "Snake", "SupplementShooting", "ShootingPlayers",
			"BrickBreaker", "Frog", "MatchThree", "TetrisTwo", "TetrisThree", "TetrisFour" })
			introduction.listGame.Add(Prefab(name));
		introduction.logoGame = new GameObject("logo");
		introduction.number = new GameObject("number");
		// The spiral is drawn on the logo, so it goes when the logo is hidden.
		introduction.gridMino = new GameObject("gridMino").transform;
		introduction.gridMino.parent = introduction.logoGame.transform;
		introduction.minoPrefab = Blocks("mino", 0, 0);

		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
		audio.highSpeedSource = audio.gameObject.AddComponent<AudioSource>();
		Placeholders<AudioClip>(audio);

		ServicesManager services = new GameObject("ServicesManager").AddComponent<ServicesManager>();
		services.SignInBtn = new GameObject("SignIn");
		services.SignOutBtn = new GameObject("SignOut");

		new GameObject("NativeShare").AddComponent<NativeShare>();
	}

	static void BuildGUI()
	{
		GUIManager gui = new GameObject("GUIManager").AddComponent<GUIManager>();
		gui.feedbackMenu = Menu("feedback");
		gui.finishMenu = Menu("finish");
		gui.exitMenu = Menu("exit");
		gui.settingMenu = Menu("setting");
		gui.blankBtn = Menu("blank");
		gui.exitBtnLabel = Label("Exit\nGame");
		gui.currentScore = Label("0");
		gui.highScore = Label("0");
		gui.levelLabel = Label("Level");
		gui.level = Label("1");
		gui.speedLabel = Label("Speed");
		gui.speed = Label("1");
		gui.statusGameLabel = Label("");
		gui.statusGameValue = Label("");
		gui.currentScoreFinishMenu = Label("0");
		gui.highScoreFinishMenu = Label("0");
		gui.titleGame = Label("title");
		gui.pauseImage = new GameObject("pause").AddComponent<Image>();
		gui.pauseImage.color = new Color(1, 1, 1, 70f / 255f);
		gui.pauseNotification = Label("PAUSE");
		gui.pauseNotification.gameObject.AddComponent<TextOnOff>().enabled = false;
		gui.audioImage = new GameObject("audio").AddComponent<Image>();
		gui.boyAnimator = new GameObject("boy").AddComponent<Animator>();
		gui.casingImage = new GameObject("casing").AddComponent<Image>();
		gui.gridEndPrefab = Prefab("gridEnd");
		for (int x = 0; x < 10; x++)
			for (int y = 0; y < 20; y++)
				Block(gui.gridEndPrefab.transform, x, y);
		gui.gridWinPrefab = Prefab("gridWin");
		gui.playerHealth = Menu("lives");
		for (int i = 0; i < 4; i++)
			new GameObject("life").transform.parent = gui.playerHealth.transform;

		gui.listNormalButtonControl = new List<Image>();
		gui.listPressedButtonControl = new List<Button>();
		gui.listNormalButtonSetting = new List<Image>();
		gui.listPressedButtonSetting = new List<Button>();
		gui.listTextButton = new List<Text>();
		foreach (string name in new[] { "right", "left", "up", "down", "enter" })
		{
			GameObject button = new GameObject(name);
			gui.listNormalButtonControl.Add(button.AddComponent<Image>());
			gui.listPressedButtonControl.Add(button.AddComponent<Button>());
		}
		foreach (string name in new[] { "start", "level", "speed", "audio", "setting", "exit" })
		{
			GameObject button = new GameObject(name);
			gui.listNormalButtonSetting.Add(button.AddComponent<Image>());
			gui.listPressedButtonSetting.Add(button.AddComponent<Button>());
			gui.listTextButton.Add(Label(name));
		}
		Placeholders<Sprite>(gui);
	}

	/// <summary>Fills every field of that type with an empty object named after the field.</summary>
	static void Placeholders<T>(object owner) where T : Object, new()
	{
		foreach (FieldInfo field in owner.GetType().GetFields())
		{
			if (field.FieldType == typeof(T))
				field.SetValue(owner, new T { name = field.Name });
		}
	}

	static GameObject Menu(string name)
	{
		GameObject menu = new GameObject(name);
		menu.SetActive(false);
		return menu;
	}

	static Text Label(string text)
	{
		Text label = new GameObject(text).AddComponent<Text>();
		label.text = text;
		return label;
	}
}
