/*
 * Runs a snake game on a 10-by-20 grid. StartGame places an optional level obstacle, the head with
 * its starting parts and a food item; SnakePlayerController then calls RePositionSnake once per
 * step. The grid holds the child transforms of head, parts, food and obstacle at their rounded
 * cells, so an occupied cell ahead of the head means either food, which grows the snake and
 * scores, or a crash. Reaching the goal raises the level and a crash costs a life; both clear the
 * board with ResetAllObj and rerun StartGame after a delay. The Start/End move methods turn button
 * input into the controller's requested direction.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class SnakeManager : Singleton<SnakeManager>
{
    protected SnakeManager() { }

    private const int gridWidth = 10;
    private const int gridHeight = 20;

    /// <summary>
    /// Cells hold child transforms, not the objects themselves; the owner is found through the
    /// child's parent, which is how UpdateGrid clears an object's old cells and how RePositionSnake
    /// recognises food.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];
    private const int scoreEateFood = 100;
    /// <summary>
    /// Foods to eat in one life to clear a level; the count goes back to zero on a crash.
    /// </summary>
    private const int goal = 22;

    private Vector3 firstHeadSnakePlayerPos = new Vector3(4, 0, 0);

    public List<GameObject> listObstaclesPrefab;

    public GameObject snakePlayerPrefab;
    public GameObject partPrefab;
    public GameObject foodPrefab;

    private GameObject snakePlayer;
    private GameObject food;
    private GameObject obstacle;

    private List<GameObject> listPartSnakePlayer = new List<GameObject>();

    public GameObject destroySnakeEffectPrefab;

    private int currentScore;
    private int ateFoodNumber;
    private int firstNumberPart = 2;
    /// <summary>
    /// Lives per game; StartGame does not reset it, so it carries across levels and only FinishGame
    /// restores it to 4.
    /// </summary>
    private int snakePlayerHealth = 4;

    /// <summary>
    /// Set while a direction button is held; EndMoveFast reads it to decide whether the snake stops
    /// taking held steps.
    /// </summary>
    private bool moveFastThroughDirectionBtn = false;
    private bool moveFastThroughEnter = false;

    //Function start level
    public void StartGame()
    {
        //Notification, music...
        Singleton<GUIManager>.Instance.BoyAction();
        Singleton<AudioManager>.Instance.GameStart();

        //GUI
        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", ateFoodNumber.ToString() + "/" + goal.ToString());
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(snakePlayerHealth);

        // From level 9 the snake starts at (0,9) heading down with its parts stacked above it;
        // below that it starts at (4,0) heading right with its parts to its left.
        if (SaveManager.level >= 9)
        {
            firstHeadSnakePlayerPos = new Vector3(0, 9, 0);
        }
        else
        {
            firstHeadSnakePlayerPos = new Vector3(4, 0, 0);
        }

        if (SaveManager.level >= 2)
        {
            // Obstacle prefabs are indexed from level 2, so level 2 uses entry 0 and the list
            // needs at least level - 1 entries; level 1 has no obstacle.
            obstacle = Instantiate(listObstaclesPrefab[SaveManager.level - 2], new Vector3(0, 0, 0), Quaternion.identity);
            UpdateGrid(obstacle.transform);
        }

        //Spawn new object
        SpawnSnakePlayer();
        // Food is spawned last so its random cell search already sees the obstacle, head and parts
        // in the grid.
        SpawnFood();
    }

    private void SpawnSnakePlayer()
    {
        snakePlayer = Instantiate(snakePlayerPrefab, firstHeadSnakePlayerPos, Quaternion.identity);
        UpdateGrid(snakePlayer.transform);

        SpawnListPartSnakePlayer();

        if (SaveManager.level >= 9)
        {
            snakePlayer.GetComponent<SnakePlayerController>().currentSnakePlayerStatus = SnakePlayerStatus.MoveDown;
        }
        else
        {
            snakePlayer.GetComponent<SnakePlayerController>().currentSnakePlayerStatus = SnakePlayerStatus.MoveRight;
        }
    }

    private void SpawnListPartSnakePlayer()
    {
        //Init
        for (int i = 0; i < firstNumberPart; i ++)
        {
            AppendToListSnake();
        }

        //Spawn
        for (int i= 0; i < listPartSnakePlayer.Count; i ++)
        {
            if (SaveManager.level >= 9)
            {
                // With two parts, level 9 or more puts them at (0,10) and (0,11); lower levels put
                // them at (3,0) and (2,0).
                listPartSnakePlayer[i].transform.position = new Vector3(firstHeadSnakePlayerPos.x, firstHeadSnakePlayerPos.y + i + 1, firstHeadSnakePlayerPos.z);
            }
            else
            {
                listPartSnakePlayer[i].transform.position = new Vector3(firstHeadSnakePlayerPos.x -i -1, firstHeadSnakePlayerPos.y, firstHeadSnakePlayerPos.z);
            }
            UpdateGrid(listPartSnakePlayer[i].transform);
        }
    }

    private void AppendToListSnake()
    {
        GameObject partIns = Instantiate(partPrefab);

        listPartSnakePlayer.Add(partIns);
    }

    public void RePositionSnake(Vector3 direction)
    {
        bool eatFoodRequest = false;
        // The tail's cell before the move, kept as the place a new part goes when food is eaten.
        Vector2 lastPoint = listPartSnakePlayer[listPartSnakePlayer.Count - 1].transform.position;

        bool snakePlayerIsDestroy = false;
        bool levelSpeedRequest = false;

        //Update position of list part snake (from end to first)
        for (int i = listPartSnakePlayer.Count - 1; i > 0; i--)
        {
            listPartSnakePlayer[i].transform.position = listPartSnakePlayer[i - 1].transform.position;
        }

        listPartSnakePlayer[0].transform.position = snakePlayer.transform.position;

        // The tail has left lastPoint, so its cell is freed before the head's new cell is tested.
        UpdateGrid(listPartSnakePlayer[listPartSnakePlayer.Count - 1].transform);

        //Update position of snake player
        snakePlayer.transform.position += direction;

        // The top bound is written as 19, which equals gridHeight - 1; leaving the grid on any
        // side counts as a crash.
        if ((int)snakePlayer.transform.position.y > 19 || (int)snakePlayer.transform.position.y < 0 || (int)snakePlayer.transform.position.x < 0 || (int)snakePlayer.transform.position.x >= gridWidth)
        {
            snakePlayerIsDestroy = true;
            SnakePlayerIsDestroy();
        }
        else if (GetTransformAtGridPosition(FunctionLibrary.Round(snakePlayer.transform.position)) != null)
        {
            // A cell whose transform is a child of the current food means a meal; any other
            // occupant, body part or obstacle, is a crash.
            if (GetTransformAtGridPosition(FunctionLibrary.Round(snakePlayer.transform.position)).parent == food.transform)
            {
                AppendToListSnake();
                // The new part takes the cell the tail just left, so the snake grows by one at the
                // back; its grid entry is written in the refresh below.
                listPartSnakePlayer[listPartSnakePlayer.Count - 1].transform.position = lastPoint;

                Destroy(food);
                eatFoodRequest = true;

                UpdateScore();

                ateFoodNumber++;

                // For example the 22nd food of a life ends the level; LevelSpeedUp has already
                // cleared the board, so the grid refresh below is skipped.
                if (ateFoodNumber == goal)
                {
                    levelSpeedRequest = true;
                    ateFoodNumber = 0;
                    LevelSpeedUp();
                }

                Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", ateFoodNumber.ToString() + "/" + goal.ToString());
            }
            else
            {
                snakePlayerIsDestroy = true;
                SnakePlayerIsDestroy();
            }
        }

        // After a crash or a level change the grid is left alone; otherwise every part and the
        // head are written at their new cells before new food is placed, so the food cannot land
        // on the snake.
        if (!snakePlayerIsDestroy && !levelSpeedRequest)
        {
            for (int i = 0; i < listPartSnakePlayer.Count; i ++)
            {
                UpdateGrid(listPartSnakePlayer[i].transform);
            }

            UpdateGrid(snakePlayer.transform);

            if (eatFoodRequest)
            {
                SpawnFood();
            }
        }
    }

    //Function eat food, score
    private void UpdateScore()
    {
        Singleton<AudioManager>.Instance.PlayLineClear();

        // Each food scores 100 plus 10 for each speed and level step above 1; at speed 3, level 4
        // that is 100 + 20 + 30 = 150.
        currentScore += scoreEateFood + (SaveManager.speed - 1) * 10 + (SaveManager.level -1) * 10;
        Singleton<GUIManager>.Instance.UpdateScore(currentScore);

        if (currentScore > SaveManager.highScoreSnake)
        {
            SaveManager.highScoreSnake = currentScore;
            SaveManager.SaveFile();
            Singleton<GUIManager>.Instance.UpdateGUI();

            //Post high score to leader board
            Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "YOUR_SNAKE_LEADERBOARD_ID");
        }
    }

    private void LevelSpeedUp()
    {
        // Score and lives are not reset here, so both carry into the next level.
        ResetAllObj();
        Singleton<GUIManager>.Instance.ShowGridWin();

        Singleton<GUIManager>.Instance.BoyAction();

        // Level 10 wraps to 1 and raises speed by one up to 10; at speed 10 the level still wraps
        // but no notification or win sound plays.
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

        // StartGame reruns once the win grid has shown; FinishGame's StopAllCoroutines would
        // cancel this pending call.
        StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridWin));
    }

    private void SpawnFood()
    {
        //Spawn food
        int xRandom;
        int yRandom;

        // Draws cells until an empty one comes up, so it needs at least one free cell to finish.
        do
        {
            xRandom = Random.Range(0, gridWidth);
            yRandom = Random.Range(0, gridHeight);
        }
        while (grid[xRandom, yRandom] != null);

        food = Instantiate(foodPrefab, new Vector3(xRandom, yRandom, 0), Quaternion.identity);
        UpdateGrid(food.transform);
    }

    //Function snake is destroyed
    private void SnakePlayerIsDestroy()
    {
        StartCoroutine(SnakePlayerIsDestroyProcess());
    }

    IEnumerator SnakePlayerIsDestroyProcess()
    {
        // Both input flags are cleared because the head they refer to is about to be destroyed.
        moveFastThroughDirectionBtn = false;
        moveFastThroughEnter = false;

        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();

        ShowDestroySnakeEffect(snakePlayer.transform.position);
        Destroy(snakePlayer);

        yield return new WaitForSeconds(1.2f);

        snakePlayerHealth--;
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(snakePlayerHealth);

        ateFoodNumber = 0;
        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", ateFoodNumber.ToString() + "/" + goal.ToString());

        // Lives start at 4, so the fourth crash ends the game; earlier crashes clear the board and
        // restart the same level after the end grid has shown.
        if (snakePlayerHealth == 0)
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            Singleton<GUIManager>.Instance.ShowFinishMenu();

            FinishGame();
        }
        else
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            ResetAllObj();

            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));
        }
    }

    private void ShowDestroySnakeEffect(Vector2 pos)
    {
        // The effect position is clamped to x 1..7 and y 2..18; a head that left the grid at (-1,
        // 5) shows its effect at (1, 5), and one at (4, 20) at (4, 18).
        pos = FunctionLibrary.Round(pos);

        if (pos.x < 1)
        {
            pos.x = 1;
        }

        if (pos.x > 7)
        {
            pos.x = 7;
        }

        if (pos.y < 2)
        {
            pos.y = 2;
        }

        if (pos.y > 18)
        {
            pos.y = 18;
        }

        GameObject destroySnakeEffect = Instantiate(destroySnakeEffectPrefab, pos, Quaternion.identity);
        Destroy(destroySnakeEffect, 1.2f);
    }

    /// <summary>
    /// Empties the grid and destroys every tracked object; the parts list is cleared so the next
    /// StartGame builds a fresh body of firstNumberPart parts.
    /// </summary>
    private void ResetAllObj()
    {
        for (int i = 0; i < gridHeight; ++i)
        {
            for (int j = 0; j < gridWidth; ++j)
            {
                grid[j, i] = null;
            }
        }

        if (snakePlayer != null)
            Destroy(snakePlayer);

        for (int i = 0; i < listPartSnakePlayer.Count; i++)
        {
            if (listPartSnakePlayer[i] != null)
                Destroy(listPartSnakePlayer[i]);
        }
        listPartSnakePlayer.Clear();

        if (food != null)
            Destroy(food);

        if (obstacle != null)
            Destroy(obstacle);
    }

    //Function support
    private Transform GetTransformAtGridPosition(Vector2 pos)
    {
        // Positions outside the grid read as empty, so a caller that treats the edge as a wall
        // must check bounds itself, as RePositionSnake does.
        if (pos.y > gridHeight - 1 || pos.y < 0 || pos.x < 0 || pos.x >= gridWidth)
        {
            return null;
        }

        return grid[(int)pos.x, (int)pos.y];
    }

    /// <summary>
    /// Rewrites one object's footprint: every cell held by one of its children is cleared, then
    /// each child is written at its rounded position, skipping children outside the grid. It must
    /// run after the object moves, and a child written onto another object's cell replaces that
    /// entry.
    /// </summary>
    public void UpdateGrid(Transform tr)
    {
        for (int y = 0; y < gridHeight; ++y)
        {
            for (int x = 0; x < gridWidth; ++x)
            {
                if (grid[x, y] != null && grid[x, y].parent == tr)
                {
                    grid[x, y] = null;
                }
            }
        }

        foreach (Transform child in tr)
        {
            Vector2 v = FunctionLibrary.Round(child.position);

            if (!(0 <= v.x && v.x < gridWidth) || !(0 <= v.y && v.y < gridHeight))
            {
                continue;
            }

            grid[(int)v.x, (int)v.y] = child;
        }
    }

    //Finish game
    public void FinishGame()
    {
        // Stops any pending crash sequence or delayed StartGame first, so nothing rebuilds the
        // board after the game has ended.
        StopAllCoroutines();

        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);
        ateFoodNumber = 0;
        Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);

        snakePlayerHealth = 4;
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);

        ResetAllObj();

        Singleton<GameManager>.Instance.FinishGame();
    }

    //Start move snake
    public void StartMoveRight()
    {
        // Unity's null check on the head makes input do nothing between a crash and the next
        // spawn.
        if (snakePlayer)
        {
            snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.MoveRight;
            moveFastThroughDirectionBtn = true;
        }
    }

    public void StartMoveLeft()
    {
        if (snakePlayer)
        {
            snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.MoveLeft;
            moveFastThroughDirectionBtn = true;
        }
    }

    public void StartMoveUp()
    {
        if (snakePlayer)
        {
            snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.MoveUp;
            moveFastThroughDirectionBtn = true;
        }
    }

    public void StartMoveDown()
    {
        if (snakePlayer)
        {
            snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.MoveDown;
            moveFastThroughDirectionBtn = true;
        }
    }

    //End move snake
    public void EndMoveRight()
    {
        if (snakePlayer)
        {
            // Releasing a direction always drops the button flag, but the snake stops taking held
            // steps only when fast move is not also held.
            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveRight)
            {
                moveFastThroughDirectionBtn = false;
            }

            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveRight && moveFastThroughEnter == false)
            {
                snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.EndMove;
                moveFastThroughDirectionBtn = false;
            }
        }
    }

    public void EndMoveLeft()
    {
        if (snakePlayer)
        {
            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveLeft)
            {
                moveFastThroughDirectionBtn = false;
            }

            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveLeft && moveFastThroughEnter == false)
            {
                snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.EndMove;
                moveFastThroughDirectionBtn = false;
            }
        }
    }

    public void EndMoveUp()
    {
        if (snakePlayer)
        {
            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveUp)
            {
                moveFastThroughDirectionBtn = false;
            }

            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveUp && moveFastThroughEnter == false)
            {
                snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.EndMove;
                moveFastThroughDirectionBtn = false;
            }
        }
    }

    public void EndMoveDown()
    {
        if (snakePlayer)
        {
            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveDown)
            {
                moveFastThroughDirectionBtn = false;
            }

            if (snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus == SnakePlayerStatus.MoveDown && moveFastThroughEnter == false)
            {
                snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.EndMove;
                moveFastThroughDirectionBtn = false;
            }
        }
    }

    //Enable/Disable move snake fast
    public void StartMoveFast()
    {
        if (snakePlayer)
        {
            // Fast move makes the last direction taken count as held, so the controller keeps
            // stepping that way at the held-step rate.
            snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = snakePlayer.GetComponent<SnakePlayerController>().currentSnakePlayerStatus;
            moveFastThroughEnter = true;
        }
    }

    public void EndMoveFast()
    {
        if (snakePlayer)
        {
            moveFastThroughEnter = false;

            // Held steps stop only if no direction button is still down.
            if (moveFastThroughDirectionBtn == false)
            {
                snakePlayer.GetComponent<SnakePlayerController>().snakePlayerStatus = SnakePlayerStatus.EndMove;
            }
        }
    }
}
