/*
 * Runs one brick-breaker session on a 10-by-20 integer grid of brick Transforms. StartGame spawns
 * the level's obstacle, or re-shows the one kept after a miss, then the racket and the ball, and
 * the public CheckCollision* queries look up neighbouring cells, destroy and score any bricks
 * found, and call LevelSpeedUp once the obstacle has no children left. A missed ball goes through
 * RacketMissBallProcess, which costs a life and then either restarts with the same obstacle or
 * calls FinishGame. The flags continuePlay, firstPlay and moveWithRacket are the shared state that
 * decides what ResetAllObj keeps and how the racket carries or launches the ball.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BrickBreakerManager : Singleton<BrickBreakerManager>
{
    // Các thông số để xác định giới hạn của màn hình
    private const int gridWidth = 10;
    private const int gridHeight = 20;

    // Các prefabs cần thiết
    public GameObject racketPlayerPrefab;
    public GameObject ballPrefab;
    public List<GameObject> listObstaclesPrefab;
    public GameObject destroyBallEffectPrefab;
    /// <summary>
    /// Reset from SaveManager on every StartGame and switched between the normal and fast values by
    /// StartMoveBallFast and EndMoveBallFast.
    /// </summary>
    public float timeMoveBall;
    //Khởi tạo các giá trị ban đầu
    [HideInInspector]
    public int scoreBreak1Brick = 100;
    /// <summary>
    /// Lives left; lowered by one per miss, the game ends when it reaches 0, and FinishGame sets it
    /// back to 4.
    /// </summary>
    private int healthPlayer = 4;

    //Khai báo các biến cần thiết
    private GameObject racketPlayer;
    private GameObject ball;
    private GameObject obstacle;

    private int currentScore;
    /// <summary>
    /// True after a non-fatal miss, so ResetAllObj only hides the obstacle and StartGame re-shows
    /// it with its remaining bricks; false after a cleared level or game over, so a fresh obstacle
    /// is spawned.
    /// </summary>
    private bool continuePlay;

    /// <summary>
    /// Indexed [x, y]. Destroyed bricks stay in their cells, but Unity's overloaded == makes a
    /// destroyed object compare equal to null, so those cells read as empty afterwards.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];
    /// <summary>
    /// True while the ball rests on the racket before launch; ChangeBallHorizontalPos moves the
    /// ball with the racket in this state, and StartMoveBallFast clears it on launch.
    /// </summary>
    private bool firstPlay = true;

    //khai báo các biến dử dụng trong lúc đang di chuyển vợt để đỡ Ball
    BallDirection newBallDirection;
    /// <summary>
    /// Set while the ball is carried by a moving racket after launch; newBallDirection holds the
    /// direction the ball gets when it is released.
    /// </summary>
    private bool moveWithRacket;

    protected BrickBreakerManager()
    {
    }

    /// <summary>
    /// GUI and audio are updated first, then obstacle, racket and ball are created in that order,
    /// and timeMoveBall is back at its normal value before the ball exists.
    /// </summary>
    public void StartGame()
    {
        Singleton<GUIManager>.Instance.BoyAction();
        Singleton<AudioManager>.Instance.GameStart();
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(healthPlayer);

        if (!continuePlay)
        {
            SpawnObstacle();
        }
        else
        {
            obstacle.SetActive(true);
        }

        SpawnPlayer();

        timeMoveBall = SaveManager.timeMoveBall;

        SpawnBall();
    }

    private void SpawnObstacle()
    {
        // SaveManager.level is 1-based, so level 1 uses the first prefab; level must lie between 1
        // and the list count.
        obstacle = Instantiate(listObstaclesPrefab[SaveManager.level - 1],
        new Vector3(0, 0, 0), Quaternion.identity);

        //Thêm từng phần của chướng ngại vật vào một mảng mới
        foreach (Transform item in obstacle.transform)
        {
            // Positions are truncated to ints, so a child at (3.0, 15.0) fills grid[3, 15]; a
            // second child in the same cell overwrites the first.
            grid[(int)item.position.x, (int)item.position.y] = item;
        }
    }

    private void SpawnPlayer()
    {
        // gridWidth / 2 is integer division, giving x = 5 on row 0; SpawnBall places the ball one
        // row above, at (5, 1).
        racketPlayer = Instantiate(racketPlayerPrefab, new Vector3(gridWidth / 2, 0, 0), Quaternion.identity);
    }

    private void SpawnBall()
    {

        ball = Instantiate(ballPrefab, new Vector3(gridWidth / 2, 1, 0), Quaternion.identity);
    }

    public void ChangeBallHorizontalPos(int x)
    {
        // Moves the ball sideways only while it rests before launch or is carried by the racket;
        // otherwise the call does nothing.
        if (firstPlay || moveWithRacket)
        {
            ball.transform.position += new Vector3(x, 0, 0);
        }
    }

    public bool CheckCollisionLeftCornerRacket(int posX)
    {
        // True when the cell right of posX is the racket's left edge column, e.g. posX 3 with
        // leftEdge at x 4.0 gives 3 + 1 == 4.
        if (posX + 1 == (int)racketPlayer.GetComponent<RacketPlayer>().leftEdge.position.x)
        {
            return true;
        }

        return false;
    }

    public bool CheckCollisionRightCornerRacket(int posX)
    {
        // Mirror of the left check, e.g. posX 7 with rightEdge at x 6.0 gives 7 - 1 == 6.
        if (posX - 1 == (int)racketPlayer.GetComponent<RacketPlayer>().rightEdge.position.x)
        {
            return true;
        }

        return false;
    }

    public bool CheckCollisionRacket()
    {
        // Compares only truncated x of each racket part with the ball's x; the row is not checked
        // here, so callers test y themselves.
        foreach (Transform item in racketPlayer.transform)
        {
            if ((int)item.position.x == (int)ball.transform.position.x)
            {
                return true;
            }
        }

        return false;
    }

    //check neu Ball va cham voi Brick o goc
    public bool CheckCollisionVsTopAndRight(Vector2 ballPos)
    {
        // Corner case: both orthogonal neighbours must hold bricks; the diagonal cell is not
        // looked at.
        Vector2 top = ballPos + new Vector2(0, 1);
        Vector2 right = ballPos + new Vector2(1, 0);

        if ((GetTransformAtGridPosition(top) != null) && (GetTransformAtGridPosition(right) != null))
        {

            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            //xóa cả hai brick cùng lúc
            DestroyImmediate(grid[(int)top.x, (int)top.y].gameObject);
            DestroyImmediate(grid[(int)right.x, (int)right.y].gameObject);

            // One score step per destroyed brick, so a corner hit at speed 1 adds 200.
            UpdateScore();
            UpdateScore();

            // DestroyImmediate detaches the brick at once, so childCount already reflects this
            // hit; after the last brick it reaches 0 and the level ends.
            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o tren
    public bool CheckCollisionVsTop(Vector2 ballPos)
    {
        // Single-neighbour checks follow the same pattern: one cell, one brick destroyed, one
        // score step.
        Vector2 top = ballPos + new Vector2(0, 1);

        if (GetTransformAtGridPosition(top) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)top.x, (int)top.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o phai
    public bool CheckCollisionVsRight(Vector2 ballPos)
    {
        Vector2 right = ballPos + new Vector2(1, 0);

        if (GetTransformAtGridPosition(right) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)right.x, (int)right.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o trên phải (Top Right)
    public bool CheckCollisionVsTopRight(Vector2 ballPos)
    {
        // Diagonal cell one right and one up, e.g. ball at (4, 10) tests (5, 11).
        Vector2 topRight = ballPos + new Vector2(1, 1);

        if (GetTransformAtGridPosition(topRight) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)topRight.x, (int)topRight.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o goc (Top Left)
    public bool CheckCollisionVsTopAndLeft(Vector2 ballPos)
    {
        Vector2 top = ballPos + new Vector2(0, 1);
        Vector2 left = ballPos + new Vector2(-1, 0);

        if ((GetTransformAtGridPosition(top) != null) && (GetTransformAtGridPosition(left) != null))
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            //xóa cả hai brick cùng lúc
            DestroyImmediate(grid[(int)top.x, (int)top.y].gameObject);
            DestroyImmediate(grid[(int)left.x, (int)left.y].gameObject);

            UpdateScore();
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o trái
    public bool CheckCollisionVsLeft(Vector2 ballPos)
    {
        // Cell one to the left, e.g. ball at (0, 7) tests x = -1, which GetTransformAtGridPosition
        // reports as empty.
        Vector2 left = ballPos + new Vector2(-1, 0);

        if (GetTransformAtGridPosition(left) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)left.x, (int)left.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o trên trái (Top Left)
    public bool CheckCollisionVsTopLeft(Vector2 ballPos)
    {
        // Diagonal one left and one up, e.g. ball at (4, 10) tests (3, 11).
        Vector2 topLeft = ballPos + new Vector2(-1, 1);

        if (GetTransformAtGridPosition(topLeft) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)topLeft.x, (int)topLeft.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }


    //check neu Ball va cham voi Brick o goc (Bottom Right)
    public bool CheckCollisionVsBottomAndRight(Vector2 ballPos)
    {
        // Same corner rule as the top checks, mirrored downward: bottom and right must both be
        // filled.
        Vector2 bottom = ballPos + new Vector2(0, -1);
        Vector2 right = ballPos + new Vector2(1, 0);

        if ((GetTransformAtGridPosition(bottom) != null) && (GetTransformAtGridPosition(right) != null))
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            //xóa cả hai brick cùng lúc
            DestroyImmediate(grid[(int)bottom.x, (int)bottom.y].gameObject);
            DestroyImmediate(grid[(int)right.x, (int)right.y].gameObject);

            UpdateScore();
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }



    //check neu Ball va cham voi Brick o dưới
    public bool CheckCollisionVsBottom(Vector2 ballPos)
    {
        // Cell directly below; from row 0 this is y = -1 and counts as empty.
        Vector2 bottom = ballPos + new Vector2(0, -1);

        if (GetTransformAtGridPosition(bottom) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)bottom.x, (int)bottom.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o dưới phải (Bottom Right)
    public bool CheckCollisionVsBottomRight(Vector2 ballPos)
    {
        // Diagonal one right and one down, e.g. ball at (4, 10) tests (5, 9).
        Vector2 bottomRight = ballPos + new Vector2(1, -1);

        if (GetTransformAtGridPosition(bottomRight) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)bottomRight.x, (int)bottomRight.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o goc (Bottom Left)
    public bool CheckCollisionVsBottomAndLeft(Vector2 ballPos)
    {
        // Corner rule for bottom and left; both bricks go and the score rises twice.
        Vector2 bottom = ballPos + new Vector2(0, -1);
        Vector2 left = ballPos + new Vector2(-1, 0);

        if ((GetTransformAtGridPosition(bottom) != null) && (GetTransformAtGridPosition(left) != null))
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            //xóa cả hai brick cùng lúc
            DestroyImmediate(grid[(int)bottom.x, (int)bottom.y].gameObject);
            DestroyImmediate(grid[(int)left.x, (int)left.y].gameObject);

            UpdateScore();
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //check neu Ball va cham voi Brick o dưới trái (Bottom Left)
    public bool CheckCollisionVsBottomLeft(Vector2 ballPos)
    {
        // Diagonal one left and one down, e.g. ball at (4, 10) tests (3, 9).
        Vector2 bottomLeft = ballPos + new Vector2(-1, -1);

        if (GetTransformAtGridPosition(bottomLeft) != null)
        {
            Singleton<AudioManager>.Instance.PlayExpolosionEnemy();

            DestroyImmediate(grid[(int)bottomLeft.x, (int)bottomLeft.y].gameObject);
            UpdateScore();

            if (obstacle.transform.childCount == 0)
            {
                LevelSpeedUp();
            }

            return true;
        }

        return false;
    }

    //trả về giá trị của Transform tại điểm grid (pos)
    private Transform GetTransformAtGridPosition(Vector2 pos)
    {
        // Any cell off the grid returns null, so walls and the area past the top read as empty and
        // the array is never indexed out of range, e.g. x = 10 or y = 20.
        if (pos.y >= gridHeight)
        {
            return null;
        }
        else if (pos.y < 0)
        {
            return null;
        }

        if (pos.x < 0)
        {
            return null;
        }
        else if (pos.x >= gridWidth)
        {
            return null;
        }

        return grid[(int)pos.x, (int)pos.y];
    }

    public void RacketMissBall()
    {
        // Runs as a coroutine so the 1.2 s explosion delay does not block the frame.
        StartCoroutine(RacketMissBallProcess());
    }

    IEnumerator RacketMissBallProcess()
    {
        // Stops racket input during the miss; the racket is destroyed later by ResetAllObj in both
        // outcomes, so it is never re-enabled here.
        racketPlayer.GetComponent<RacketPlayer>().enabled = false;

        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();

        ShowDestroyBallEffect(ball.transform.position);

        // Same duration as the explosion effect's lifetime set in ShowDestroyBallEffect.
        yield return new WaitForSeconds(1.2f);

        // Starting from 4, the fourth miss brings health to 0 and ends the game.
        healthPlayer -= 1;
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(healthPlayer);

        if (healthPlayer == 0)
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            Singleton<GUIManager>.Instance.ShowFinishMenu();
            continuePlay = false;

            FinishGame();
        }
        else
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();

            // Must be set before ResetAllObj so the obstacle is hidden rather than destroyed and
            // the grid keeps its surviving bricks; StartGame runs again after timeShowingGridEnd.
            continuePlay = true;

            ResetAllObj();
            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));


        }
    }

    void ShowDestroyBallEffect(Vector2 pos)
    {
        // Rounded x is clamped to 1..7 and y fixed at 2, e.g. a ball at x 9.2 rounds to 9 and
        // shows the effect at (7, 2).
        pos = FunctionLibrary.Round(pos);

        if (pos.x <= 1)
        {
            pos.x = 1;
        }

        if (pos.x >= (gridWidth - 3))
        {
            pos.x = (gridWidth - 3);
        }

        pos.y = 2;

        GameObject breakEffect = Instantiate(destroyBallEffectPrefab, pos, Quaternion.identity);
        Destroy(breakEffect, 1.2f);
    }

    private void UpdateScore()
    {
        // Each brick is worth 100 plus 10 per speed step above 1, e.g. speed 3 gives 120.
        currentScore += scoreBreak1Brick + ((SaveManager.speed - 1) * 10);
        Singleton<GUIManager>.Instance.UpdateScore(currentScore);

        // Once past the old record, every further brick saves the file, refreshes the GUI and
        // posts to the leaderboard again.
        if (currentScore > SaveManager.highScoreBrickBreaker)
        {
            SaveManager.highScoreBrickBreaker = currentScore;
            SaveManager.SaveFile();
            Singleton<GUIManager>.Instance.UpdateGUI();
            Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, FunctionLibrary.leaderboard_brickbreaker);

        }
    }

    private void LevelSpeedUp()
    {
        // Cleared level: continuePlay false makes ResetAllObj destroy the empty obstacle and clear
        // the grid, so StartGame spawns the next level's prefab.
        continuePlay = false;

        ResetAllObj();

        Singleton<GUIManager>.Instance.ShowGridWin();

        // Level 10 wraps to level 1 and raises speed by one up to 10, e.g. level 10 at speed 4
        // becomes level 1 at speed 5; at speed 10 the level still wraps but there is no speed
        // notification or win sound.
        if (SaveManager.level == 10)
        {
            SaveManager.level = 1;

            if (SaveManager.speed < 10)
            {
                Singleton<GUIManager>.Instance.BoyAction();
                SaveManager.speed += 1;
                Singleton<GUIManager>.Instance.UpgradeSpeedNotification();

                Singleton<AudioManager>.Instance.GameWin();
            }
        }
        else
        {
            Singleton<GUIManager>.Instance.BoyAction();
            SaveManager.level += 1;
            Singleton<GUIManager>.Instance.UpgradeLevelNotification();

            Singleton<AudioManager>.Instance.GameWin();
        }

        // Saves the new level and speed before StartGame is called again after timeShowingGridWin.
        SaveManager.ChangeGamesSetting();
        Singleton<GUIManager>.Instance.UpdateGUI();
        StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridWin));
    }

    private void ResetAllObj()
    {
        // The next ball rests on the racket again until StartMoveBallFast launches it.
        firstPlay = true;

        if (racketPlayer != null)
        {
            Destroy(racketPlayer);
        }

        if (ball != null)
        {
            Destroy(ball);
        }

        if (!continuePlay)
        {
            if (obstacle != null)
            {
                Destroy(obstacle);
            }

            // Clears every cell so no reference from the destroyed obstacle survives into the next
            // level.
            for (int i = 0; i < gridHeight; ++i)
            {
                for (int j = 0; j < gridWidth; ++j)
                {
                    grid[j, i] = null;
                }
            }
        }
        else
        {
            // Hidden rather than destroyed, so grid entries for the remaining bricks stay valid
            // when StartGame re-shows it.
            obstacle.SetActive(false);
        }
    }


    public void FinishGame()
    {
        // continuePlay is cleared before ResetAllObj so the obstacle is destroyed, and
        // StopAllCoroutines cancels any pending restart or EndMoveWithRacket.
        continuePlay = false;

        StopAllCoroutines();

        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);

        healthPlayer = 4;

        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);

        ResetAllObj();

        Singleton<GameManager>.Instance.FinishGame();
    }

    public void CheckCollisionWhenMoveRight()
    {
        // Acts only while the racket moves right and one of its parts shares the ball's column.
        if (racketPlayer.GetComponent<RacketPlayer>().racketPlayerStatus == RacketPlayerStatus.MoveRight
                    && CheckCollisionRacket())
        {
            // racket player đang di chuyển sang phải
            if ((int)ball.transform.position.y == 1 && !firstPlay)
            {
                // Halts the ball controller so the ball stops moving on its own;
                // ChangeBallHorizontalPos then moves it because moveWithRacket is set.
                ball.GetComponent<BallController>().StopAllCoroutines();
                ball.GetComponent<BallController>().enabled = false;

                // cho bóng di chuyển cùng vợt + cho phép lưu giá trị newBallDirection
                moveWithRacket = true;
                // A right-moving racket sends the ball off to the upper right when it is released.
                newBallDirection = BallDirection.TopRight;

                // khi vợt đỡ bóng sau một khoảng ngắn thì ngưng di chuyển cùng vợt
                StartCoroutine(EndMoveWithRacket());
            }
        }
    }

    public void CheckCollisionWhenMoveLeft()
    {
        if (racketPlayer.GetComponent<RacketPlayer>().racketPlayerStatus == RacketPlayerStatus.MoveLeft
            && CheckCollisionRacket())
        {
            // racket player đang di chuyển sang trái
            if ((int)ball.transform.position.y == 1 && !firstPlay)
            {
                ball.GetComponent<BallController>().StopAllCoroutines();
                ball.GetComponent<BallController>().enabled = false;

                // cho bóng di chuyển cùng vợt + cho phép lưu giá trị newBallDirection
                moveWithRacket = true;
                // A left-moving racket sends the ball off to the upper left when it is released.
                newBallDirection = BallDirection.TopLeft;

                // khi vợt đỡ bóng sau một khoảng ngắn thì ngưng di chuyển cùng vợt
                StartCoroutine(EndMoveWithRacket());
            }
        }
    }

    public void StartMoveRight()
    {
        if (racketPlayer)
        {
            // Status is set first because CheckCollisionWhenMoveRight reads it.
            racketPlayer.GetComponent<RacketPlayer>().racketPlayerStatus = RacketPlayerStatus.MoveRight;
            CheckCollisionWhenMoveRight();
        }
    }

    public void StartMoveLeft()
    {
        if (racketPlayer)
        {
            racketPlayer.GetComponent<RacketPlayer>().racketPlayerStatus = RacketPlayerStatus.MoveLeft;
            CheckCollisionWhenMoveLeft();
        }
    }

    public void EndMove()
    {
        if (racketPlayer)
        {
            // Releasing the button while carrying the ball on row 1 launches it at once with
            // newBallDirection; otherwise EndMoveWithRacket releases it later.
            racketPlayer.GetComponent<RacketPlayer>().racketPlayerStatus = RacketPlayerStatus.EndMove;

            if (CheckCollisionRacket())
            {
                if ((int)ball.transform.position.y == 1 && moveWithRacket && !firstPlay)
                {
                    moveWithRacket = false;
                    ball.GetComponent<BallController>().enabled = true;

                    ball.GetComponent<BallController>().direction = newBallDirection;
                    ball.GetComponent<BallController>().Move();
                }
            }
        }
    }

    IEnumerator EndMoveWithRacket()
    {
        // After 0.175 s the ball is released unless EndMove already did so; the moveWithRacket
        // check keeps Move from being called twice.
        yield return new WaitForSeconds(0.175f);

        if (moveWithRacket)
        {
            moveWithRacket = false;
            ball.GetComponent<BallController>().enabled = true;

            ball.GetComponent<BallController>().direction = newBallDirection;
            ball.GetComponent<BallController>().Move();
        }
    }

    public void StartMoveBallFast()
    {
        if (racketPlayer)
        {
            // The first press launches the resting ball to the upper right and switches to fast
            // timing; later presses only switch the timing.
            if (firstPlay)
            {
                firstPlay = false;

                ball.GetComponent<BallController>().direction = BallDirection.TopRight;
                ball.GetComponent<BallController>().Move();

                timeMoveBall = SaveManager.timeMoveBallFast;
            }
            else
            {
                timeMoveBall = SaveManager.timeMoveBallFast;
            }
        }
    }

    public void EndMoveBallFast()
    {
        if (racketPlayer)
        {
            // Holding ends: the ball steps at the normal interval again.
            timeMoveBall = SaveManager.timeMoveBall;
        }
    }
}
