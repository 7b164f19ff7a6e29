/*
 * Runs a two-lane racing mode on an eight-by-four grid. StartGame spawns the player car, five
 * enemy cars and two columns of separators, then two coroutines step the separators and the
 * enemies down one unit per tick. Car cells in rows 0 to 3 are recorded in the grid, and an enemy
 * that finds an occupied cell two rows below itself costs a life. Each enemy that leaves the
 * bottom is re-placed above the one before it and scores, and every 50 such passes raise the speed
 * or the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RacingManager : Singleton<RacingManager>
{
	private const int gridWidth = 8;

	private const int gridHeight = 4;

	private const int SeperatorsMaxCount = 12;

	private const int RacerEnemiesMaxCount = 5;

	private const int goal = 50;

	/// <summary>
	/// Indexed [x, y], it holds the child cell transforms of the player and of any enemy inside
	/// rows 0 to 3, and the collision lookup reads it.
	/// </summary>
	private Transform[,] grid = new Transform[gridWidth, gridHeight];

	private List<GameObject> listSparatorsLeft = new List<GameObject>();

	private List<GameObject> listSparatorsRight = new List<GameObject>();

	private GameObject racerPlayer;

	private List<GameObject> racerEnemies = new List<GameObject>();

	public GameObject racerPlayerPrefab;

	public GameObject racerEnemyPrefab;

	public GameObject separatorPrefab;

	private float seperatorsMoveTimer;

	private float racerEnemyMoveTimer;

	public int leftPosRacer = 3;

	public int rightPosRacer = 6;

	private int scoreCrossing1Enemy = 100;

	private int currentScore;

	private int crossedEnemies;

	public bool isPlaying;

	private int racerPlayerHealth = 4;

	/// <summary>
	/// Chooses which setting LevelUpSpeedUp raises next; because it starts true, the first goal
	/// reached raises speed.
	/// </summary>
	private bool levelIsUp = true;

	public GameObject destroyRacerEffectPrefab;

	protected RacingManager()
	{
	}

	public void StartGame()
	{
		Singleton<GUIManager>.Instance.BoyAction();
		Singleton<AudioManager>.Instance.GameStart();
		isPlaying = true;
		// Speed and level both at 10 mean endless play, where no goal counter is shown.
		if (SaveManager.speed == 10 && SaveManager.level == 10)
		{
			Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", string.Empty);
		}
		else
		{
			Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", crossedEnemies + "/" + goal);
		}
		Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
		Singleton<GUIManager>.Instance.UpdatePlayerHealth(racerPlayerHealth);
		seperatorsMoveTimer = SaveManager.seperatorsMoveTimer;
		racerEnemyMoveTimer = SaveManager.racerEnemyMoveTimer;
		SpawnRacerPlayer();
		UpdateGrid(racerPlayer.transform);
		SpawnSeparators();
		SpawnRacerEnemies();
	}

	private void SpawnRacerPlayer()
	{
		racerPlayer = Instantiate(racerPlayerPrefab, new Vector3(3f, 2f, 0f), Quaternion.identity);
	}

	private void SpawnSeparators()
	{
		int posY = 0;
		// Six pieces per side, spaced 4 apart, cover y 0 to 20, and both lists are filled in the
		// same order so that index i pairs a left piece with a right one.
		for (int i = 0; i < 6; i++)
		{
			listSparatorsLeft.Add(Instantiate(separatorPrefab, new Vector3(0f, posY), Quaternion.identity));
			posY += 4;
		}
		posY = 0;
		for (int j = 0; j < 6; j++)
		{
			listSparatorsRight.Add(Instantiate(separatorPrefab, new Vector3(9f, posY), Quaternion.identity));
			posY += 4;
		}
		StartCoroutine(MoveSeperators());
	}

	private IEnumerator MoveSeperators()
	{
		while (true)
		{
			if (!isPlaying)
			{
				break;
			}
			// The timer field is read again for every wait, so level-ups and fast mode take effect
			// from the next tick.
			yield return new WaitForSeconds(seperatorsMoveTimer);
			int index = 0;
			while (index < listSparatorsLeft.Count)
			{
				listSparatorsLeft[index].transform.position += new Vector3(0f, -1f);
				listSparatorsRight[index].transform.position += new Vector3(0f, -1f);
				// Only the left piece is tested, because its right partner moved in step with it.
				// A piece that reaches -4 jumps up 24 (six pieces times a spacing of 4) and lands
				// back at 20, above the rest.
				if ((int)listSparatorsLeft[index].transform.position.y == -4)
				{
					listSparatorsLeft[index].transform.position += new Vector3(0f, 24f);
					listSparatorsRight[index].transform.position += new Vector3(0f, 24f);
				}
				index++;
			}
		}
	}

	private void SpawnRacerEnemies()
	{
		for (int i = 0; i < RacerEnemiesMaxCount; i++)
		{
			// All five enemies start at (3, 22); index 0 keeps that place, and indices 1 to 4 are
			// each placed after the enemy before them.
			racerEnemies.Add(Instantiate(racerEnemyPrefab, new Vector3(3f, 22f), Quaternion.identity));
		}
		for (int j = 1; j < racerEnemies.Count; j++)
		{
			RePositionRacerEnemy(j);
		}
		StartCoroutine(MoveRacerEnemies());
	}

	private IEnumerator MoveRacerEnemies()
	{
		int recycled = -1;
		while (true)
		{
			if (!isPlaying)
			{
				break;
			}
			yield return new WaitForSeconds(racerEnemyMoveTimer);
			// A lane change may have crashed the car during the wait; its cells are still in the grid.
			if (!isPlaying)
			{
				break;
			}
			int i = 0;
			while (i < racerEnemies.Count)
			{
				racerEnemies[i].transform.position += new Vector3(0f, -1f);
				// Enemies are probed only below y 6, and the probe at y minus 2 can find a cell
				// only while y is between 2 and 5, since the lookup returns null outside rows 0 to
				// 3.
				if ((int)racerEnemies[i].transform.position.y < 6)
				{
					if (GetTransformAtGridPosition(new Vector2(racerEnemies[i].transform.position.x, racerEnemies[i].transform.position.y - 2f)) != null)
					{
						isPlaying = false;
						RacerPlayerIsDestroy();
					}
					else
					{
						UpdateGrid(racerEnemies[i].transform);
					}
				}
				// If two enemies reached -2 in the same tick, only the last index found is
				// recycled.
				if ((int)racerEnemies[i].transform.position.y == -2)
				{
					recycled = i;
				}
				i++;
			}
			if (recycled != -1)
			{
				RePositionRacerEnemy(recycled);
				recycled = -1;
				UpdateScore();
				crossedEnemies++;
				// The goal counter is not reset by StartGame, so progress toward 50 carries over
				// lost lives.
				if (crossedEnemies >= goal)
				{
					crossedEnemies = 0;
					LevelUpSpeedUp();
				}
				if (SaveManager.speed == 10 && SaveManager.level == 10)
				{
					Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", string.Empty);
				}
				else
				{
					Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", crossedEnemies + "/" + goal);
				}
			}
		}
	}

	/// <summary>
	/// Index 0 follows index 4, the last of the five enemies. At level L from 2 to 10, the chance
	/// of being forced into the other lane is 45 + 5L percent (55 at level 2, 95 at level 10); at
	/// any other level the lane is a coin flip.
	/// </summary>
	private void RePositionRacerEnemy(int indexRacerEnemy)
	{
		int previousIndex;
		if (indexRacerEnemy == 0)
		{
			previousIndex = 4;
		}
		else
		{
			previousIndex = indexRacerEnemy - 1;
		}
		int posX = 0;
		int chance = Random.Range(0, 100);
		if ((SaveManager.level == 2 && chance < 55) || (SaveManager.level == 3 && chance < 60) || (SaveManager.level == 4 && chance < 65) || (SaveManager.level == 5 && chance < 70) || (SaveManager.level == 6 && chance < 75) || (SaveManager.level == 7 && chance < 80) || (SaveManager.level == 8 && chance < 85) || (SaveManager.level == 9 && chance < 90) || (SaveManager.level == 10 && chance < 95))
		{
			if ((int)racerEnemies[previousIndex].transform.position.x == leftPosRacer)
			{
				posX = rightPosRacer;
			}
			else
			{
				posX = leftPosRacer;
			}
		}
		else
		{
			int side = Random.Range(0, 2);
			if (side == 0)
			{
				posX = leftPosRacer;
			}
			else
			{
				posX = rightPosRacer;
			}
		}
		// Integer Random.Range excludes its top value, so a car in the same lane lands 5 to 10
		// rows up and a car in the other lane lands 9 or 10 rows up. For example, a previous car
		// at (3, 12) with a forced lane and a distance of 9 gives (6, 21).
		int distance;
		if (posX == (int)racerEnemies[previousIndex].transform.position.x)
		{
			distance = Random.Range(5, 11);
		}
		else
		{
			distance = Random.Range(9, 11);
		}
		racerEnemies[indexRacerEnemy].transform.position = new Vector3(posX, racerEnemies[previousIndex].transform.position.y + distance, 0f);
	}

	/// <summary>
	/// First clears every cell owned by this racer's children, then writes each child at its
	/// rounded position. Children outside rows 0 to 3 are skipped, and the rounded x must lie
	/// between 0 and 7.
	/// </summary>
	public void UpdateGrid(Transform racer)
	{
		for (int i = 0; i < gridHeight; i++)
		{
			for (int j = 0; j < gridWidth; j++)
			{
				if (grid[j, i] != null && grid[j, i].parent == racer)
				{
					grid[j, i] = null;
				}
			}
		}
		foreach (Transform item in racer)
		{
			Vector2 roundedPos = FunctionLibrary.Round(item.position);
			if (!(roundedPos.y < 0f) && !(roundedPos.y >= gridHeight))
			{
				grid[(int)roundedPos.x, (int)roundedPos.y] = item;
			}
		}
	}

	public Transform GetTransformAtGridPosition(Vector2 pos)
	{
		// Rows outside 0 to 3 read as empty, while x is not range checked. Because of truncation,
		// a y of 2.7 reads row 2.
		if (pos.y > 3f || pos.y < 0f)
		{
			return null;
		}
		return grid[(int)pos.x, (int)pos.y];
	}

	private void UpdateScore()
	{
		// The score for a pass is 100 + (speed - 1) * 50 + (level - 1) * 10, so speed 3 at level 2
		// gives 100 + 100 + 10 = 210.
		currentScore += scoreCrossing1Enemy + (SaveManager.speed - 1) * 50 + (SaveManager.level - 1) * 10;
		Singleton<GUIManager>.Instance.UpdateScore(currentScore);
		if (currentScore > SaveManager.highScoreRacing)
		{
			SaveManager.highScoreRacing = currentScore;
			SaveManager.SaveFile();
			Singleton<GUIManager>.Instance.UpdateGUI();
			Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "YOUR_RACING_LEADERBOARD_ID");
		}
	}

	public void RacerPlayerIsDestroy()
	{
		StartCoroutine(RacerPlayerIsDestroyProcess());
	}

	private IEnumerator RacerPlayerIsDestroyProcess()
	{
		Singleton<AudioManager>.Instance.PlayExpolosionPLayer();
		ShowDestroyRacerEffect(racerPlayer.transform.position);
		Destroy(racerPlayer);
		// The wait matches the 1.2-second lifetime of the explosion effect before a life is taken.
		yield return new WaitForSeconds(1.2f);
		racerPlayerHealth--;
		Singleton<GUIManager>.Instance.UpdatePlayerHealth(racerPlayerHealth);
		if (racerPlayerHealth == 0)
		{
			Singleton<GUIManager>.Instance.ShowGridEnd();
			Singleton<GUIManager>.Instance.ShowFinishMenu();
			FinishGame();
		}
		else
		{
			Singleton<GUIManager>.Instance.ShowGridEnd();
			ResetAllObj();
			// Restarting re-spawns everything that ResetAllObj removed, while the score and goal
			// progress are kept.
			StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));
		}
	}

	private void ShowDestroyRacerEffect(Vector2 pos)
	{
		GameObject effect = Instantiate(destroyRacerEffectPrefab, pos, Quaternion.identity);
		Destroy(effect, 1.2f);
	}

	public void FinishGame()
	{
		// This also cancels any delayed StartGame that is still pending, before the state is
		// reset.
		StopAllCoroutines();
		currentScore = 0;
		Singleton<GUIManager>.Instance.UpdateScore(0);
		crossedEnemies = 0;
		Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);
		racerPlayerHealth = 4;
		Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);
		isPlaying = false;
		ResetAllObj();
		Singleton<GameManager>.Instance.FinishGame();
	}

	private void ResetAllObj()
	{
		for (int i = 0; i < gridHeight; i++)
		{
			for (int j = 0; j < gridWidth; j++)
			{
				grid[j, i] = null;
			}
		}
		if (racerPlayer != null)
		{
			Destroy(racerPlayer);
		}
		for (int k = 0; k < racerEnemies.Count; k++)
		{
			if (racerEnemies[k] != null)
			{
				Destroy(racerEnemies[k]);
			}
		}
		// The spawn methods append to these lists, so destroyed entries would otherwise stay in
		// the lists that the movement loops walk.
		racerEnemies.Clear();
		foreach (GameObject separatorLeft in listSparatorsLeft)
		{
			if (separatorLeft != null)
			{
				Destroy(separatorLeft);
			}
		}
		listSparatorsLeft.Clear();
		foreach (GameObject separatorRight in listSparatorsRight)
		{
			if (separatorRight != null)
			{
				Destroy(separatorRight);
			}
		}
		listSparatorsRight.Clear();
	}

	private void LevelUpSpeedUp()
	{
		// With the flag false, the level is raised and the flag set true; the other branch raises
		// speed and sets it false. At level 10 only speed rises, at speed 10 only level rises, and
		// with both at 10 nothing changes.
		if (!levelIsUp)
		{
			if (SaveManager.level == 10)
			{
				if (SaveManager.speed != 10)
				{
					Singleton<GUIManager>.Instance.BoyAction();
					SaveManager.speed++;
					Singleton<GUIManager>.Instance.UpgradeSpeedNotification();
					Singleton<AudioManager>.Instance.GameWin();
					levelIsUp = false;
				}
			}
			else
			{
				Singleton<GUIManager>.Instance.BoyAction();
				SaveManager.level++;
				Singleton<GUIManager>.Instance.UpgradeLevelNotification();
				Singleton<AudioManager>.Instance.GameWin();
				levelIsUp = true;
			}
		}
		else if (SaveManager.speed == 10)
		{
			if (SaveManager.level != 10)
			{
				Singleton<GUIManager>.Instance.BoyAction();
				SaveManager.level++;
				Singleton<GUIManager>.Instance.UpgradeLevelNotification();
				Singleton<AudioManager>.Instance.GameWin();
			}
			levelIsUp = false;
		}
		else
		{
			Singleton<GUIManager>.Instance.BoyAction();
			SaveManager.speed++;
			Singleton<GUIManager>.Instance.UpgradeSpeedNotification();
			Singleton<AudioManager>.Instance.GameWin();
			levelIsUp = false;
		}
		SaveManager.ChangeGamesSetting();
		Singleton<GUIManager>.Instance.UpdateGUI();
		seperatorsMoveTimer = SaveManager.seperatorsMoveTimer;
		racerEnemyMoveTimer = SaveManager.racerEnemyMoveTimer;
	}

	public void StartMoveRight()
	{
		// A destroyed player compares as false, so input between a crash and the respawn is
		// ignored.
		if (racerPlayer)
		{
			racerPlayer.GetComponent<RacerController>().racerStatus = RacerStatus.MoveRight;
		}
	}

	public void StartMoveLeft()
	{
		if (racerPlayer)
		{
			racerPlayer.GetComponent<RacerController>().racerStatus = RacerStatus.MoveLeft;
		}
	}

	public void EndMove()
	{
		if (racerPlayer)
		{
			racerPlayer.GetComponent<RacerController>().racerStatus = RacerStatus.Idle;
		}
	}

	public void StartMoveEnemiesFast()
	{
		seperatorsMoveTimer = SaveManager.seperatorsMoveFastTimer;
		racerEnemyMoveTimer = SaveManager.racerEnemyMoveFastTimer;
		Singleton<AudioManager>.Instance.PlayHighSpeed();
	}

	public void EndMoveEnemiesFast()
	{
		seperatorsMoveTimer = SaveManager.seperatorsMoveTimer;
		racerEnemyMoveTimer = SaveManager.racerEnemyMoveTimer;
		Singleton<AudioManager>.Instance.StopHighSpeed();
	}
}
