/*
 * Moves a brick breaker racket one grid column at a time from the arrow keys, and moves the ball
 * with it through BrickBreakerManager. Any step that puts a child block outside columns 0 to 9 is
 * undone. The first press moves at once; while a key is held, later steps wait until enough frame
 * time adds up. Each frame, Update reads input and then asks the manager for right and left
 * collision checks.
 */
using UnityEngine;

public enum RacketPlayerStatus
{
    Idle,
    MoveRight,
    MoveLeft,
    EndMove
}

public class RacketPlayer : MonoBehaviour
{
    public RacketPlayerStatus racketPlayerStatus;

    public Transform leftEdge;
    public Transform rightEdge;

    float buttonDownTimer = 0;
    bool moveImmediateHorizontal = true;
    float waitButtonDownTimer = 0.08f;

    void Start()
    {
        racketPlayerStatus = RacketPlayerStatus.Idle;
    }
    // Update is called once per frame
    void Update()
    {
        CheckUserInput();
        Singleton<BrickBreakerManager>.Instance.CheckCollisionWhenMoveRight();
        Singleton<BrickBreakerManager>.Instance.CheckCollisionWhenMoveLeft();
    }

    void CheckUserInput()
    {
        // Releasing either arrow, or an EndMove status set elsewhere, returns to Idle and re-arms
        // the immediate first step.
        if(Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || racketPlayerStatus == RacketPlayerStatus.EndMove)
        {
            racketPlayerStatus = RacketPlayerStatus.Idle;
            moveImmediateHorizontal = true;
            buttonDownTimer = 0;
        }
        // A MoveRight status set elsewhere also triggers a step. If both arrows are held, the
        // right and left branches both run in the same frame.
        if (Input.GetKey(KeyCode.RightArrow) || racketPlayerStatus == RacketPlayerStatus.MoveRight)
        {
            racketPlayerStatus = RacketPlayerStatus.MoveRight;
            MoveRight();
        }
        if (Input.GetKey(KeyCode.LeftArrow) || racketPlayerStatus == RacketPlayerStatus.MoveLeft)
        {
            racketPlayerStatus = RacketPlayerStatus.MoveLeft;
            MoveLeft();
        }

    }


    void MoveRight()
    {
        // After the first step, steps repeat only once buttonDownTimer has summed at least 0.08 s
        // of frame time. The timer then resets to zero.
        if(!moveImmediateHorizontal)
        {
            if (buttonDownTimer < waitButtonDownTimer)
            {
                buttonDownTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = false;
        }

        buttonDownTimer = 0;
        transform.position += new Vector3(1, 0, 0);

        Singleton<BrickBreakerManager>.Instance.ChangeBallHorizontalPos(1);

        // A blocked step is reverted for both racket and ball, and the status drops to Idle, so no
        // move sound plays.
        if(!CheckIsValidPosition())
        {
            racketPlayerStatus = RacketPlayerStatus.Idle;
            transform.position += new Vector3(-1, 0, 0);
            Singleton<BrickBreakerManager>.Instance.ChangeBallHorizontalPos(-1);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlayMove();
        }

    }

    void MoveLeft()
    {
        if (!moveImmediateHorizontal)
        {
            if (buttonDownTimer < waitButtonDownTimer)
            {
                buttonDownTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = false;
        }

        buttonDownTimer = 0;
        transform.position += new Vector3(-1, 0, 0);

        Singleton<BrickBreakerManager>.Instance.ChangeBallHorizontalPos(-1);

        if (!CheckIsValidPosition())
        {
            racketPlayerStatus = RacketPlayerStatus.Idle;
            transform.position += new Vector3(1, 0, 0);
            Singleton<BrickBreakerManager>.Instance.ChangeBallHorizontalPos(1);
        }
        else
        {
            Singleton<AudioManager>.Instance.PlayMove();
        }
    }

    bool CheckIsValidPosition()
    {
        // Only the first four children are checked, and each must truncate to a column from 0 to
        // 9.
        for (int i = 0; i < 4; i++)
        {
            int posX = (int)transform.GetChild(i).position.x;
            if(posX >= 0 && posX <= 9)
            {
                continue;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
}
