/*
 * Controls the player ship in the shooting game each frame, taking input from the arrow keys and B
 * or from status fields set by SupplementShootingManager's button methods. A press moves one
 * column at once, and holding the key repeats the move every waitButtonDownTimer seconds. Firing
 * works the same way, repeating at half of SaveManager.waitFireTimer, with a separate minimum gap
 * since the last bullet. Each new bullet is added to the manager's listBulletClone and sent
 * upward.
 */
using UnityEngine;

public class SupplementShootingPlayer : MonoBehaviour
{
    public SupplementShootingPlayerMoveStatus supplementShootingPlayerMoveStatus;
    public SupplementShootingPlayerFireStatus supplementShootingPlayerFireStatus;
    public GameObject bulletPrefab;

    float horizontalButtonDownTimer;
    float fireTimer;
    bool moveImmediateHorizontal = true;

    float waitButtonDownTimer = 0.1f;
    float timerBetween2Bullet;
    bool fireImmediate = true;

    void Start()
    {
        // Starting at half the fire interval lets the first shot go out at once.
        timerBetween2Bullet = SaveManager.waitFireTimer / 2;
        supplementShootingPlayerMoveStatus = SupplementShootingPlayerMoveStatus.Idle;
    }
    void Update()
    {
        CheckUserInput();
    }
    void CheckUserInput()
    {
        // A release, or an EndMoveHorizontal status, sets the state back to Idle and re-arms the
        // immediate first step. The next press then moves without waiting.
        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || supplementShootingPlayerMoveStatus == SupplementShootingPlayerMoveStatus.EndMoveHorizontal)
        {
            supplementShootingPlayerMoveStatus = SupplementShootingPlayerMoveStatus.Idle;
            moveImmediateHorizontal = true;
            horizontalButtonDownTimer = 0;
        }
        // Right and left are tested separately, so with both held the ship steps right and then
        // left in the same frame.
        if (Input.GetKey(KeyCode.RightArrow) || supplementShootingPlayerMoveStatus == SupplementShootingPlayerMoveStatus.MoveRight)
        {
            MoveRight();
        }
        if (Input.GetKey(KeyCode.LeftArrow) || supplementShootingPlayerMoveStatus == SupplementShootingPlayerMoveStatus.MoveLeft)
        {
            MoveLeft();
        }

        if (Input.GetKeyUp(KeyCode.B) || supplementShootingPlayerFireStatus == SupplementShootingPlayerFireStatus.EndFire)
        {
            supplementShootingPlayerFireStatus = SupplementShootingPlayerFireStatus.Idle;
            fireImmediate = true;
            fireTimer = 0;
        }
        if (Input.GetKey(KeyCode.B) || supplementShootingPlayerFireStatus == SupplementShootingPlayerFireStatus.StartFire)
        {
            Fire();
        }

        timerBetween2Bullet += Time.deltaTime;
    }
    void MoveRight()
    {
        if (!moveImmediateHorizontal)
        {
            // While held, deltaTime builds up until it reaches 0.1 s. At 60 fps that is about six
            // frames between steps.
            if (horizontalButtonDownTimer < waitButtonDownTimer)
            {
                horizontalButtonDownTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = false;
        }

        horizontalButtonDownTimer = 0;
        // The ship moves first and then undoes the move if it left columns 0 to 9.
        transform.position += new Vector3(1, 0, 0);
        if (!CheckIsValidPosition())
        {
            transform.position += new Vector3(-1, 0, 0);
        }
    }

    void MoveLeft()
    {
        if (!moveImmediateHorizontal)
        {
            if (horizontalButtonDownTimer < waitButtonDownTimer)
            {
                horizontalButtonDownTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            moveImmediateHorizontal = false;
        }

        horizontalButtonDownTimer = 0;
        transform.position += new Vector3(-1, 0, 0);
        if (!CheckIsValidPosition())
        {
            transform.position += new Vector3(1, 0, 0);
        }
    }

    void Fire()
    {
        if (!fireImmediate)
        {
            if (fireTimer < (SaveManager.waitFireTimer / 2))
            {
                fireTimer += Time.deltaTime;
                return;
            }
        }
        else
        {
            fireImmediate = false;
        }

        fireTimer = 0;
        // This gap also applies to the first shot of a new press, so quick repeated taps cannot
        // fire faster than half of waitFireTimer.
        if (timerBetween2Bullet < (SaveManager.waitFireTimer / 2))
        {
            return;
        }

        // The bullet spawns at y + 1 only if the cell above that is empty and no row clear is
        // running.
        if (Singleton<SupplementShootingManager>.Instance.GetTransformAtGridPosition(transform.position + new Vector3(0, 2, 0)) == null && !Singleton<SupplementShootingManager>.Instance.isClearingRow)
        {
            GameObject bullet = Instantiate(bulletPrefab, transform.position + new Vector3(0, 1, 0), Quaternion.identity);
            Singleton<SupplementShootingManager>.Instance.listBulletClone.Add(bullet);
            bullet.GetComponent<BulletSupplementShooting>().Move(new Vector3(0, 1, 0));
            Singleton<AudioManager>.Instance.PlayMove();
            timerBetween2Bullet = 0;
        }

    }
    bool CheckIsValidPosition()
    {
        // Columns 0 to 9 are hardcoded here and match the manager's gridWidth of 10.
        if ((int)(transform.position.x) < 0 || (int)(transform.position.x) >= 10)
        {
            return false;
        }
        return true;
    }
}
