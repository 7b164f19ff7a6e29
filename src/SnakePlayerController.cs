/*
 * Drives one snake head from per-frame input state: snakePlayerStatus holds the direction
 * requested by held input, set by SnakeManager, and currentSnakePlayerStatus holds the direction
 * last taken. Each frame a step is taken when a direction is held, or when the automatic move time
 * has passed since the last step. Every step goes through SnakeManager.RePositionSnake with a unit
 * offset. A step straight back against the current direction is refused.
 */
using UnityEngine;

public class SnakePlayerController : MonoBehaviour
{
    public SnakePlayerStatus snakePlayerStatus;
    public SnakePlayerStatus currentSnakePlayerStatus;

    /// <summary>
    /// Only EndMove sets this back to true, so switching held direction without a release makes the
    /// new direction wait for the timer too.
    /// </summary>
    private bool moveImmediate = true;
    private float moveTimer = 0f;
    /// <summary>
    /// Time of the last step of any kind; it starts at 0, so the first automatic step can come on
    /// the first frame once Time.time reaches snakeRateMoveTimer.
    /// </summary>
    private float fall = 0f;

    private float timePlayMoveAudio = 0f;

    /// <summary>
    /// Only the requested direction is reset here; currentSnakePlayerStatus, set by SnakeManager
    /// right after spawning and before Start runs, keeps the opening direction.
    /// </summary>
    void Start()
    {
        snakePlayerStatus = SnakePlayerStatus.Idle;
    }

    void Update()
    {
        CheckUserInput();
    }

    void CheckUserInput()
    {
        // EndMove is a one-frame signal: it returns the head to automatic movement and rearms the
        // immediate first step for the next press.
        if (snakePlayerStatus == SnakePlayerStatus.EndMove)
        {
            snakePlayerStatus = SnakePlayerStatus.Idle;
            moveImmediate = true;
            moveTimer = 0f;
        }

        //Move right
        if (snakePlayerStatus == SnakePlayerStatus.MoveRight || (Time.time - fall >= SaveManager.snakeRateMoveTimer && currentSnakePlayerStatus == SnakePlayerStatus.MoveRight))
        {
            // The four checks are separate ifs, so an automatic step in the current direction and
            // a held step in another direction can both run in the same frame.
            if (currentSnakePlayerStatus != SnakePlayerStatus.MoveLeft)
            {
                MoveRight();

                // The move sound plays at most once every 0.2 seconds, however fast the steps
                // come.
                if (Time.time - timePlayMoveAudio >= 0.2f)
                {
                    Singleton<AudioManager>.Instance.PlayMove();
                    timePlayMoveAudio = Time.time;
                }
            }
        }

        //Move left
        if (snakePlayerStatus == SnakePlayerStatus.MoveLeft || (Time.time - fall >= SaveManager.snakeRateMoveTimer && currentSnakePlayerStatus == SnakePlayerStatus.MoveLeft))
        {
            if (currentSnakePlayerStatus != SnakePlayerStatus.MoveRight)
            {
                MoveLeft();

                if (Time.time - timePlayMoveAudio >= 0.2f)
                {
                    Singleton<AudioManager>.Instance.PlayMove();
                    timePlayMoveAudio = Time.time;
                }
            }
        }

        //Move up
        if (snakePlayerStatus == SnakePlayerStatus.MoveUp || (Time.time - fall >= SaveManager.snakeRateMoveTimer && currentSnakePlayerStatus == SnakePlayerStatus.MoveUp))
        {
            if (currentSnakePlayerStatus != SnakePlayerStatus.MoveDown)
            {
                MoveUp();

                if (Time.time - timePlayMoveAudio >= 0.2f)
                {
                    Singleton<AudioManager>.Instance.PlayMove();
                    timePlayMoveAudio = Time.time;
                }
            }
        }

        //Move down
        if (snakePlayerStatus == SnakePlayerStatus.MoveDown || (Time.time - fall >= SaveManager.snakeRateMoveTimer && currentSnakePlayerStatus == SnakePlayerStatus.MoveDown))
        {
            if (currentSnakePlayerStatus != SnakePlayerStatus.MoveUp)
            {
                MoveDown();

                if (Time.time - timePlayMoveAudio >= 0.2f)
                {
                    Singleton<AudioManager>.Instance.PlayMove();
                    timePlayMoveAudio = Time.time;
                }
            }
        }
    }

    void MoveRight()
    {
        // The first step after a press happens at once; later held steps wait until moveTimer
        // reaches tankPlayerRateMoveTimer. An automatic step, with this way not held, never waits.
        if (!moveImmediate && snakePlayerStatus == SnakePlayerStatus.MoveRight)
        {
            if (moveTimer < SaveManager.tankPlayerRateMoveTimer)
            {
                moveTimer += Time.deltaTime;
                return;
            }
        }
        else if (snakePlayerStatus == SnakePlayerStatus.MoveRight)
        {
            moveImmediate = false;
        }
        moveTimer = 0f;

        currentSnakePlayerStatus = SnakePlayerStatus.MoveRight;
        Singleton<SnakeManager>.Instance.RePositionSnake(new Vector3(1f, 0f, 0f));

        // Resetting fall after every step means the automatic move time is counted from the latest
        // step, whether held or automatic.
        fall = Time.time;
    }

    void MoveLeft()
    {
        if (!moveImmediate && snakePlayerStatus == SnakePlayerStatus.MoveLeft)
        {
            if (moveTimer < SaveManager.tankPlayerRateMoveTimer)
            {
                moveTimer += Time.deltaTime;
                return;
            }
        }
        else if (snakePlayerStatus == SnakePlayerStatus.MoveLeft)
        {
            moveImmediate = false;
        }
        moveTimer = 0f;

        currentSnakePlayerStatus = SnakePlayerStatus.MoveLeft;
        Singleton<SnakeManager>.Instance.RePositionSnake(new Vector3(-1f, 0f, 0f));

        fall = Time.time;
    }

    void MoveUp()
    {
        if (!moveImmediate && snakePlayerStatus == SnakePlayerStatus.MoveUp)
        {
            if (moveTimer < SaveManager.tankPlayerRateMoveTimer)
            {
                moveTimer += Time.deltaTime;
                return;
            }
        }
        else if (snakePlayerStatus == SnakePlayerStatus.MoveUp)
        {
            moveImmediate = false;
        }
        moveTimer = 0f;

        currentSnakePlayerStatus = SnakePlayerStatus.MoveUp;
        Singleton<SnakeManager>.Instance.RePositionSnake(new Vector3(0f, 1f, 0f));

        fall = Time.time;
    }

    void MoveDown()
    {
        if (!moveImmediate && snakePlayerStatus == SnakePlayerStatus.MoveDown)
        {
            if (moveTimer < SaveManager.tankPlayerRateMoveTimer)
            {
                moveTimer += Time.deltaTime;
                return;
            }
        }
        else if (snakePlayerStatus == SnakePlayerStatus.MoveDown)
        {
            moveImmediate = false;
        }
        moveTimer = 0f;

        currentSnakePlayerStatus = SnakePlayerStatus.MoveDown;
        Singleton<SnakeManager>.Instance.RePositionSnake(new Vector3(0f, -1f, 0f));

        fall = Time.time;
    }
}
