/*
 * Drives the console-style front end: it loads saved settings, applies one of five skins, routes
 * button presses through a small state machine, and refreshes the score, level, speed and audio
 * displays. Each button handler first checks menuStatus (logo or game selection) and then
 * GameManager's playGameStatus. Depending on those, it advances the selection, starts the selected
 * game through GameManager, toggles pause through Time.timeScale, or ends the game through that
 * game's manager. Overlay menus share one slot, currentMenu, plus blankBtn, which Escape and
 * BackSelectGameMenu close. Coroutines animate the end grid, the blinking level and speed labels
 * and the character animation, and the finish menu waits on the shared gridEnd field before
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GUIManager: Singleton<GUIManager> {
	/// <summary>
	/// Overlay panels; each one is activated together with blankBtn and recorded in currentMenu
	/// when opened, and hidden again by BackSelectGameMenu or ShowExitMenu.
	/// </summary>
	public GameObject feedbackMenu, finishMenu, blankBtn, exitMenu;
	
	/// <summary>
	/// Its text switches between "Exit\nMenu" while a game runs and "Exit\nGame" in the menus.
	/// </summary>
	public Text exitBtnLabel;
	
	public GameObject settingMenu;
	
	/// <summary>
	/// level and speed show SaveManager values; levelLabel and speedLabel are replaced by blinking
	/// "Level up" and "Speed up" text during the upgrade notifications.
	/// </summary>
	public Text currentScore, highScore, levelLabel, level, speedLabel, speed, statusGameLabel, statusGameValue;
	
	/// <summary>
	/// Pause indicators are at full opacity while Time.timeScale is 0 and at alpha 70/255 (about
	/// 0.27) while running; pauseNotification's TextOnOff component is enabled only while paused.
	/// </summary>
	public Image pauseImage;
	public Text pauseNotification;
	
	//Audio
	public Image audioImage;
	
	//Boy Donkey
	public Animator boyAnimator;
	
	//Finish Menu
	public Text currentScoreFinishMenu, highScoreFinishMenu;

	/// <summary>
	/// menuStatus holds the front-end phase (logo, selecting, or None once a game starts);
	/// selectGameStatus is the highlighted game and is reset to None when play begins.
	/// </summary>
	public MenuStatus menuStatus;
	public SelectGameStatus selectGameStatus;
	
	/// <summary>
	/// playerHealth must have at least four children, which UpdatePlayerHealth switches on and off
	/// as health icons.
	/// </summary>
	public GameObject gridEndPrefab, gridWinPrefab, playerHealth;
	
	/// <summary>
	/// Live instance of the end grid, shared by two coroutines: ShowFinishMenuProcess polls it and
	/// opens the finish menu only after it has been destroyed.
	/// </summary>
	GameObject gridEnd;
	/// <summary>
	/// The overlay that Escape closes; Awake sets it to exitMenu, so it is already assigned when
	/// Update first reads it.
	/// </summary>
	GameObject currentMenu;
	
	/// <summary>
	/// Total duration of the end grid's rise and fall; each of its 40 one-unit steps waits a
	/// fortieth of it, for example 0.5 / 40 = 0.0125 s.
	/// </summary>
	public float timeShowingGridEnd = 0.5f;
	/// <summary>
	/// Lifetime, in seconds, of each win grid instance before it is destroyed.
	/// </summary>
	public float timeShowingGridWin = 3.5f;

	//Multi Thememe
	[Header("Multi Theme")]
	public Image casingImage;
	/// <summary>
	/// Per-skin targets: the Normal lists get their image sprite replaced, while the Pressed lists
	/// get a new SpriteState holding only the pressed sprite.
	/// </summary>
	public List<Image> listNormalButtonControl;
	public List<Button> listPressedButtonControl;
	public List<Image> listNormalButtonSetting;
	public List<Button> listPressedButtonSetting;
	public List<Text> listTextButton;
	public Text titleGame;
	//Yellow
	[Header("Yellow")]
	public Sprite Casing_Yellow;
	public Sprite ControlBtnNormalBlue_Yellow, ControlBtnPressedBlue_Yellow;
	public Sprite SettingBtnNormalGreen_Yellow, SettingBtnPressedGreen_Yellow;
	//Pink
	[Header("Pink")]
	public Sprite Casing_Pink;
	public Sprite ControlBtnNormalYellow_Pink, ControlBtnPressedYellow_Pink;
	public Sprite SettingBtnNormalGreen_Pink, SettingBtnPressedGreen_Pink;
	//Black
	[Header("Black")]
	public Sprite Casing_Black;
	public Sprite ControlBtnNormalYellow_Black, ControlBtnPressedYellow_Black;
	public Sprite SettingBtnNormalGreen_Black, SettingBtnPressedGreen_Black;
	//Blue
	[Header("Blue")]
	public Sprite Casing_Blue;
	public Sprite ControlBtnNormalYellow_Blue, ControlBtnPressedYellow_Blue;
	public Sprite SettingBtnNormalGreen_Blue, SettingBtnPressedGreen_Blue;
	//Green
	[Header("Green")]
	public Sprite Casing_Green;
	public Sprite ControlBtnNormalYellow_Green, ControlBtnPressedYellow_Green;
	public Sprite SettingBtnNormalBlue_Green, SettingBtnPressedBlue_Green;

	/// <summary>
	/// The protected constructor keeps other code from constructing this directly; the object
	/// exists as a scene component.
	/// </summary>
	protected GUIManager () {
	}

	/// <summary>
	/// Skin ids run from 1 to 5 (yellow, pink, black, blue, green); the choice is saved before the
	/// sprites change, and Awake reapplies it on the next launch.
	/// </summary>
	public void SelectYellowSkin(){
		SaveManager.skin = 1;
		SaveManager.SaveFile ();
		ChangeToYellowSkin ();
	}

	void ChangeToYellowSkin(){
		titleGame.color = new Color (0, 0, 0);
		for (int i = 0; i < listTextButton.Count; i++) {
			listTextButton [i].color = new Color (0, 0, 0);
		}

		casingImage.sprite = Casing_Yellow;

		for (int i = 0; i < listNormalButtonControl.Count; i++) {
			listNormalButtonControl [i].sprite = ControlBtnNormalBlue_Yellow;
		}

		for (int i = 0; i < listPressedButtonControl.Count; i++) {
			// A fresh SpriteState leaves the highlighted, selected and disabled sprites null, so
			// after a skin change only the pressed sprite is defined.
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = ControlBtnPressedBlue_Yellow;
			listPressedButtonControl [i].spriteState = tempSpriState;
		}

		for (int i = 0; i < listNormalButtonSetting.Count; i++) {
			listNormalButtonSetting [i].sprite = SettingBtnNormalGreen_Yellow;
		}

		for (int i = 0; i < listPressedButtonSetting.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = SettingBtnPressedGreen_Yellow;
			listPressedButtonSetting [i].spriteState = tempSpriState;
		}
	}

	public void SelectPinkSkin(){
		SaveManager.skin = 2;
		SaveManager.SaveFile ();
		ChangeToPinkSkin ();
	}

	void ChangeToPinkSkin(){
		// Pink and black share this blue title colour, (42, 67, 165) out of 255.
		titleGame.color = new Color (42f / 255f, 67f / 255f, 165f / 255f);
		for (int i = 0; i < listTextButton.Count; i++) {
			listTextButton [i].color = new Color (0, 0, 0);
		}

		casingImage.sprite = Casing_Pink;

		for (int i = 0; i < listNormalButtonControl.Count; i++) {
			listNormalButtonControl [i].sprite = ControlBtnNormalYellow_Pink;
		}

		for (int i = 0; i < listPressedButtonControl.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = ControlBtnPressedYellow_Pink;
			listPressedButtonControl [i].spriteState = tempSpriState;
		}

		for (int i = 0; i < listNormalButtonSetting.Count; i++) {
			listNormalButtonSetting [i].sprite = SettingBtnNormalGreen_Pink;
		}

		for (int i = 0; i < listPressedButtonSetting.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = SettingBtnPressedGreen_Pink;
			listPressedButtonSetting [i].spriteState = tempSpriState;
		}
	}

	public void SelectBlackSkin(){
		SaveManager.skin = 3;
		SaveManager.SaveFile ();
		ChangeToBlackSkin ();
	}

	void ChangeToBlackSkin(){
		titleGame.color = new Color (42f / 255f, 67f / 255f, 165f / 255f);
		for (int i = 0; i < listTextButton.Count; i++) {
			// Black is the only skin that sets the button text white.
			listTextButton [i].color = new Color (1, 1, 1);
		}

		casingImage.sprite = Casing_Black;

		for (int i = 0; i < listNormalButtonControl.Count; i++) {
			listNormalButtonControl [i].sprite = ControlBtnNormalYellow_Black;
		}

		for (int i = 0; i < listPressedButtonControl.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = ControlBtnPressedYellow_Black;
			listPressedButtonControl [i].spriteState = tempSpriState;
		}

		for (int i = 0; i < listNormalButtonSetting.Count; i++) {
			listNormalButtonSetting [i].sprite = SettingBtnNormalGreen_Black;
		}

		for (int i = 0; i < listPressedButtonSetting.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = SettingBtnPressedGreen_Black;
			listPressedButtonSetting [i].spriteState = tempSpriState;
		}
	}

	public void SelectBlueSkin(){
		SaveManager.skin = 4;
		SaveManager.SaveFile ();
		ChangeToBlueSkin ();
	}

	void ChangeToBlueSkin(){
		titleGame.color = new Color (0, 0, 0);
		for (int i = 0; i < listTextButton.Count; i++) {
			listTextButton [i].color = new Color (0, 0, 0);
		}

		casingImage.sprite = Casing_Blue;

		for (int i = 0; i < listNormalButtonControl.Count; i++) {
			listNormalButtonControl [i].sprite = ControlBtnNormalYellow_Blue;
		}

		for (int i = 0; i < listPressedButtonControl.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = ControlBtnPressedYellow_Blue;
			listPressedButtonControl [i].spriteState = tempSpriState;
		}

		for (int i = 0; i < listNormalButtonSetting.Count; i++) {
			listNormalButtonSetting [i].sprite = SettingBtnNormalGreen_Blue;
		}

		for (int i = 0; i < listPressedButtonSetting.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = SettingBtnPressedGreen_Blue;
			listPressedButtonSetting [i].spriteState = tempSpriState;
		}
	}

	public void SelectGreenSkin(){
		SaveManager.skin = 5;
		SaveManager.SaveFile ();
		ChangeToGreenSkin ();
	}

	void ChangeToGreenSkin(){
		titleGame.color = new Color (0, 0, 0);
		for (int i = 0; i < listTextButton.Count; i++) {
			listTextButton [i].color = new Color (0, 0, 0);
		}

		casingImage.sprite = Casing_Green;

		for (int i = 0; i < listNormalButtonControl.Count; i++) {
			listNormalButtonControl [i].sprite = ControlBtnNormalYellow_Green;
		}

		for (int i = 0; i < listPressedButtonControl.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = ControlBtnPressedYellow_Green;
			listPressedButtonControl [i].spriteState = tempSpriState;
		}

		for (int i = 0; i < listNormalButtonSetting.Count; i++) {
			// Green uses the blue setting-button sprites where the other skins use green ones.
			listNormalButtonSetting [i].sprite = SettingBtnNormalBlue_Green;
		}

		for (int i = 0; i < listPressedButtonSetting.Count; i++) {
			SpriteState tempSpriState = new SpriteState ();
			tempSpriState.pressedSprite = SettingBtnPressedBlue_Green;
			listPressedButtonSetting [i].spriteState = tempSpriState;
		}
	}

	void Awake () {
		// Unity ignores targetFrameRate while vSyncCount is non-zero, so this line has to stay for
		// the 60 fps target to take effect.
		QualitySettings.vSyncCount = 0;  // VSync must be disabled
		Application.targetFrameRate = 60;
		// Loading must come before UpdateGUI and the skin choice, because both read SaveManager.
		SaveManager.LoadFile();
		UpdateGUI();

		// playCounts rises by one per launch and stops at 16: a value of 15 becomes 16, after
		// which the test fails. LeaveFeedBack jumps straight to that cap.
		if(SaveManager.playCounts <= 15){
			SaveManager.playCounts++;
			SaveManager.SaveFile();
		}

		// Any skin id outside 1 to 5, such as an unset value, falls back to yellow.
		if (SaveManager.skin == 1)
			ChangeToYellowSkin ();
		else if (SaveManager.skin == 2)
			ChangeToPinkSkin ();
		else if (SaveManager.skin == 3)
			ChangeToBlackSkin ();
		else if (SaveManager.skin == 4)
			ChangeToBlueSkin ();
		else if (SaveManager.skin == 5)
			ChangeToGreenSkin ();
		else
			ChangeToYellowSkin ();

		currentMenu = exitMenu;
	}
	
	/// <summary>
	/// Overlapping calls each run their own coroutine, so an earlier one can clear the flag before
	/// a later call's two seconds are up.
	/// </summary>
	public void BoyAction(){
		StartCoroutine(BoyActionProcess());
	}
	
	IEnumerator BoyActionProcess() {
		boyAnimator.SetBool("action", true);
		yield return new WaitForSeconds(2f);
		boyAnimator.SetBool("action", false);
	}
	
	/// <summary>
	/// Escape closes the open overlay if there is one; otherwise it acts like the exit button,
	/// ending a running game or opening the exit menu.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (currentMenu.activeSelf) {
				BackSelectGameMenu();
			} else {
				PressExitBtn();
			}
		}
	}

	/// <summary>
	/// One button with three roles, chosen in order: from the logo it enters game selection, during
	/// selection it starts the highlighted game, and during a game it toggles pause.
	/// </summary>
	public void PressStartPauseGame() {
		if (menuStatus == MenuStatus.ShowingLogo) {
			AudioManager.Instance.ClickButton();
			menuStatus = MenuStatus.SelectingGame;
			IntroductionMenu.Instance.ShowFirstGame();
			UpdateGUI();
		}
		else if (menuStatus == MenuStatus.SelectingGame) {
			AudioManager.Instance.ClickButton();
			// Each SelectGameStatus value maps to its own GameManager Play method, so at most one
			// of these calls runs.
			if (selectGameStatus == SelectGameStatus.SelectTetris) {
				GameManager.Instance.PlayTetris();
			}
			if (selectGameStatus == SelectGameStatus.SelectTank) {
				GameManager.Instance.PlayTank();
			}
			if (selectGameStatus == SelectGameStatus.SelectRacing) {
				GameManager.Instance.PlayRacing();
			}
			if (selectGameStatus == SelectGameStatus.SelectSnake) {
				GameManager.Instance.PlaySnake();
			}
			if (selectGameStatus == SelectGameStatus.SelectSupplementShooting) {
				GameManager.Instance.PlaySupplementShooting();
			}
			if (selectGameStatus == SelectGameStatus.SelectShootingPlayers) {
				GameManager.Instance.PlayShootingPlayers();
			}
			if (selectGameStatus == SelectGameStatus.SelectBrickBreaker) {
				GameManager.Instance.PlayBrickBreaker();
			}
			if (selectGameStatus == SelectGameStatus.SelectFrog) {
				GameManager.Instance.PlayFrog();
			}
			if (selectGameStatus == SelectGameStatus.SelectMatchThree) {
				GameManager.Instance.PlayMatchThree();
			}
			if (selectGameStatus == SelectGameStatus.SelectTetrisTwo) {
				GameManager.Instance.PlayTetrisTwo();
			}
			if (selectGameStatus == SelectGameStatus.SelectTetrisThree) {
				GameManager.Instance.PlayTetrisThree();
			}
			if (selectGameStatus == SelectGameStatus.SelectTetrisFour) {
				GameManager.Instance.PlayTetrisFour();
			}

			// Clearing both states hands control to GameManager's playGameStatus, which the pause
			// branch and PressExitBtn check.
			menuStatus = MenuStatus.None;
			selectGameStatus = SelectGameStatus.None;
			
			IntroductionMenu.Instance.HideCurrentGame();
			exitBtnLabel.text = "Exit\nMenu";
		}
		else if (GameManager.Instance.playGameStatus != PlayGameStatus.None) {
			AudioManager.Instance.ClickButton();
			// Any timeScale other than 1 counts as paused here, so the else branch always restores
			// normal speed.
			if (Time.timeScale == 1) {
				Time.timeScale = 0;
				pauseImage.color =  new Color(1, 1, 1, 1);
				pauseNotification.color =  new Color(0, 0, 0, 1);
				pauseNotification.GetComponent<TextOnOff>().enabled = true;
			} else {
				Time.timeScale = 1;
				pauseImage.color =  new Color(1, 1, 1, 70f/255f);
				pauseNotification.color =  new Color(0, 0, 0, 70f/255f);
				pauseNotification.GetComponent<TextOnOff>().enabled = false;
			}
		}
	}

	/// <summary>
	/// This only ever pauses: a running game is frozen and shows the pause indicators, and resuming
	/// is left to the start/pause button.
	/// </summary>
	void OnApplicationPause(){
		if (GameManager.Instance.playGameStatus != PlayGameStatus.None) {
			if (Time.timeScale == 1) {
				Time.timeScale = 0;
				pauseImage.color =  new Color(1, 1, 1, 1);
				pauseNotification.color =  new Color(0, 0, 0, 1);
				pauseNotification.GetComponent<TextOnOff>().enabled = true;
			}
		}
	}

	/// <summary>
	/// Hides whatever overlay is current first, so the exit menu never stacks over another one.
	/// </summary>
	void ShowExitMenu(){
		if (currentMenu) {
			currentMenu.SetActive(false);
		}
		
		exitMenu.SetActive(true);
		currentMenu = exitMenu;
		blankBtn.SetActive(true);
	}
	
	/// <summary>
	/// Unlike PressStartPauseGame, this forces a pause rather than toggling it. Closing the setting
	/// menu through BackSelectGameMenu leaves timeScale at 0, so it returns to 1 only through the
	/// start/pause or exit button.
	/// </summary>
	public void PressSettingBtn(){
		// pause game
		if (GameManager.Instance.playGameStatus != PlayGameStatus.None) {
			Time.timeScale = 0;
			pauseImage.color =  new Color(1, 1, 1, 1);
			pauseNotification.color =  new Color(0, 0, 0, 1);
			pauseNotification.GetComponent<TextOnOff>().enabled = true;
		}
		AudioManager.Instance.ClickButton();
		// The previous currentMenu is not hidden here, unlike in ShowExitMenu.
		settingMenu.SetActive(true);
		currentMenu = settingMenu;
		blankBtn.SetActive(true);
	}
	
	public void ShowFeedBackMenu(){
		feedbackMenu.SetActive(true);
		currentMenu = feedbackMenu;
		blankBtn.SetActive(true);
	}
	
	public void ExitGame() {
		Application.Quit();
	}
	
	/// <summary>
	/// UpdateGUI afterwards redraws the audio icon from SaveManager.audioEnabled.
	/// </summary>
	public void PressAudioBtn() {
		AudioManager.Instance.ChangeAudioState();
		UpdateGUI();
	}
	
	/// <summary>
	/// Restoring timeScale first matters, because the coroutines here wait on scaled time and would
	/// stall at 0.
	/// </summary>
	public void PressExitBtn() {
		AudioManager.Instance.ClickButton();
		if (Time.timeScale == 0) {
			Time.timeScale = 1;
			pauseImage.color =  new Color(1, 1, 1, 70f/255f);
			pauseNotification.color =  new Color(0, 0, 0, 70f/255f);
			pauseNotification.GetComponent<TextOnOff>().enabled = false;
		}
		// In the menus this opens the exit menu; during a game it ends the game through that
		// game's manager and returns to selection; with neither, it also opens the exit menu.
		if (menuStatus == MenuStatus.ShowingLogo || menuStatus == MenuStatus.SelectingGame) {
			ShowExitMenu();
		}
		else if (GameManager.Instance.playGameStatus != PlayGameStatus.None) {
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetris)
			{
				TetrisManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTank)
			{
				TankManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayRacing)
			{
				RacingManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlaySnake)
			{
				SnakeManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlaySupplementShooting)
			{
				SupplementShootingManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayShootingPlayers)
			{
				ShootingPlayersManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayBrickBreaker)
			{
				BrickBreakerManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayFrog)
			{
				FrogManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayMatchThree)
			{
				MatchThreeManager.Instance.FinishGame();
			}
			// The three extra Tetris variants all finish through TetrisManager.
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetrisTwo)
			{
				TetrisManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetrisThree)
			{
				TetrisManager.Instance.FinishGame();
			}
			if (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetrisFour)
			{
				TetrisManager.Instance.FinishGame();
			}

			// Which branch BackSelectGameMenu takes depends on playGameStatus as FinishGame leaves
			// it.
			BackSelectGameMenu();
			exitBtnLabel.text = "Exit\nGame";
		}
		else {
			ShowExitMenu();
		}
	}

	/// <summary>
	/// Matches the first two branches of PressStartPauseGame without the pause toggle, so Enter
	/// does nothing while a game runs.
	/// </summary>
	public void PressEnter() {
		if (menuStatus == MenuStatus.ShowingLogo) {
			AudioManager.Instance.ClickButton();
			menuStatus = MenuStatus.SelectingGame;
			IntroductionMenu.Instance.ShowFirstGame();
			UpdateGUI();
		}
		else if (menuStatus == MenuStatus.SelectingGame) {
			AudioManager.Instance.ClickButton();
			if (selectGameStatus == SelectGameStatus.SelectTetris) {
				GameManager.Instance.PlayTetris();
			}
			if (selectGameStatus == SelectGameStatus.SelectTank) {
				GameManager.Instance.PlayTank();
			}
			if (selectGameStatus == SelectGameStatus.SelectRacing) {
				GameManager.Instance.PlayRacing();
			}
			if (selectGameStatus == SelectGameStatus.SelectSnake) {
				GameManager.Instance.PlaySnake();
			}
			if (selectGameStatus == SelectGameStatus.SelectSupplementShooting) {
				GameManager.Instance.PlaySupplementShooting();
			}
			if (selectGameStatus == SelectGameStatus.SelectShootingPlayers) {
				GameManager.Instance.PlayShootingPlayers();
			}
			if (selectGameStatus == SelectGameStatus.SelectBrickBreaker) {
				GameManager.Instance.PlayBrickBreaker();
			}
			if (selectGameStatus == SelectGameStatus.SelectFrog) {
				GameManager.Instance.PlayFrog();
			}
			if (selectGameStatus == SelectGameStatus.SelectMatchThree) {
				GameManager.Instance.PlayMatchThree();
			}
			if (selectGameStatus == SelectGameStatus.SelectTetrisTwo) {
				GameManager.Instance.PlayTetrisTwo();
			}
			if (selectGameStatus == SelectGameStatus.SelectTetrisThree) {
				GameManager.Instance.PlayTetrisThree();
			}
			if (selectGameStatus == SelectGameStatus.SelectTetrisFour) {
				GameManager.Instance.PlayTetrisFour();
			}

			menuStatus = MenuStatus.None;
			selectGameStatus = SelectGameStatus.None;
			
			IntroductionMenu.Instance.HideCurrentGame();
			exitBtnLabel.text = "Exit\nMenu";
		}
	}
	
	/// <summary>
	/// As with the other selection buttons, the first press from the logo only enters selection at
	/// the first game; later presses step through the list.
	/// </summary>
	public void PressNextGameBtn() {
		if (menuStatus == MenuStatus.ShowingLogo) {
			AudioManager.Instance.ClickButton();
			menuStatus = MenuStatus.SelectingGame;
			IntroductionMenu.Instance.ShowFirstGame();
			UpdateGUI();
		}
		else if (menuStatus == MenuStatus.SelectingGame) {
			AudioManager.Instance.ClickButton();
			IntroductionMenu.Instance.ShowNextGame();
			UpdateGUI();
		}
	}
	
	public void PressPrevGameBtn() {
		if (menuStatus == MenuStatus.ShowingLogo) {
			AudioManager.Instance.ClickButton();
			menuStatus = MenuStatus.SelectingGame;
			IntroductionMenu.Instance.ShowFirstGame();
			UpdateGUI();
		}
		else if (menuStatus == MenuStatus.SelectingGame) {
			AudioManager.Instance.ClickButton();
			IntroductionMenu.Instance.ShowPrevGame();
			UpdateGUI();
		}
	}
	
	/// <summary>
	/// Level cycles from 1 to 10: from 10 the increment gives 11, which wraps back to 1.
	/// </summary>
	public void PressLevelBtn() {
		if (menuStatus == MenuStatus.ShowingLogo) {
			AudioManager.Instance.ClickButton();
			menuStatus = MenuStatus.SelectingGame;
			IntroductionMenu.Instance.ShowFirstGame();
			UpdateGUI();
		}
		else if (menuStatus == MenuStatus.SelectingGame) {
			AudioManager.Instance.ClickButton();
			SaveManager.level++;
			if (SaveManager.level > 10) {
				SaveManager.level = 1;
			}
			SaveManager.ChangeGamesSetting();
			UpdateGUI();
		}
	}
	
	/// <summary>
	/// Speed wraps the same way: 10 becomes 11, which resets to 1.
	/// </summary>
	public void PressSpeedBtn() {
		if (menuStatus == MenuStatus.ShowingLogo) {
			AudioManager.Instance.ClickButton();
			menuStatus = MenuStatus.SelectingGame;
			IntroductionMenu.Instance.ShowFirstGame();
			UpdateGUI();
		}
		else if (menuStatus == MenuStatus.SelectingGame) {
			AudioManager.Instance.ClickButton();
			SaveManager.speed++;
			if (SaveManager.speed > 10) {
				SaveManager.speed = 1;
			}
			SaveManager.ChangeGamesSetting();
			UpdateGUI();
		}
	}
	
	/// <summary>
	/// Refreshes every persistent label from current state; it is called after any change that
	/// could alter them.
	/// </summary>
	public void UpdateGUI() {
		UpdateHighScore();
		UpdateLevel();
		UpdateSpeed();
		UpdateAudio();
	}
	
	/// <summary>
	/// Checks both the highlighted game and the running game, because selectGameStatus is None
	/// during play. If nothing matches, the previous text stays.
	/// </summary>
	void UpdateHighScore() {
		if ((selectGameStatus == SelectGameStatus.SelectTetris) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetris))
		{
			highScore.text = SaveManager.highScoreTetris.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectTank) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTank))
		{
			highScore.text = SaveManager.highScoreTank.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectRacing) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayRacing))
		{
			highScore.text = SaveManager.highScoreRacing.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectSnake) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlaySnake))
		{
			highScore.text = SaveManager.highScoreSnake.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectSupplementShooting) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlaySupplementShooting))
		{
			highScore.text = SaveManager.highScoreSupplementShooting.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectShootingPlayers) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayShootingPlayers))
		{
			highScore.text = SaveManager.highScoreShootingPlayers.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectBrickBreaker) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayBrickBreaker))
		{
			highScore.text = SaveManager.highScoreBrickBreaker.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectFrog) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayFrog))
		{
			highScore.text = SaveManager.highScoreFrog.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectMatchThree) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayMatchThree))
		{
			highScore.text = SaveManager.highScoreMatchThree.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectTetrisTwo) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetrisTwo))
		{
			highScore.text = SaveManager.highScoreTetrisTwo.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectTetrisThree) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetrisThree))
		{
			highScore.text = SaveManager.highScoreTetrisThree.ToString();
		}
		if ((selectGameStatus == SelectGameStatus.SelectTetrisFour) || (GameManager.Instance.playGameStatus == PlayGameStatus.PlayTetrisFour))
		{
			highScore.text = SaveManager.highScoreTetrisFour.ToString();
		}
	}
	
	void UpdateLevel() {
		level.text = SaveManager.level.ToString();
	}
		
	void UpdateSpeed() {
		speed.text = SaveManager.speed.ToString();
	}
	
	/// <summary>
	/// audioEnabled is an int flag: 1 shows the icon opaque, and any other value dims it to alpha
	/// 70/255.
	/// </summary>
	void UpdateAudio() {
		if (SaveManager.audioEnabled == 1)
		{
			audioImage.color =  new Color(1, 1, 1, 1);
		}
		else
		{
			audioImage.color =  new Color(1, 1, 1, 70f/255f);
		}
	}
	
	/// <summary>
	/// Writes only the label text; ShowFinishMenuProcess later copies this text into the finish
	/// menu.
	/// </summary>
	public void UpdateScore(int newScore) {
		currentScore.text = newScore.ToString();
	}
	
	public void ShowGridEnd() {
		StartCoroutine(ShowGridEndProcess());
	}
	
	/// <summary>
	/// Spawns the grid at y = -20 and raises it one unit per step for 20 steps to y = 0, then
	/// lowers it back and destroys it. With the default 0.5 s, each step waits 0.0125 s.
	/// WaitForSeconds uses scaled time, so the animation stalls while paused.
	/// </summary>
	IEnumerator ShowGridEndProcess() {
		// The instance has no parent, so its localPosition equals its world position.
		gridEnd = Instantiate(gridEndPrefab, new Vector3(0, -20, 0), Quaternion.identity);
		for (int i = 0; i < 20; i++) {
			gridEnd.transform.localPosition = new Vector2(0, gridEnd.transform.localPosition.y + 1);
			yield return new WaitForSeconds(timeShowingGridEnd / 20f / 2f);
		}
		for (int i = 0; i < 20; i++) {
			gridEnd.transform.localPosition = new Vector2(0, gridEnd.transform.localPosition.y - 1);
			yield return new WaitForSeconds(timeShowingGridEnd / 20f / 2f);
		}
		Destroy(gridEnd);
	}
	
	public void ShowFinishMenu() {
		AudioManager.Instance.GameOver();
		StartCoroutine(ShowFinishMenuProcess());
	}
	
	/// <summary>
	/// Copies the score texts immediately, then polls every 0.0125 s by default until the end grid
	/// is gone. Unity compares a destroyed object equal to null, which ends the wait, so with no
	/// grid running the menu opens at once.
	/// </summary>
	IEnumerator ShowFinishMenuProcess() {
		currentScoreFinishMenu.text = currentScore.text;
		highScoreFinishMenu.text = highScore.text;
		while (gridEnd != null) {
			yield return new WaitForSeconds(timeShowingGridEnd / 20f / 2f);
		}
		finishMenu.SetActive(true);
		currentMenu = finishMenu;
		blankBtn.SetActive(true);
	}

	/// <summary>
	/// During a game this only closes the overlay, leaving the game and timeScale as they are;
	/// otherwise it returns to game selection, redisplays the current game and resets the exit
	/// label.
	/// </summary>
	public void BackSelectGameMenu(){
		
		if (GameManager.Instance.playGameStatus != PlayGameStatus.None)
		{
			AudioManager.Instance.ClickButton();
			if (currentMenu)
			{
				currentMenu.SetActive(false);
			}
			blankBtn.SetActive(false);
		}
		else
		{
			AudioManager.Instance.ClickButton();
			if (currentMenu)
			{
				currentMenu.SetActive(false);
			}
			blankBtn.SetActive(false);
			menuStatus = MenuStatus.SelectingGame;

			IntroductionMenu.Instance.ShowCurrentGame();

			UpdateGUI();

			exitBtnLabel.text = "Exit\nGame";
		}
	}
	
	/// <summary>
	/// Setting menuStatus to SelectingGame makes PressStartPauseGame take its start branch,
	/// launching whatever game selectGameStatus names at that moment.
	/// </summary>
	public void RePlay() {
		finishMenu.SetActive(false);
		blankBtn.SetActive(false);
		menuStatus = MenuStatus.SelectingGame;

		IntroductionMenu.Instance.ShowCurrentGame();

		UpdateGUI();
		PressStartPauseGame();
	}
	
	/// <summary>
	/// Posts every saved high score, one per game under its own leaderboard id, before opening the
	/// board.
	/// </summary>
	public void ShowLeaderBoard() {
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreTetris, "LEADERBOARD_ID_TETRIS");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreTank, "LEADERBOARD_ID_TANK");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreRacing, "LEADERBOARD_ID_RACING");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreSnake, "LEADERBOARD_ID_SNAKE");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreSupplementShooting, "LEADERBOARD_ID_SUPPLEMENT_SHOOTING");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreShootingPlayers, "LEADERBOARD_ID_SHOOTING_PLAYERS");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreBrickBreaker, "LEADERBOARD_ID_BRICK_BREAKER");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreFrog, "LEADERBOARD_ID_FROG");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreMatchThree, "LEADERBOARD_ID_MATCH_THREE");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreTetrisTwo, "LEADERBOARD_ID_TETRIS_TWO");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreTetrisThree, "LEADERBOARD_ID_TETRIS_THREE");
		ServicesManager.Instance.PostHighScoreToLeaderBoard (SaveManager.highScoreTetrisFour, "LEADERBOARD_ID_TETRIS_FOUR");
		ServicesManager.Instance.ShowLeaderBoard();
	}
	
	public void LeaveFeedBack() {
		BackSelectGameMenu();

		// 16 matches the cap at which Awake stops incrementing playCounts.
		SaveManager.playCounts = 16;
        SaveManager.SaveFile();

		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.retroconsole");
	}
	
	public void ShowGridWin() {
		// Each call spawns an independent instance at the origin, which is destroyed after
		// timeShowingGridWin seconds (3.5 by default).
		GameObject gridWin = Instantiate(gridWinPrefab, new Vector2(0, 0), Quaternion.identity);
		Destroy(gridWin, timeShowingGridWin);
	}

	public void UpdateStatusGame(string newStatusLabel, string newStatusValue){
		statusGameLabel.text = newStatusLabel;
		statusGameValue.text =  newStatusValue;
	}

	public void ChangeStatePlayerHealth(bool state){
		playerHealth.SetActive (state);
	}

	/// <summary>
	/// Hides all four icons, then shows the last newHealth of them: for example, newHealth 3 starts
	/// at child 1 and shows children 1, 2 and 3, while 0 or less leaves all hidden.
	/// </summary>
	public void UpdatePlayerHealth(int newHealth){
		for (int i = 0; i < 4; i++) {
			playerHealth.transform.GetChild (i).gameObject.SetActive (false);
		}
		if (newHealth >= 1) {
			for (int i = 4 - newHealth; i < 4; i++) {
				playerHealth.transform.GetChild (i).gameObject.SetActive (true);
			}
		}
		

	}

	public void UpgradeSpeedNotification(){
		StartCoroutine (UpgradeSpeedNotificationProcess ());
	}

	/// <summary>
	/// Toggles visibility every 0.1 s for 20 steps, about 2 s of scaled time. state starts false,
	/// so step 0 hides and step 19 shows, leaving both texts visible before the label returns to
	/// "Speed".
	/// </summary>
	IEnumerator UpgradeSpeedNotificationProcess(){
		bool state = false;
		speedLabel.text = "Speed up";
		for (int i = 0; i < 20; i++)
		{
			speedLabel.gameObject.SetActive(state);
			speed.gameObject.SetActive(state);
			yield return new WaitForSeconds(0.1f);
			state = !state;
		}
		speedLabel.text = "Speed";
	}

	public void UpgradeLevelNotification(){
		StartCoroutine (UpgradeLevelNotificationProcess ());
	}
	
	/// <summary>
	/// Uses the same blink as the speed notification, applied to the level label and value.
	/// </summary>
	IEnumerator UpgradeLevelNotificationProcess(){
		bool state = false;
		levelLabel.text = "Level up";
		for (int i = 0; i < 20; i++)
		{
			levelLabel.gameObject.SetActive(state);
			level.gameObject.SetActive(state);
			yield return new WaitForSeconds(0.1f);
			state = !state;
		}
		levelLabel.text = "Level";
	}

	public void MoreGames(){
		Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
	}
}
