/*
 * Runs a shooting game on a 10 by 20 grid of block Transforms. Rows of blocks sink toward the
 * player at row 0, and the player's bullets fill gaps so that complete rows can be cleared.
 * StartGame builds the starting rows for the saved level, starts the self-rescheduling sink loop
 * and spawns the player. Each tick shifts the rows down, adds a random row at the top and destroys
 * the player once a block reaches row 1. CheckFullRow animates a complete row away, shifts the
 * rows below it up and adds score, and isClearingRow pauses sinking and firing meanwhile. Each
 * lost life resets the grid and restarts StartGame, until health reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SupplementShootingManager : Singleton<SupplementShootingManager>
{
    const int gridWidth = 10;
    const int gridHeight = 20;

    public GameObject suppletShootingPlayerPrefab;
    public GameObject minoPrefab;
    public GameObject destroyPlayerEffectPrefab;

    public int scoreOneLine = 100;
    public int playerHealth = 4;

    private const int goal = 20;
    private GameObject player;
    /// <summary>
    /// grid[x, y] holds the block at that rounded world position, and null means the cell is empty.
    /// UpdateGrid, MoveRowDown and MoveRowUp keep it in step with the Transforms.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];
    /// <summary>
    /// While this is true, MoveGridDownProcess waits and SupplementShootingPlayer.Fire will not
    /// shoot.
    /// </summary>
    public bool isClearingRow = false;
    /// <summary>
    /// Filled by SupplementShootingPlayer.Fire. GridAvaibleToMoveDown checks the cell above each
    /// bullet, and ResetGameData destroys and empties the list.
    /// </summary>
    public List<GameObject> listBulletClone = new List<GameObject>();

    /// <summary>
    /// Lines cleared toward goal. UpdateScore wraps it to 0 when it reaches goal.
    /// </summary>
    int currentLines = 0;
    /// <summary>
    /// Works as a flag. CheckFullRowProcess sets it to 1 and UpdateScore sets it back to 0.
    /// </summary>
    int numberOfRowsIsCleard = 0;
    int currentScore = 0;
    bool isPLaying = false;
    int rowUpIndex = 0;
    /// <summary>
    /// Counts the clears that earned the level bonus. At level 3 the first two clears pay it,
    /// because 1 &lt; 3 and 2 &lt; 3 but then 3 &lt; 3 fails.
    /// </summary>
    int levelMultiScore = 1;

    List<GameObject> listMinoFullRow = new List<GameObject>();

    public void StartGame()
    {
        Singleton<GUIManager>.Instance.BoyAction();
        Singleton<AudioManager>.Instance.GameStart();
        isPLaying = true;
        // Speed 10 is the top speed and is shown as endless mode with no line goal.
        if (SaveManager.speed == 10)
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", string.Empty);
        }
        else
        {
            // Shows progress such as "7/20". PlayerIsDestroyProcess keeps currentLines across a
            // lost life, so the count carries over.
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", currentLines + "/" + goal);
        }
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(playerHealth);
        // Fills level - 1 rows from the top before the sink loop starts.
        GenerateMapLevel(SaveManager.level);
        MoveGridDown();
        SpawnPlayer();
    }

    void MoveGridDown()
    {
        StartCoroutine(MoveGridDownProcess());
    }
    /// <summary>
    /// One sink tick. It ends by calling MoveGridDown, which forms a loop that runs until the
    /// player is destroyed, isPLaying is false or StopAllCoroutines runs.
    /// </summary>
    IEnumerator MoveGridDownProcess()
    {
        yield return new WaitForSeconds(SaveManager.timeFallDownSupplementShooting);

        // Waiting here keeps the downward shift from running alongside MoveAllRowsUp during a
        // clear.
        while (isClearingRow)
        {
            yield return new WaitForSeconds(0.025f);
        }

        // Polls at a tenth of the player bullet step interval until no bullet has a block directly
        // above it.
        while (!GridAvaibleToMoveDown())
        {
            yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer / 10f);
        }
        bool playerIsDestroy = false;
        if (isPLaying)
        {
            // Rows are moved in ascending order, so each destination row has already been emptied.
            // Row 2 drops into row 1, and rows 0 and 1 are never moved down.
            for (int i = 2; i < gridHeight; i++)
            {
                MoveRowDown(i);
            }

            // Random.Range with int arguments excludes the maximum, so the new top row gets 3 to 6
            // blocks.
            GenerateRow(Random.Range(3, 7), gridHeight - 1);

            CheckWarningCollisionvsPlayer();

            // The player sits on row 0, so a block in row 1 ends this life and the loop is not
            // rescheduled.
            for (int i = 0; i < gridWidth; i++)
            {
                if (grid[i, 1] != null)
                {
                    PlayerIsDestroy();
                    playerIsDestroy = true;
                    break;
                }
            }

            if (!playerIsDestroy)
            {
                MoveGridDown();
            }
        }
    }

    void PlayerIsDestroy()
    {
        isPLaying = false;
        // Stops the sink loop and any running row clear before the death sequence starts.
        StopAllCoroutines();
        ShowDestroyEffect(player.transform);
        Destroy(player);
        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();
        StartCoroutine(PlayerIsDestroyProcess());
    }

    void ShowDestroyEffect(Transform player)
    {
        // The x value is moved off column 0 to 1 and down from 8 or more to 7, and y is fixed at
        // 2. For example, a player at x = 9 gives an effect at (7, 2).
        Vector2 effectPos = FunctionLibrary.Round(player.position);
        if (effectPos.x == 0)
        {
            effectPos.x = 1;
        }
        if (effectPos.x >= (gridWidth - 2))
        {
            effectPos.x = 7;
        }
        effectPos.y = 2;
        GameObject effect = Instantiate(destroyPlayerEffectPrefab, effectPos, Quaternion.identity);

        Destroy(effect, 1.2f);
    }

    IEnumerator PlayerIsDestroyProcess()
    {
        // Waits the same 1.2 seconds that the effect lives before changing health or the GUI.
        yield return new WaitForSeconds(1.2f);

        // ResetGameData zeroes currentLines, so the value is saved here and restored after the
        // reset. currentScore is not reset on this path.
        int _currentLines = currentLines;
        playerHealth--;
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(playerHealth);
        if (playerHealth == 0)
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            Singleton<GUIManager>.Instance.ShowFinishMenu();
            FinishGame();
        }
        else
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            ResetGameData();
            currentLines = _currentLines;
            // Starts a new life by calling StartGame again after the GUI's grid-end display time.
            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));
        }
    }

    void ResetGameData()
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    DestroyImmediate(grid[x, y].gameObject);
                }
            }
        }

        // Entries can already be null, because destroyed bullets are skipped.
        for (int i = 0; i < listBulletClone.Count; i++)
        {
            if (listBulletClone[i] != null)
            {
                DestroyImmediate(listBulletClone[i]);
            }
        }
        listBulletClone.Clear();

        if (player != null)
        {
            DestroyImmediate(player);
        }
        numberOfRowsIsCleard = 0;
        currentLines = 0;
        levelMultiScore = 1;
        isClearingRow = false;
    }

    bool GridAvaibleToMoveDown()
    {
        // If a block is one cell above a bullet, shifting the grid down would move that block onto
        // the bullet's cell.
        for (int i = 0; i < listBulletClone.Count; i++)
        {
            if (GetTransformAtGridPosition(listBulletClone[i].transform.position + new Vector3(0, 1, 0)) != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The grid entry and the Transform move together. Callers must pass y &gt;= 1, because the
    /// destination is y - 1.
    /// </summary>
    private void MoveRowDown(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] != null)
            {
                grid[x, y - 1] = grid[x, y];
                grid[x, y] = null;
                grid[x, y - 1].position += new Vector3(0, -1, 0);
            }
        }
    }

    private void GenerateMapLevel(int level)
    {
        // Level 1 adds no rows, and level 4 fills rows 19, 18 and 17.
        for (int i = 0; i < (level - 1); i++)
        {
            GenerateRow(Random.Range(3, 7), (gridHeight - 1 - i));
        }
    }

    void GenerateRow(int countRow, int height)
    {
        // Columns are drawn without replacement, so each block lands in a different column and
        // countRow must not exceed gridWidth.
        List<int> list = new List<int>();

        for (int i = 0; i < gridWidth; i++)
        {
            list.Add(i);
        }
        for (int i = 0; i < countRow; i++)
        {
            int index = Random.Range(0, list.Count);

            int x = list[index];
            list.RemoveAt(index);
            GameObject mino = Instantiate(minoPrefab, new Vector2(x, height), Quaternion.identity);
            UpdateGrid(mino.transform);
        }
    }

    void SpawnPlayer()
    {
        // gridWidth / 2 - 1 uses integer division, so the player spawns at (4, 0).
        player = Instantiate(suppletShootingPlayerPrefab, new Vector3(gridWidth / 2 - 1, 0, 0), Quaternion.identity);
    }

    public void FinishGame()
    {
        isPLaying = false;
        StopAllCoroutines();
        // Unlike a lost life, this path clears the score and restores full health before resetting
        // the grid and handing control to GameManager.
        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);
        Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);
        playerHealth = 4;
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);
        ResetGameData();
        Singleton<GameManager>.Instance.FinishGame();
    }

    /// <summary>
    /// A bullet's cell is valid while it is no higher than the top row and no other block holds it.
    /// Only the upper bound on y is tested here.
    /// </summary>
    public bool CheckIsValidPosition(Transform bulletTransform)
    {
        if (CheckInsideGrid(bulletTransform.position) && !CheckIsOverlapOtherMino(bulletTransform))
        {
            return true;
        }

        return false;
    }

    bool CheckInsideGrid(Vector2 bulletPos)
    {
        int posY = Mathf.RoundToInt(bulletPos.y);
        if (posY > (gridHeight - 1))
        {
            return false;
        }

        return true;
    }

    bool CheckIsOverlapOtherMino(Transform bulletTransform)
    {
        Vector2 roundedPos = FunctionLibrary.Round(bulletTransform.position);

        if (GetTransformAtGridPosition(roundedPos) != null)
        {
            // A cell that holds the bullet itself does not count as an overlap, so a bullet
            // recorded in the grid is not blocked by itself.
            if (GetTransformAtGridPosition(roundedPos) != bulletTransform)
            {
                return true;
            }
        }

        return false;
    }

    public Transform GetTransformAtGridPosition(Vector2 _pos)
    {
        Vector2 pos = FunctionLibrary.Round(_pos);
        // Positions off the grid return null instead of throwing. This lets callers probe cells
        // such as y = 20 or x = -1.
        if (pos.y >= gridHeight || pos.y < 0 || pos.x >= gridWidth || pos.x < 0)
        {
            return null;
        }

        return grid[(int)pos.x, (int)pos.y];
    }

    public void CheckWarningCollisionvsPlayer()
    {
        for (int i = 0; i < gridWidth; i++)
        {
            // A block reaching row 4 triggers BoyAction once per call.
            if (grid[i, 4] != null)
            {
                Singleton<GUIManager>.Instance.BoyAction();
                break;
            }
        }
    }

    public void UpdateGrid(Transform mino)
    {
        // Scans the whole grid and removes the transform's old cell before recording the new one.
        // If the new position is off the grid, the block is only removed.
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    if (grid[x, y] == mino)
                    {
                        grid[x, y] = null;
                    }
                }
            }
        }

        Vector2 roundedPos = FunctionLibrary.Round(mino.position);

        if (roundedPos.y >= 0 && roundedPos.y < gridHeight && roundedPos.x >= 0 && roundedPos.x < gridWidth)
        {
            grid[(int)roundedPos.x, (int)roundedPos.y] = mino;
        }
    }

    public void CheckFullRow(int y)
    {
        StartCoroutine(CheckFullRowProcess(y));
    }

    /// <summary>
    /// numberOfRowsIsCleard becomes 1 only when row y is full, so a call on an incomplete row does
    /// nothing.
    /// </summary>
    IEnumerator CheckFullRowProcess(int y)
    {
        if (IsFullRowAt(y))
        {
            Singleton<AudioManager>.Instance.PlayLineClear();
            GetMinoInFullRow(y);
            // Rows 0 to y - 1 sit below the cleared row and will shift up to fill it.
            rowUpIndex = y - 1;
            numberOfRowsIsCleard = 1;
        }

        if (numberOfRowsIsCleard != 0)
        {
            isClearingRow = true;
            // The loop hides blocks in pairs from the centre outward: columns 4 and 5 first, then
            // 3 and 6, and columns 0 and 9 last, each pair 0.025 s apart. It relies on exactly ten
            // entries in column order.
            for (int i = 0; i < 5; i++)
            {
                listMinoFullRow[(5 - i - 1)].SetActive(false);
                listMinoFullRow[i + 5].SetActive(false);
                yield return new WaitForSeconds(0.025f);
            }

            for (int i = 0; i < listMinoFullRow.Count; i++)
            {
                DestroyImmediate(listMinoFullRow[i].gameObject);
            }
            listMinoFullRow.Clear();

            MoveAllRowsUp(rowUpIndex);
            rowUpIndex = 0;
            isClearingRow = false;
            UpdateScore();
        }
    }

    void MoveAllRowsUp(int y)
    {
        // Rows are moved from top to bottom, so each destination is already empty. Clearing row 6
        // moves row 5 into 6 first and row 0 into 1 last.
        for (int i = y; i >= 0; i--)
        {
            MoveRowUp(i);
        }
    }

    void MoveRowUp(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] != null)
            {
                grid[x, y + 1] = grid[x, y];
                grid[x, y] = null;
                grid[x, y + 1].position += new Vector3(0, 1, 0);
            }
        }
    }

    void UpdateScore()
    {
        if (numberOfRowsIsCleard == 1)
        {
            currentLines += numberOfRowsIsCleard;
            // On the goal line, the count wraps to 0 and the speed goes up by one.
            if (currentLines == goal)
            {
                currentLines = 0;
                UpgradeSpeed();
            }
            if (SaveManager.speed == 10)
            {
                Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", string.Empty);
            }
            else
            {
                Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", currentLines + "/" + goal);
            }
            if (levelMultiScore < SaveManager.level)
            {
                // For example, with scoreOneLine 100, speed 3 and level 2, the first clear scores
                // 100 + 50 + 25 = 175. Each later clear scores 150.
                currentScore += (scoreOneLine + (SaveManager.speed - 1) * 25 + (SaveManager.level - 1) * 25);
                levelMultiScore++;
            }
            else
            {
                currentScore += (scoreOneLine + (SaveManager.speed - 1) * 25);
            }
            Singleton<GUIManager>.Instance.UpdateScore(currentScore);
            numberOfRowsIsCleard = 0;

            // A new best score is saved, shown and posted on every clear that beats the stored
            // value.
            if (currentScore > SaveManager.highScoreSupplementShooting)
            {
                SaveManager.highScoreSupplementShooting = currentScore;
                SaveManager.SaveFile();
                Singleton<GUIManager>.Instance.UpdateGUI();
                Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "YOUR_LEADERBOARD_ID");
            }
        }
    }

    void UpgradeSpeed()
    {
        // Speed is capped at 10. Once it reaches 10, UpdateScore shows the endless status.
        if (SaveManager.speed < 10)
        {
            Singleton<GUIManager>.Instance.BoyAction();
            SaveManager.speed++;
            SaveManager.ChangeGamesSetting();
            Singleton<GUIManager>.Instance.UpdateGUI();
            Singleton<GUIManager>.Instance.UpgradeSpeedNotification();
            Singleton<AudioManager>.Instance.GameWin();
        }
    }

    private bool IsFullRowAt(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] == null)
            {
                return false;
            }
        }

        return true;
    }

    void GetMinoInFullRow(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            // Blocks are added in column order 0 to 9, which the clear animation's indexing
            // depends on.
            listMinoFullRow.Add(grid[x, y].gameObject);
        }
    }

    public void StartMoveRight()
    {
        // These methods only set status fields that SupplementShootingPlayer reads in Update. When
        // no player exists, they do nothing.
        if (player)
        {
            player.GetComponent<SupplementShootingPlayer>().supplementShootingPlayerMoveStatus = SupplementShootingPlayerMoveStatus.MoveRight;
        }
    }

    public void StartMoveLeft()
    {
        if (player)
        {
            player.GetComponent<SupplementShootingPlayer>().supplementShootingPlayerMoveStatus = SupplementShootingPlayerMoveStatus.MoveLeft;
        }
    }

    public void EndMove()
    {
        if (player)
        {
            player.GetComponent<SupplementShootingPlayer>().supplementShootingPlayerMoveStatus = SupplementShootingPlayerMoveStatus.EndMoveHorizontal;
        }
    }

    public void StartFire()
    {
        if (player)
        {
            player.GetComponent<SupplementShootingPlayer>().supplementShootingPlayerFireStatus = SupplementShootingPlayerFireStatus.StartFire;
        }
    }

    public void EndFire()
    {
        if (player)
        {
            player.GetComponent<SupplementShootingPlayer>().supplementShootingPlayerFireStatus = SupplementShootingPlayerFireStatus.EndFire;
        }
    }
}
