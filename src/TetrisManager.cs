/*
 * Runs the Tetris board: a 10×20 array of block Transforms that pieces write into as they move,
 * plus spawning, row clearing, scoring and the three variant rules. StartGame lays starting rows
 * and spawns the first piece; each TetrisMino then calls UpdateGrid on every valid move and, on
 * landing, CheckFullRow and CheckSpawnNextTetrisMino. CheckFullRowProcess clears rows and applies
 * the variant step before lifting the spawnNextTetrisMino flag that the spawn coroutine polls, so
 * a new piece waits for the clear to finish. Spawned objects are kept in listTetrisMinoClone so
 * grid can be rebuilt and FinishGame can destroy them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TetrisManager : Singleton<TetrisManager>
{
    private const int gridWidth = 10;
    private const int gridHeight = 20;
    public List<GameObject> listTetrisMinoPrefabs;
    public GameObject minoPrefab;
    /// <summary>
    /// Indexed [x, y] with row 0 at the bottom; each entry is one block's Transform, whose parent
    /// is the piece it belongs to, and null means empty.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];
    /// <summary>
    /// Rows found full in the current landing; UpdateScore reads it and sets it back to 0.
    /// </summary>
    private int numberOfRowsIsCleard;
    private int currentScore;
    public int scoreOneLine = 100;
    public int scoreTwoLine = 300;
    public int scoreThreeLine = 700;
    public int scoreFourLine = 1500;
    /// <summary>
    /// The preview sits at x = 14, outside columns 0–9, so it must not be written into grid.
    /// </summary>
    private Vector2 previewTetrisMinoPos = new Vector2(14, 11);
    private GameObject previewTetrisMino;
    private GameObject nextTetrisMino;
    private bool isPlaying;
    private int currentLines;
    /// <summary>
    /// Starts at 1 and grows by the rows cleared while it is below SaveManager.level; the level
    /// bonus in UpdateScore applies only while it stays below.
    /// </summary>
    private int levelMultiScore = 1;
    private List<GameObject> listMinoFullRow = new List<GameObject>();
    /// <summary>
    /// Holds y + 1 for each cleared row, the lowest row that must drop onto it.
    /// </summary>
    private List<int> listRowDownIndex = new List<int>();
    /// <summary>
    /// Landing counter for PlayTetrisFour: starting at 8, the first board rise comes after 7
    /// landings and later ones every 15.
    /// </summary>
    private int tetrisMinoDown = 8;
    /// <summary>
    /// Every piece and starting-row block spawned; the preview is the last entry whenever a landing
    /// is processed, since nothing is appended between its spawn and that landing.
    /// </summary>
    private List<GameObject> listTetrisMinoClone = new List<GameObject>();
    /// <summary>
    /// Cleared while CheckFullRowProcess runs; CheckSpawnNextTetrisMinoProcess polls it before
    /// spawning.
    /// </summary>
    private bool spawnNextTetrisMino = true;

    protected TetrisManager()
    {

    }

    public void StartGame()
    {
        Singleton<GUIManager>.Instance.BoyAction();

        Singleton<AudioManager>.Instance.GameStart();

        // Speed 10 is the top speed, and it shows endless mode instead of a line goal.
        if (SaveManager.speed == 10)
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", string.Empty);
        }
        else
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", currentLines + "/" + SaveManager.goalTetris);
        }

        // Starting rows are placed before the first spawn so the first piece lands on them.
        GenerateMapLevel(SaveManager.level);
        SpawnNextTetrisMino();
    }

    /// <summary>
    /// Fills rows 0 to level − 2 with 4 to 6 random blocks each, as Random.Range's int upper bound
    /// is exclusive; level 1 adds none, level 3 fills rows 0 and 1.
    /// </summary>
    private void GenerateMapLevel(int level)
    {
        for (int i = 0; i < level - 1; i++)
        {
            GenerateRow(UnityEngine.Random.Range(4, 7), i);
        }
    }

    /// <summary>
    /// Draws countRow distinct columns from a shrinking list, so no column repeats; with at most 6
    /// of 10 filled, a generated row cannot start full.
    /// </summary>
    private void GenerateRow(int countRow, int height)
    {
        List<int> listRemainXPos = new List<int>();

        for (int i = 0; i < gridWidth; i++)
        {
            listRemainXPos.Add(i);
        }

        for (int i = 0; i < countRow; i++)
        {
            int randomXPosIndex = UnityEngine.Random.Range(0, listRemainXPos.Count);
            int randomXPos = listRemainXPos[randomXPosIndex];
            listRemainXPos.RemoveAt(randomXPosIndex);
            GameObject minoClone = Instantiate(minoPrefab, new Vector2(randomXPos, height), Quaternion.identity);
            listTetrisMinoClone.Add(minoClone);
            // Only the prefab's first child is recorded, so that child is the block standing for
            // the cell.
            grid[randomXPos, height] = minoClone.transform.GetChild(0);
        }
    }

    /// <summary>
    /// The first call of a game makes both the falling piece and the preview; later calls promote
    /// the preview to falling and make a new preview. Disabling the preview's TetrisMino keeps it
    /// from falling or reading input.
    /// </summary>
    public void SpawnNextTetrisMino()
    {
        if (!isPlaying)
        {
            isPlaying = true;

            // (5, 20) is one row above top row 19, so the piece is outside grid until its first
            // step down is recorded.
            nextTetrisMino = Instantiate(listTetrisMinoPrefabs[UnityEngine.Random.Range(0, listTetrisMinoPrefabs.Count)], new Vector2(5, 20), Quaternion.identity);

            previewTetrisMino = Instantiate(listTetrisMinoPrefabs[UnityEngine.Random.Range(0, listTetrisMinoPrefabs.Count)], previewTetrisMinoPos, Quaternion.identity);

            listTetrisMinoClone.Add(nextTetrisMino);

            listTetrisMinoClone.Add(previewTetrisMino);

            previewTetrisMino.GetComponent<TetrisMino>().enabled = false;
        }
        else
        {
            previewTetrisMino.transform.localPosition = new Vector3(5, 20);

            nextTetrisMino = previewTetrisMino;

            nextTetrisMino.GetComponent<TetrisMino>().enabled = true;

            previewTetrisMino = Instantiate(listTetrisMinoPrefabs[UnityEngine.Random.Range(0, listTetrisMinoPrefabs.Count)], previewTetrisMinoPos, Quaternion.identity);

            listTetrisMinoClone.Add(previewTetrisMino);

            previewTetrisMino.GetComponent<TetrisMino>().enabled = false;

            // Half the new previews that allow rotation start turned 90°.
            if (previewTetrisMino.GetComponent<TetrisMino>().allowRotation)
            {
                int rotateState = UnityEngine.Random.Range(0, 2);

                if (rotateState == 1)
                {
                    previewTetrisMino.transform.Rotate(0, 0, 90);
                }
            }
        }
    }

    /// <summary>
    /// This piece's old cells are cleared first so its previous position leaves the array, then its
    /// children are written at their rounded positions. Cells at y ≥ 20 are skipped, so a piece
    /// still above the board occupies nothing.
    /// </summary>
    public void UpdateGrid(Transform tetrisMinoTransform)
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    if (grid[x, y].parent == tetrisMinoTransform)
                    {
                        grid[x, y] = null;
                    }
                }
            }
        }

        foreach (Transform child in tetrisMinoTransform)
        {
            Vector2 pos = FunctionLibrary.Round(child.position);

            if (pos.y < gridHeight)
            {
                grid[(int)pos.x, (int)pos.y] = child;
            }
        }
    }

    public void CheckFullRow()
    {
        StartCoroutine(CheckFullRowProcess());
    }

    /// <summary>
    /// One landing's timeline: find full rows bottom to top, flash them twice over 0.2 s, delete
    /// them, drop the rows above, score, apply the Two, Three or Four step, and only then allow the
    /// next spawn.
    /// </summary>
    private IEnumerator CheckFullRowProcess()
    {
        // Set before the first yield; StartCoroutine runs up to the first yield at once, so the
        // spawn coroutine started right after CheckFullRow already sees false.
        spawnNextTetrisMino = false;

        if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisThree)
        {
            // PlayTetrisThree shows every placed block on landing and hides them all again 0.5 s
            // later, so the stack is visible only briefly after each landing.
            ChangeGridState(true);
        }

        for (int y = 0; y < gridHeight; ++y)
        {
            if (IsFullRowAt(y))
            {
                Singleton<AudioManager>.Instance.PlayLineClear();
                GetMinoInFullRow(y);
                // y + 1 is stored because MoveAllRowsDown shifts the rows from that index down
                // onto the cleared row.
                listRowDownIndex.Add(y + 1);
                numberOfRowsIsCleard++;
            }
        }

        if (numberOfRowsIsCleard != 0)
        {
            // Off, on, off, on at 0.05 s steps flashes the cleared blocks twice.
            for (int i = 0; i < listMinoFullRow.Count; i++)
            {
                listMinoFullRow[i].SetActive(false);
            }

            yield return new WaitForSeconds(0.05f);

            for (int i = 0; i < listMinoFullRow.Count; i++)
            {
                listMinoFullRow[i].SetActive(true);
            }

            yield return new WaitForSeconds(0.05f);

            for (int i = 0; i < listMinoFullRow.Count; i++)
            {
                listMinoFullRow[i].SetActive(false);
            }

            yield return new WaitForSeconds(0.05f);

            for (int i = 0; i < listMinoFullRow.Count; i++)
            {
                listMinoFullRow[i].SetActive(true);
            }

            yield return new WaitForSeconds(0.05f);

            for (int i = 0; i < listMinoFullRow.Count; i++)
            {
                // DestroyImmediate rather than Destroy: the childCount test below must already see
                // these blocks gone, and Destroy waits until the end of the frame.
                DestroyImmediate(listMinoFullRow[i]);
            }

            listMinoFullRow.Clear();

            for (int i = 0; i < listTetrisMinoClone.Count; i++)
            {
                // A piece whose every block was cleared is left as an empty parent and is removed
                // here.
                if (listTetrisMinoClone[i].transform.childCount == 0)
                {
                    DestroyImmediate(listTetrisMinoClone[i]);
                }    
            }

            // Destroyed objects compare equal to null under Unity's overloaded ==, so this drops
            // them from the list.
            listTetrisMinoClone.RemoveAll(item => item == null);

            // Top cleared row first, so lower indices still name the right rows. Example: rows 2
            // and 5 cleared store 3 and 6; dropping rows 6–19 onto 5 first leaves rows 3–19 to
            // drop onto 2.
            for (int i = listRowDownIndex.Count - 1; i >= 0; --i)
            {
                // Cleared cells keep their destroyed Transforms until overwritten; the == null and
                // != null tests on grid treat them as empty under Unity's overloaded operators.
                MoveAllRowsDown(listRowDownIndex[i]);
            }

            listRowDownIndex.Clear();

            UpdateScore();
        }

        if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisTwo)
        {
            // PlayTetrisTwo: after a short pause the whole stack slides one column right, wrapping
            // column 9 to column 0.
            yield return new WaitForSeconds(0.075f);
            MoveGridRight();
        }

        if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisThree)
        {
            yield return new WaitForSeconds(0.5f);
            ChangeGridState(false);
        }

        if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisFour)
        {
            // PlayTetrisFour counts landings: a warning sound at 13, and at 15 the stack rises one
            // row and the count restarts at 0.
            tetrisMinoDown++;

            if (tetrisMinoDown == 13)
            {
                Singleton<AudioManager>.Instance.PlayWarning();
            }

            if (tetrisMinoDown == 15)
            {
                Singleton<AudioManager>.Instance.PlayGridUp();
                tetrisMinoDown = 0;
                yield return new WaitForSeconds(0.075f);
                MoveGridUp();
            }
        }

        // Released last so the next piece appears only after every variant step has been applied.
        spawnNextTetrisMino = true;
    }

    /// <summary>
    /// Shows or hides every block recorded in grid; the preview, which is not in grid, is
    /// untouched.
    /// </summary>
    private void ChangeGridState(bool state)
    {
        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    grid[x, y].gameObject.SetActive(state);
                }
            }
        }
    }

    /// <summary>
    /// Moves each block's Transform one column right, with column 9 moving back 9 to column 0, then
    /// empties grid and rebuilds it from each piece's children so the array matches the new
    /// positions.
    /// </summary>
    private void MoveGridRight()
    {
        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null && x != gridWidth - 1)
                {
                    grid[x, y].position += new Vector3(1, 0, 0);
                }

                if (grid[x, y] != null && x == gridWidth - 1)
                {
                    grid[x, y].position -= new Vector3(9, 0, 0);
                }
            }
        }

        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                grid[x, y] = null;
            }
        }

        // Count − 1 leaves out the last entry, the preview: at x = 14 it would index past column
        // 9.
        for (int i = 0; i < listTetrisMinoClone.Count - 1; ++i)
        {
            UpdateGrid(listTetrisMinoClone[i].transform);
        }
    }

    /// <summary>
    /// Raises every block one row, rebuilds grid as MoveGridRight does, then adds one random row at
    /// y = 0, since GenerateMapLevel(2) runs a single pass. Blocks pushed to y = 20 keep their
    /// objects but drop out of grid, as UpdateGrid skips y ≥ 20.
    /// </summary>
    private void MoveGridUp()
    {
        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    grid[x, y].position += new Vector3(0, 1, 0);
                }
            }
        }

        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                grid[x, y] = null;
            }
        }

        for (int i = 0; i < listTetrisMinoClone.Count - 1; ++i)
        {
            UpdateGrid(listTetrisMinoClone[i].transform);
        }

        GenerateMapLevel(2);
    }

    /// <summary>
    /// Collects the ten blocks of row y for flashing and deletion; it runs only for rows
    /// IsFullRowAt found full, so no entry is null.
    /// </summary>
    private void GetMinoInFullRow(int y)
    {
        for (int i = 0; i < gridWidth; i++)
        {
            listMinoFullRow.Add(grid[i, y].gameObject);
        }
    }

    public void CheckSpawnNextTetrisMino()
    {
        StartCoroutine(CheckSpawnNextTetrisMinoProcess());
    }

    /// <summary>
    /// Polls every 0.1 s until CheckFullRowProcess releases the flag, then spawns.
    /// </summary>
    private IEnumerator CheckSpawnNextTetrisMinoProcess()
    {
        while (!spawnNextTetrisMino)
        {
            yield return new WaitForSeconds(0.1f);
        }

        SpawnNextTetrisMino();
    }

    /// <summary>
    /// Any block in row 15 of rows 0–19 triggers GUIManager.BoyAction once for this landing.
    /// </summary>
    public void CheckWarningAboveGrid()
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, 15] != null)
            {
                Singleton<GUIManager>.Instance.BoyAction();
                break;
            }
        }
    }

    private bool IsFullRowAt(int y)
    {
        for (int x = 0; x < gridWidth; ++x)
        {
            if (grid[x, y] == null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Drops every row from y up to 19 by one; called with the cleared row's index + 1.
    /// </summary>
    private void MoveAllRowsDown(int y)
    {
        for (int i = y; i < gridHeight; ++i)
        {
            MoveRowDown(i);
        }
    }

    /// <summary>
    /// Moves both the array entry and the block's position, and empties the source cell so the row
    /// above can move into it next.
    /// </summary>
    private void MoveRowDown(int y)
    {
        for (int x = 0; x < gridWidth; ++x)
        {
            if (grid[x, y] != null)
            {
                grid[x, y - 1] = grid[x, y];
                grid[x, y] = null;
                grid[x, y - 1].position += new Vector3(0, -1, 0);
            }
        }
    }

    /// <summary>
    /// Adds cleared rows to the line goal and carries any excess after a speed-up: goal 10, 8
    /// lines, clearing 3 gives 11, then 1 and one speed step. Points are a base per row count plus
    /// a speed term, plus a level term while levelMultiScore is below SaveManager.level; counts
    /// other than 1–4 add nothing.
    /// </summary>
    private void UpdateScore()
    {
        if (numberOfRowsIsCleard > 0)
        {
            currentLines = currentLines + numberOfRowsIsCleard;

            if (currentLines >= SaveManager.goalTetris)
            {
                currentLines = currentLines - SaveManager.goalTetris;
                UpgradeSpeed();
            }

            if (SaveManager.speed == 10)
            {
                Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", string.Empty);
            }
            else
            {
                Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", currentLines + "/" + SaveManager.goalTetris);
            }

            if (numberOfRowsIsCleard == 1)
            {
                if (levelMultiScore < SaveManager.level)
                {
                    currentScore = currentScore + scoreOneLine + (SaveManager.speed - 1) * 25 + (SaveManager.level - 1) * 25;
                    levelMultiScore = levelMultiScore + numberOfRowsIsCleard;
                }
                else
                {
                    currentScore = currentScore + scoreOneLine + (SaveManager.speed - 1) * 25;
                }
            }

            if (numberOfRowsIsCleard == 2)
            {
                // Example, level 3, speed 2: 300 + 1×75 + 2×50 = 475, and levelMultiScore goes
                // from 1 to 3, ending the level bonus.
                if (levelMultiScore < SaveManager.level)
                {
                    currentScore = currentScore + scoreTwoLine + (SaveManager.speed - 1) * 75 + (SaveManager.level - 1) * 50;
                    levelMultiScore = levelMultiScore + numberOfRowsIsCleard;
                }
                else
                {
                    currentScore = currentScore + scoreTwoLine + (SaveManager.speed - 1) * 75;
                }
            }

            if (numberOfRowsIsCleard == 3)
            {
                Singleton<GUIManager>.Instance.BoyAction();

                if (levelMultiScore < SaveManager.level)
                {
                    currentScore = currentScore + scoreThreeLine + (SaveManager.speed - 1) * 175 + (SaveManager.level - 1) * 75;
                    levelMultiScore = levelMultiScore + numberOfRowsIsCleard;
                }
                else
                {
                    currentScore = currentScore + scoreThreeLine + (SaveManager.speed - 1) * 175;
                }
            }

            if (numberOfRowsIsCleard == 4)
            {
                Singleton<GUIManager>.Instance.BoyAction();

                if (levelMultiScore < SaveManager.level)
                {
                    currentScore = currentScore + scoreFourLine + (SaveManager.speed - 1) * 375 + (SaveManager.level - 1) * 100;
                    levelMultiScore = levelMultiScore + numberOfRowsIsCleard;
                }
                else
                {
                    currentScore = currentScore + scoreFourLine + (SaveManager.speed - 1) * 375;
                }
            }

            Singleton<GUIManager>.Instance.UpdateScore(currentScore);
            // Reset only after scoring, so the next landing counts from zero.
            numberOfRowsIsCleard = 0;

            // Only the high score of the mode being played is compared; a new best is saved, shown
            // and posted to that mode's leaderboard.
            if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetris && currentScore > SaveManager.highScoreTetris)
            {
                SaveManager.highScoreTetris = currentScore;
                SaveManager.SaveFile();
                Singleton<GUIManager>.Instance.UpdateGUI();

                Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_PLACEHOLDER_1");
            }
            else if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisTwo && currentScore > SaveManager.highScoreTetrisTwo)
            {
                SaveManager.highScoreTetrisTwo = currentScore;
                SaveManager.SaveFile();
                Singleton<GUIManager>.Instance.UpdateGUI();

                Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_PLACEHOLDER_2");
            }
            else if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisThree && currentScore > SaveManager.highScoreTetrisThree)
            {
                SaveManager.highScoreTetrisThree = currentScore;
                SaveManager.SaveFile();
                Singleton<GUIManager>.Instance.UpdateGUI();

                Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_PLACEHOLDER_3");
            }
            else if (Singleton<GameManager>.Instance.playGameStatus == PlayGameStatus.PlayTetrisFour && currentScore > SaveManager.highScoreTetrisFour)
            {
                SaveManager.highScoreTetrisFour = currentScore;
                SaveManager.SaveFile();
                Singleton<GUIManager>.Instance.UpdateGUI();

                Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_PLACEHOLDER_4");
            }
        }
    }

    /// <summary>
    /// Speed stops at 10, where the status line shows endless and no further upgrades occur.
    /// </summary>
    private void UpgradeSpeed()
    {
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

    /// <summary>
    /// True when any block of the piece is above row 19; TetrisMino calls it after landing to end
    /// the game.
    /// </summary>
    public bool CheckIsAboveGrid(TetrisMino tetrisMino)
    {
        foreach (Transform child in tetrisMino.transform)
        {
            Vector2 pos = FunctionLibrary.Round(child.position);

            if (pos.y > gridHeight - 1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// StopAllCoroutines halts any flashing, variant step or pending spawn before the board is torn
    /// down; isPlaying = false makes the next SpawnNextTetrisMino create both pieces afresh.
    /// </summary>
    public void FinishGame()
    {
        StopAllCoroutines();
        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(currentScore);
        currentLines = 0;
        levelMultiScore = 1;
        isPlaying = false;
        ResetGrid();
        Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);
        Singleton<GameManager>.Instance.FinishGame();
    }

    private void ResetGrid()
    {
        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; ++x)
            {
                grid[x, y] = null;
            }
        }

        // The null check skips entries already destroyed.
        for (int i = 0; i < listTetrisMinoClone.Count; ++i)
        {
            if (listTetrisMinoClone[i] != null)
            {
                Destroy(listTetrisMinoClone[i]);
            }
        }

        listTetrisMinoClone.Clear();
    }

    /// <summary>
    /// Returns null for any position off the board, including above row 19, so those cells count as
    /// free when TetrisMino tests for overlap.
    /// </summary>
    public Transform GetTransformAtGridPosition(Vector2 pos)
    {
        if (pos.y > gridHeight - 1 || pos.y < 0 || pos.x < 0 || pos.x >= gridWidth)
        {
            return null;
        }

        else
        {
            return grid[(int)pos.x, (int)pos.y];
        }
    }

    /// <summary>
    /// Button handlers: each sets the falling piece's status for its TetrisMino to act on in its
    /// next Update; while nextTetrisMino is null the call does nothing.
    /// </summary>
    public void StartMoveRight()
    {
        if (nextTetrisMino)
        {
            nextTetrisMino.GetComponent<TetrisMino>().tetrisMinoStatus = TetrisMinoStatus.MoveRight;
        }
    }

    public void StartMoveLeft()
    {
        if (nextTetrisMino)
        {
            nextTetrisMino.GetComponent<TetrisMino>().tetrisMinoStatus = TetrisMinoStatus.MoveLeft;
        }
    }

    public void EndMoveHorizontal()
    {
        if (nextTetrisMino)
        {
            nextTetrisMino.GetComponent<TetrisMino>().tetrisMinoStatus = TetrisMinoStatus.EndMoveHorizontal;
        }
    }

    public void StartMoveDown()
    {
        if (nextTetrisMino)
        {
            nextTetrisMino.GetComponent<TetrisMino>().tetrisMinoStatus = TetrisMinoStatus.MoveDown;
        }
    }

    public void EndMoveDown()
    {
        if (nextTetrisMino)
        {
            nextTetrisMino.GetComponent<TetrisMino>().tetrisMinoStatus = TetrisMinoStatus.EndMoveDown;
        }
    }

    public void Rotate()
    {
        if (nextTetrisMino)
        {
            nextTetrisMino.GetComponent<TetrisMino>().tetrisMinoStatus = TetrisMinoStatus.Rotate;
        }
    }
}
