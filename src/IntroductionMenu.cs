/*
 * Plays the intro animation and lets the player page through the game menus. When
 * SaveManager.playCounts is 5 or 15, Start shows the feedback menu instead of the logo. Otherwise
 * the logo coroutine fills a 10-by-20 grid with minos in an inward spiral, removes them in the
 * same order and then blinks the number object. The Show methods keep one menu object from
 * listGame alive at a time, with indexGame wrapping at both ends. Each reports the selected game
 * to GUIManager through SwitchSelectGameStatus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroductionMenu : Singleton<IntroductionMenu> {
	public List<GameObject> listGame;
	public GameObject logoGame;
	public GameObject number;
	public Transform gridMino;
	public GameObject minoPrefab;
	GameObject currentMenu;
	/// <summary>
	/// Position in listGame of the menu being shown. It starts at 0 and survives HideCurrentGame,
	/// so ShowCurrentGame can restore the same entry.
	/// </summary>
	int indexGame;

	public IntroductionMenu () {
	}

	void Start () {	
		// On these two counts the logo animation does not run at all.
		if (SaveManager.playCounts == 5 || SaveManager.playCounts == 15) {
			Singleton<GUIManager>.Instance.ShowFeedBackMenu ();
			return;
		}
		ShowLogo ();
	}

	public void ShowLogo () {
		StartCoroutine (ShowLogoProcess ());
	}

	IEnumerator ShowLogoProcess () {
		Singleton<GUIManager>.Instance.BoyAction ();
		// This coroutine never changes menuStatus again after setting it here.
		Singleton<GUIManager>.Instance.menuStatus = MenuStatus.ShowingLogo;
		int count = 0;
		int sizeGrid = 200;
		int top = 19;
		int down = 0;
		int left = 0;
		int right = 9;
		float offsetTimeDelay = 0.0001f;
		List<GameObject> listMino = new List<GameObject> ();
		// Each pass lays one ring clockwise from the bottom-left: up the left column, along the
		// top, down the right column, then back along the bottom. The bounds shrink after each
		// side so corners are not placed twice. The first pass places 20 + 9 + 19 + 8 = 56 cells.
		// The rings close in until exactly 200 cells, the full 10-by-20 grid, are placed; count is
		// checked only between passes.
		while (count < sizeGrid) {
			for (int i = down; i <= top; i++) {
				GameObject obj = Instantiate (minoPrefab, new Vector2 (left, i), Quaternion.identity);
				obj.transform.parent = gridMino;
				listMino.Add (obj);
				count++;
				// The 0.0001 s wait is shorter than a frame, so in practice one mino appears per
				// frame.
				yield return new WaitForSeconds (offsetTimeDelay);
			}
			left++;
			for (int i = left; i <= right; i++) {
				GameObject obj = Instantiate (minoPrefab, new Vector2 (i, top), Quaternion.identity);
				obj.transform.parent = gridMino;
				listMino.Add (obj);
				count++;
				yield return new WaitForSeconds (offsetTimeDelay);
			}
			top--;
			for (int i = top; i >= down; i--) {
				GameObject obj = Instantiate (minoPrefab, new Vector2 (right, i), Quaternion.identity);
				obj.transform.parent = gridMino;
				listMino.Add (obj);
				count++;
				yield return new WaitForSeconds (offsetTimeDelay);
			}
			right--;
			for (int i = right; i >= left; i--) {
				GameObject obj = Instantiate (minoPrefab, new Vector2 (i, down), Quaternion.identity);
				obj.transform.parent = gridMino;
				listMino.Add (obj);
				count++;
				yield return new WaitForSeconds (offsetTimeDelay);
			}
			down++;
		}
		// Removal follows creation order, so the spiral unwinds from the outer ring inward.
		for (int i = 0; i < listMino.Count; i++) {
			Destroy (listMino [i]);
			yield return new WaitForSeconds (offsetTimeDelay);
		}
		// Two off-and-on blinks of 0.3 s each, leaving number active.
		for (int i = 0; i < 2; i++) {
			number.SetActive (false);
			yield return new WaitForSeconds (0.3f);
			number.SetActive (true);
			yield return new WaitForSeconds (0.3f);
		}
	}

	public void ShowFirstGame () {
		// DestroyImmediate removes the old menu before the new one is instantiated, so only one
		// menu child exists at a time. listGame must not be empty for the Instantiate below.
		if (currentMenu)
			DestroyImmediate (currentMenu);
		logoGame.SetActive (false);
		indexGame = 0;

		currentMenu = Instantiate (listGame [indexGame], new Vector3 (0, 0, 0), Quaternion.identity);
		currentMenu.transform.parent = transform;
		SwitchSelectGameStatus ();
	}

	public void ShowNextGame () {
		if (currentMenu) {			
			DestroyImmediate (currentMenu);
		}
		
		// The index wraps: with 12 entries, index 11 goes to 0, and ShowPrevGame sends 0 to 11.
		// Neither method hides logoGame, unlike ShowFirstGame and ShowCurrentGame.
		if (indexGame == listGame.Count - 1) {
			indexGame = 0;
		} else
			indexGame++;

		currentMenu = Instantiate (listGame [indexGame], new Vector3 (0, 0, 0), Quaternion.identity);
		currentMenu.transform.parent = transform;
		SwitchSelectGameStatus ();
	}

	public void ShowPrevGame () {
		if (currentMenu) {			
			DestroyImmediate (currentMenu);
		}
		
		if (indexGame == 0) {
			indexGame = listGame.Count - 1;
		} else
			indexGame--;

		currentMenu = Instantiate (listGame [indexGame], new Vector3 (0, 0, 0), Quaternion.identity);
		currentMenu.transform.parent = transform;
		SwitchSelectGameStatus ();
	}

	public void ShowCurrentGame () {
		if (currentMenu)
			DestroyImmediate (currentMenu);
		logoGame.SetActive (false);

		currentMenu = Instantiate (listGame [indexGame], new Vector3 (0, 0, 0), Quaternion.identity);
		currentMenu.transform.parent = transform;
		SwitchSelectGameStatus ();
	}

	/// <summary>
	/// Indexes 0 to 11 map to fixed games, so the order of listGame must match this mapping. Any
	/// other index leaves selectGameStatus unchanged.
	/// </summary>
	void SwitchSelectGameStatus () {
		if (indexGame == 0)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectTetris;
		if (indexGame == 1)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectTank;
		if (indexGame == 2)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectRacing;
		if (indexGame == 3)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectSnake;
		if (indexGame == 4)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectSupplementShooting;
		if (indexGame == 5)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectShootingPlayers;
		if (indexGame == 6)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectBrickBreaker;
		if (indexGame == 7)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectFrog;
		if (indexGame == 8)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectMatchThree;
		if (indexGame == 9)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectTetrisTwo;
		if (indexGame == 10)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectTetrisThree;
		if (indexGame == 11)
			Singleton<GUIManager>.Instance.selectGameStatus = SelectGameStatus.SelectTetrisFour;
	}

	public void HideCurrentGame () {		
		if (currentMenu)
			DestroyImmediate (currentMenu);
	}
}
