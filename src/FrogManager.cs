using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the frog game on a 10x20 grid: rows of crocodiles move sideways and wrap, and the frog
/// steps from the bottom row to the top row between them.
/// </summary>
public class FrogManager : Singleton<FrogManager>
{
    protected FrogManager() { }

    private const int gridWidth = 10;
    private const int gridHeight = 20;
    private const int goal = 10;
    private const int scoreCrossing = 100;

    public GameObject frogPrefab;
    public GameObject crocodilePrefab;
    public GameObject destroyFrogEffectPrefab;

    /// <summary>
    /// Read by every Crocodile before each step; false stops the rows at their next pass.
    /// </summary>
    public bool moveCrocodile;

    /// <summary>
    /// Indexed [x, y]; holds only crocodile segments, the frog is kept apart in frog.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];

    private GameObject frog;
    private List<GameObject> listCrocodile = new List<GameObject>();
    private FrogMoveStatus frogMoveStatus;

    private int currentScore;
    private int crossings;
    private int frogHealth = 4;
    private bool isPlaying;

    public void StartGame()
    {
        Singleton<GUIManager>.Instance.BoyAction();
        Singleton<AudioManager>.Instance.GameStart();

        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", crossings + "/" + goal);
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(frogHealth);

        isPlaying = true;
        moveCrocodile = true;
        SpawnCrocodiles();
        SpawnFrog();
    }

    /// <summary>
    /// One row on every second line from y = 2, neighbouring rows in opposite directions; level 1
    /// has five rows and each level adds one, up to nine (y 2..18).
    /// </summary>
    private void SpawnCrocodiles()
    {
        int rows = SaveManager.level + 4;
        if (rows > 9)
        {
            rows = 9;
        }

        for (int i = 0; i < rows; i++)
        {
            // The row starts wholly inside the board, because Crocodile wraps only a segment that
            // steps to column 10 or -1.
            int x = Random.Range(0, gridWidth - crocodilePrefab.transform.childCount + 1);
            GameObject crocodile = Instantiate(crocodilePrefab, new Vector3(x, 2 + i * 2, 0), Quaternion.identity);
            listCrocodile.Add(crocodile);

            crocodile.GetComponent<Crocodile>().Move(new Vector3(i % 2 == 0 ? 1 : -1, 0, 0));
        }
    }

    private void SpawnFrog()
    {
        frogMoveStatus = FrogMoveStatus.Idle;
        frog = Instantiate(frogPrefab, new Vector3(gridWidth / 2 - 1, 0, 0), Quaternion.identity);
    }

    void Update()
    {
        // Each press sets one move, made once here and then cleared.
        if (frogMoveStatus != FrogMoveStatus.Idle)
        {
            MoveFrog(frogMoveStatus);
            frogMoveStatus = FrogMoveStatus.Idle;
        }
    }

    private void MoveFrog(FrogMoveStatus move)
    {
        if (!isPlaying || frog == null)
        {
            return;
        }

        Vector3 direction = new Vector3(0, 1, 0);
        if (move == FrogMoveStatus.MoveRight)
        {
            direction = new Vector3(1, 0, 0);
        }
        if (move == FrogMoveStatus.MoveLeft)
        {
            direction = new Vector3(-1, 0, 0);
        }
        if (move == FrogMoveStatus.MoveDown)
        {
            direction = new Vector3(0, -1, 0);
        }

        Vector2 pos = FunctionLibrary.Round(frog.transform.position + direction);
        // A step off the board is ignored.
        if (pos.x < 0 || pos.x >= gridWidth || pos.y < 0 || pos.y >= gridHeight)
        {
            return;
        }

        frog.transform.position = pos;
        Singleton<AudioManager>.Instance.PlayMove();

        if (CheckFrogCollisionVsCrocodile())
        {
            FrogCollisionVsCrocodile();
        }
        else if (pos.y == gridHeight - 1)
        {
            FrogCrossed();
        }
    }

    /// <summary>
    /// A frog on the top row scores and a new one starts at the bottom, unless the goal is reached,
    /// which rebuilds the board through LevelSpeedUp.
    /// </summary>
    private void FrogCrossed()
    {
        Destroy(frog);
        UpdateScore();

        crossings++;
        if (crossings == goal)
        {
            crossings = 0;
            LevelSpeedUp();
        }
        else
        {
            SpawnFrog();
        }

        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", crossings + "/" + goal);
    }

    private void UpdateScore()
    {
        Singleton<AudioManager>.Instance.PlayLineClear();

        // 100 per crossing plus 10 for each speed and level above 1.
        currentScore += scoreCrossing + (SaveManager.speed - 1) * 10 + (SaveManager.level - 1) * 10;
        Singleton<GUIManager>.Instance.UpdateScore(currentScore);

        if (currentScore > SaveManager.highScoreFrog)
        {
            SaveManager.highScoreFrog = currentScore;
            SaveManager.SaveFile();
            Singleton<GUIManager>.Instance.UpdateGUI();

            Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_FROG");
        }
    }

    private void LevelSpeedUp()
    {
        isPlaying = false;
        moveCrocodile = false;
        ResetAllObj();
        Singleton<GUIManager>.Instance.ShowGridWin();

        Singleton<GUIManager>.Instance.BoyAction();

        // After level 10 the level wraps to 1 and speed rises by one, up to 10.
        if (SaveManager.level == 10)
        {
            SaveManager.level = 1;

            if (SaveManager.speed < 10)
            {
                SaveManager.speed++;
                Singleton<GUIManager>.Instance.UpgradeSpeedNotification();
                Singleton<AudioManager>.Instance.GameWin();
            }
        }
        else
        {
            SaveManager.level++;
            Singleton<GUIManager>.Instance.UpgradeLevelNotification();
            Singleton<AudioManager>.Instance.GameWin();
        }
        SaveManager.ChangeGamesSetting();

        Singleton<GUIManager>.Instance.UpdateGUI();

        StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridWin));
    }

    /// <summary>
    /// True when a crocodile segment is in the frog's cell; false while no frog is in play.
    /// </summary>
    public bool CheckFrogCollisionVsCrocodile()
    {
        if (!isPlaying || frog == null)
        {
            return false;
        }

        return GetTransformAtGridPosition(frog.transform.position) != null;
    }

    public void FrogCollisionVsCrocodile()
    {
        // A crocodile pass can report the same hit more than once; only the first counts.
        if (!isPlaying)
        {
            return;
        }

        isPlaying = false;
        moveCrocodile = false;
        StartCoroutine(FrogIsDestroyProcess());
    }

    IEnumerator FrogIsDestroyProcess()
    {
        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();
        ShowDestroyFrogEffect(frog.transform.position);
        Destroy(frog);

        // Waits as long as the explosion effect lives before taking the life.
        yield return new WaitForSeconds(1.2f);

        frogHealth--;
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(frogHealth);

        if (frogHealth == 0)
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            Singleton<GUIManager>.Instance.ShowFinishMenu();

            FinishGame();
        }
        else
        {
            // Score and crossings carry over; the rows are built again for the new round.
            Singleton<GUIManager>.Instance.ShowGridEnd();
            ResetAllObj();

            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));
        }
    }

    /// <summary>
    /// The effect spans one cell around its centre, so the centre is kept one cell off every edge.
    /// </summary>
    private void ShowDestroyFrogEffect(Vector2 pos)
    {
        pos = FunctionLibrary.Round(pos);
        if (pos.x < 1)
        {
            pos.x = 1;
        }
        if (pos.x > gridWidth - 2)
        {
            pos.x = gridWidth - 2;
        }
        if (pos.y < 1)
        {
            pos.y = 1;
        }
        if (pos.y > gridHeight - 2)
        {
            pos.y = gridHeight - 2;
        }

        GameObject effect = Instantiate(destroyFrogEffectPrefab, pos, Quaternion.identity);
        Destroy(effect, 1.2f);
    }

    private void ResetAllObj()
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                grid[x, y] = null;
            }
        }

        if (frog != null)
            Destroy(frog);

        // Destroying a row also ends its move coroutine.
        for (int i = 0; i < listCrocodile.Count; i++)
        {
            if (listCrocodile[i] != null)
                Destroy(listCrocodile[i]);
        }
        listCrocodile.Clear();
    }

    private Transform GetTransformAtGridPosition(Vector2 _pos)
    {
        Vector2 pos = FunctionLibrary.Round(_pos);
        if (pos.y >= gridHeight || pos.y < 0 || pos.x >= gridWidth || pos.x < 0)
        {
            return null;
        }

        return grid[(int)pos.x, (int)pos.y];
    }

    /// <summary>
    /// Records one crocodile segment: its old cell is cleared first, then its rounded position is
    /// written if it lies on the board.
    /// </summary>
    public void UpdateGrid(Transform segment)
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] == segment)
                {
                    grid[x, y] = null;
                }
            }
        }

        Vector2 roundedPos = FunctionLibrary.Round(segment.position);
        if (roundedPos.y >= 0 && roundedPos.y < gridHeight && roundedPos.x >= 0 && roundedPos.x < gridWidth)
        {
            grid[(int)roundedPos.x, (int)roundedPos.y] = segment;
        }
    }

    public void FinishGame()
    {
        moveCrocodile = false;
        isPlaying = false;
        // Stops a pending restart so a delayed StartGame cannot fire after the game is over.
        StopAllCoroutines();

        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);
        crossings = 0;
        Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);

        frogHealth = 4;
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);

        ResetAllObj();

        Singleton<GameManager>.Instance.FinishGame();
    }

    public void StartMoveRight()
    {
        frogMoveStatus = FrogMoveStatus.MoveRight;
    }

    public void StartMoveLeft()
    {
        frogMoveStatus = FrogMoveStatus.MoveLeft;
    }

    public void StartMoveUp()
    {
        frogMoveStatus = FrogMoveStatus.MoveUp;
    }

    public void StartMoveDown()
    {
        frogMoveStatus = FrogMoveStatus.MoveDown;
    }
}
