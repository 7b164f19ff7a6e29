/*
 * Routes the player's button presses and releases to whichever mini-game is running. A Play method
 * records the chosen game in playGameStatus, instantiates that game's manager prefab at the origin
 * and calls StartGame on the matching singleton. FinishGame clears the status, destroys the
 * instantiated object and frees memory once the frame ends. Every input method first drops the
 * event when Time.timeScale is 0. It then compares playGameStatus against each game and forwards
 * the event to that game's manager, using the call that game understands, so one button can move,
 * rotate, fire or speed up depending on the game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// The protected constructor stops other classes from calling new on it, so the shared instance
/// comes through Singleton&lt;GameManager&gt;.Instance.
/// </summary>
public class GameManager : Singleton<GameManager> {
	/// <summary>
	/// One manager prefab per game; tetrisManagerPrefab is reused by all four Tetris modes, so
	/// there is no separate prefab for them.
	/// </summary>
	public GameObject tetrisManagerPrefab;
	public GameObject tankManagerPrefab;
	public GameObject racingManagerPrefab;
	public GameObject snakeManagerPrefab;
	public GameObject supplementManagerPrefab;
	public GameObject shootingPlayerManagerPrefab;
	public GameObject brickBreakerManagerPrefab;
	public GameObject frogManagerPrefab;
	public GameObject matchThreeManagerPrefab;
	/// <summary>
	/// Holds only the object from the latest Play call, and FinishGame destroys just this one, so
	/// each Play call is meant to be followed by FinishGame before another game starts.
	/// </summary>
	GameObject currentGameManagerObj;

	/// <summary>
	/// Drives all input routing: only the manager whose status matches receives events, and None,
	/// set in Start and by FinishGame, turns every input method into a no-op.
	/// </summary>
	public PlayGameStatus playGameStatus;

	protected GameManager () {		
	}

	void Start () {		
		playGameStatus = PlayGameStatus.None;
	}

	/// <summary>
	/// Every Play method follows the same order: store the status, instantiate the prefab, then
	/// call StartGame on that game's singleton.
	/// </summary>
	public void PlayTetris () {
		playGameStatus = PlayGameStatus.PlayTetris;
		currentGameManagerObj = Instantiate (tetrisManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<TetrisManager>.Instance.StartGame ();
	}

	public void PlayTank () {		
		playGameStatus = PlayGameStatus.PlayTank;
		currentGameManagerObj = Instantiate (tankManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<TankManager>.Instance.StartGame ();
	}

	public void PlayRacing () {		
		playGameStatus = PlayGameStatus.PlayRacing;
		currentGameManagerObj = Instantiate (racingManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<RacingManager>.Instance.StartGame ();
	}

	public void PlaySnake () {		
		playGameStatus = PlayGameStatus.PlaySnake;
		currentGameManagerObj = Instantiate (snakeManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<SnakeManager>.Instance.StartGame ();
	}

	public void PlaySupplementShooting () {		
		playGameStatus = PlayGameStatus.PlaySupplementShooting;
		currentGameManagerObj = Instantiate (supplementManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<SupplementShootingManager>.Instance.StartGame ();
	}

	public void PlayShootingPlayers () {		
		playGameStatus = PlayGameStatus.PlayShootingPlayers;
		currentGameManagerObj = Instantiate (shootingPlayerManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<ShootingPlayersManager>.Instance.StartGame ();
	}

	public void PlayBrickBreaker () {		
		playGameStatus = PlayGameStatus.PlayBrickBreaker;
		currentGameManagerObj = Instantiate (brickBreakerManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<BrickBreakerManager>.Instance.StartGame ();
	}

	public void PlayFrog () {		
		playGameStatus = PlayGameStatus.PlayFrog;
		currentGameManagerObj = Instantiate (frogManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<FrogManager>.Instance.StartGame ();
	}

	public void PlayMatchThree () {		
		playGameStatus = PlayGameStatus.PlayMatchThree;
		currentGameManagerObj = Instantiate (matchThreeManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<MatchThreeManager>.Instance.StartGame ();
	}
		
	/// <summary>
	/// The Two, Three and Four variants instantiate the same prefab and call the same StartGame as
	/// PlayTetris. Here they differ only in the playGameStatus value they store, and every input
	/// method treats all four values alike.
	/// </summary>
	public void PlayTetrisTwo () {
		playGameStatus = PlayGameStatus.PlayTetrisTwo;
		currentGameManagerObj = Instantiate (tetrisManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<TetrisManager>.Instance.StartGame ();
	}

	public void PlayTetrisThree () {
		playGameStatus = PlayGameStatus.PlayTetrisThree;
		currentGameManagerObj = Instantiate (tetrisManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<TetrisManager>.Instance.StartGame ();
	}

	public void PlayTetrisFour () {
		playGameStatus = PlayGameStatus.PlayTetrisFour;
		currentGameManagerObj = Instantiate (tetrisManagerPrefab, Vector3.zero, Quaternion.identity);
		Singleton<TetrisManager>.Instance.StartGame ();
	}

	/// <summary>
	/// The status is reset before anything is destroyed, so input arriving after this call reaches
	/// no game.
	/// </summary>
	public void FinishGame () {		
		playGameStatus = PlayGameStatus.None;
		// Unity carries out Destroy after the current frame's update rather than immediately.
		Destroy (currentGameManagerObj);
		StartCoroutine (OptimizeMemory ());
	}

	/// <summary>
	/// Waiting for the end of the frame lets the destroyed manager be gone first, so GC.Collect and
	/// UnloadUnusedAssets can reclaim what it referenced.
	/// </summary>
	IEnumerator OptimizeMemory () {
		yield return new WaitForEndOfFrame();
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	public void StartMoveRight () {
		// The same check guards presses and releases alike. A release that arrives while timeScale
		// is 0 is also dropped, so the game gets no matching End call for a button pressed before
		// time was frozen.
		if (Time.timeScale == 0)
			return;
		// The checks are separate ifs, but playGameStatus holds a single value, so at most one
		// manager receives each event.
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.StartMoveRight ();

		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.StartMoveRight ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.StartMoveRight ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.StartMoveRight ();
		if (playGameStatus == PlayGameStatus.PlaySupplementShooting)
			Singleton<SupplementShootingManager>.Instance.StartMoveRight ();
		if (playGameStatus == PlayGameStatus.PlayShootingPlayers)
			Singleton<ShootingPlayersManager>.Instance.StartMoveRight ();
		if (playGameStatus == PlayGameStatus.PlayBrickBreaker)
			Singleton<BrickBreakerManager>.Instance.StartMoveRight ();
		if (playGameStatus == PlayGameStatus.PlayFrog)
			Singleton<FrogManager>.Instance.StartMoveRight ();
		// Match-three uses right to change a player piece rather than to move, and EndMoveRight
		// sends it nothing.
		if (playGameStatus == PlayGameStatus.PlayMatchThree)
			Singleton<MatchThreeManager>.Instance.ChangeRightMinoPlayer ();
	}

	public void EndMoveRight () {
		if (Time.timeScale == 0)
			return;
		// Tetris uses one EndMoveHorizontal for both directions, while Snake gets a separate end
		// call per direction. Frog and match-three receive no release event here.
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.EndMoveHorizontal ();

		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.EndMoveRight ();
		if (playGameStatus == PlayGameStatus.PlaySupplementShooting)
			Singleton<SupplementShootingManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayShootingPlayers)
			Singleton<ShootingPlayersManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayBrickBreaker)
			Singleton<BrickBreakerManager>.Instance.EndMove ();
	}

	public void StartMoveLeft () {
		if (Time.timeScale == 0)
			return;
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.StartMoveLeft ();
		
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlaySupplementShooting)
			Singleton<SupplementShootingManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlayShootingPlayers)
			Singleton<ShootingPlayersManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlayBrickBreaker)
			Singleton<BrickBreakerManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlayFrog)
			Singleton<FrogManager>.Instance.StartMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlayMatchThree)
			Singleton<MatchThreeManager>.Instance.ChangeLeftMinoPlayer ();
	}

	public void EndMoveLeft () {
		if (Time.timeScale == 0)
			return;
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.EndMoveHorizontal ();
		
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.EndMoveLeft ();
		if (playGameStatus == PlayGameStatus.PlaySupplementShooting)
			Singleton<SupplementShootingManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayShootingPlayers)
			Singleton<ShootingPlayersManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayBrickBreaker)
			Singleton<BrickBreakerManager>.Instance.EndMove ();
	}

	/// <summary>
	/// Tetris, supplement shooting, shooting players and brick breaker ignore up.
	/// </summary>
	public void StartMoveUp () {
		if (Time.timeScale == 0)
			return;
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.StartMoveUp ();
		// Racing maps up to the same fast-enemy mode as StartEnter. Releasing either button calls
		// EndMoveEnemiesFast, so letting go of one ends the mode even while the other is still
		// held.
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.StartMoveEnemiesFast ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.StartMoveUp ();
		if (playGameStatus == PlayGameStatus.PlayFrog)
			Singleton<FrogManager>.Instance.StartMoveUp ();
		// Up and down both call ChangeCenterMinoPlayer for match-three.
		if (playGameStatus == PlayGameStatus.PlayMatchThree)
			Singleton<MatchThreeManager>.Instance.ChangeCenterMinoPlayer ();
	}

	/// <summary>
	/// Only tank, racing and snake react to releasing up.
	/// </summary>
	public void EndMoveUp () {
		if (Time.timeScale == 0)
			return;
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.EndMoveEnemiesFast ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.EndMoveUp ();
	}

	/// <summary>
	/// Racing, the shooting games and brick breaker get nothing on down.
	/// </summary>
	public void StartMoveDown () {
		if (Time.timeScale == 0)
			return;
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.StartMoveDown ();
		
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.StartMoveDown ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.StartMoveDown ();
		if (playGameStatus == PlayGameStatus.PlayFrog)
			Singleton<FrogManager>.Instance.StartMoveDown ();
		if (playGameStatus == PlayGameStatus.PlayMatchThree)
			Singleton<MatchThreeManager>.Instance.ChangeCenterMinoPlayer ();
	}

	public void EndMoveDown () {
		if (Time.timeScale == 0)
			return;
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.EndMoveDown ();
		
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.EndMove ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.EndMoveDown ();
	}

	/// <summary>
	/// For Tetris (one rotation per press), Frog (StartMoveUp, the same as up) and match-three,
	/// enter acts only on press, so EndEnter has no case for them.
	/// </summary>
	public void StartEnter () {
		if (Time.timeScale == 0)
			return;
		if (
			playGameStatus == PlayGameStatus.PlayTetris ||
			playGameStatus == PlayGameStatus.PlayTetrisTwo ||
			playGameStatus == PlayGameStatus.PlayTetrisThree ||
			playGameStatus == PlayGameStatus.PlayTetrisFour
		) Singleton<TetrisManager>.Instance.Rotate ();
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.StartFire ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.StartMoveEnemiesFast ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.StartMoveFast ();
		if (playGameStatus == PlayGameStatus.PlaySupplementShooting)
			Singleton<SupplementShootingManager>.Instance.StartFire ();
		if (playGameStatus == PlayGameStatus.PlayShootingPlayers)
			Singleton<ShootingPlayersManager>.Instance.StartFire ();
		// Brick breaker's ball stays fast from this press until EndEnter calls EndMoveBallFast.
		if (playGameStatus == PlayGameStatus.PlayBrickBreaker)
			Singleton<BrickBreakerManager>.Instance.StartMoveBallFast ();
		if (playGameStatus == PlayGameStatus.PlayFrog)
			Singleton<FrogManager>.Instance.StartMoveUp ();
		if (playGameStatus == PlayGameStatus.PlayMatchThree)
			Singleton<MatchThreeManager>.Instance.MoveMinosPlayerUp ();
	}

	public void EndEnter () {
		if (Time.timeScale == 0)
			return;
		if (playGameStatus == PlayGameStatus.PlayTank)
			Singleton<TankManager>.Instance.EndFire ();
		if (playGameStatus == PlayGameStatus.PlayRacing)
			Singleton<RacingManager>.Instance.EndMoveEnemiesFast ();
		if (playGameStatus == PlayGameStatus.PlaySnake)
			Singleton<SnakeManager>.Instance.EndMoveFast ();
		if (playGameStatus == PlayGameStatus.PlaySupplementShooting)
			Singleton<SupplementShootingManager>.Instance.EndFire ();
		if (playGameStatus == PlayGameStatus.PlayShootingPlayers)
			Singleton<ShootingPlayersManager>.Instance.EndFire ();
		if (playGameStatus == PlayGameStatus.PlayBrickBreaker)
			Singleton<BrickBreakerManager>.Instance.EndMoveBallFast ();
	}
}
