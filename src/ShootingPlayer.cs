/*
 * Moves the shooter along a ten-column row and fires bullets, driven each frame by the arrow and B
 * keys or by status fields that other code can set. A press moves or fires at once; holding
 * repeats the move every 0.1 seconds and the fire every half waitFireTimer. Each bullet spawns one
 * cell above, joins the manager's list, and starts moving up.
 */
using UnityEngine;

public class ShootingPlayer : MonoBehaviour
{
	public ShootingPlayerMoveStatus shootingPlayerMoveStatus;

	public ShootingPlayerFireStatus shootingPlayerFireStatus;

	public GameObject bulletPrefab;

	private float horizontalButtonDownTimer;

	private float fireTimer;

	private float timerBetween2Bullet;

	private bool moveImmediateHorizontal = true;

	private float waitButtonDownTimer = 0.1f;

	private bool fireImmediate = true;

	private void Start()
	{
		// Starting the gap at a full interval lets the very first shot fire at once.
		timerBetween2Bullet = SaveManager.waitFireTimer / 2f;
		shootingPlayerMoveStatus = ShootingPlayerMoveStatus.Idle;
	}

	private void Update()
	{
		CheckUserInput();
	}

	private void CheckUserInput()
	{
		// Releasing resets the repeat state, so the next press moves immediately instead of
		// waiting out the delay.
		if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow) || shootingPlayerMoveStatus == ShootingPlayerMoveStatus.EndMoveHorizontal)
		{
			shootingPlayerMoveStatus = ShootingPlayerMoveStatus.Idle;
			moveImmediateHorizontal = true;
			horizontalButtonDownTimer = 0f;
		}
		if (Input.GetKey(KeyCode.RightArrow) || shootingPlayerMoveStatus == ShootingPlayerMoveStatus.MoveRight)
		{
			MoveRight();
		}
		if (Input.GetKey(KeyCode.LeftArrow) || shootingPlayerMoveStatus == ShootingPlayerMoveStatus.MoveLeft)
		{
			MoveLeft();
		}
		if (Input.GetKeyUp(KeyCode.B) || shootingPlayerFireStatus == ShootingPlayerFireStatus.EndFire)
		{
			shootingPlayerFireStatus = ShootingPlayerFireStatus.Idle;
			fireImmediate = true;
			fireTimer = 0f;
		}
		if (Input.GetKey(KeyCode.B) || shootingPlayerFireStatus == ShootingPlayerFireStatus.StartFire)
		{
			Fire();
		}
		// The gap keeps counting every frame, so separate quick presses still stay at least half
		// waitFireTimer apart; a waitFireTimer of 0.4 gives 0.2 seconds.
		timerBetween2Bullet += Time.deltaTime;
	}

	private void MoveRight()
	{
		if (!moveImmediateHorizontal)
		{
			// After the first step, the move repeats once the held time passes 0.1 seconds, after
			// which the count restarts from zero.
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
		horizontalButtonDownTimer = 0f;
		transform.position += new Vector3(1f, 0f);
		// The move is undone when it would leave columns 0 to 9.
		if (!CheckIsValidPosition())
		{
			transform.position += new Vector3(-1f, 0f);
		}
	}

	private void MoveLeft()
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
		horizontalButtonDownTimer = 0f;
		transform.position += new Vector3(-1f, 0f);
		if (!CheckIsValidPosition())
		{
			transform.position += new Vector3(1f, 0f);
		}
	}

	private void Fire()
	{
		if (!fireImmediate)
		{
			if (fireTimer < SaveManager.waitFireTimer / 2f)
			{
				fireTimer += Time.deltaTime;
				return;
			}
		}
		else
		{
			fireImmediate = false;
		}
		fireTimer = 0f;
		if (!(timerBetween2Bullet < SaveManager.waitFireTimer / 2f))
		{
			GameObject bullet = Instantiate(bulletPrefab, transform.position + new Vector3(0f, 1f), Quaternion.identity);
			Singleton<ShootingPlayersManager>.Instance.listBulletClone.Add(bullet);
			bullet.GetComponent<BulletShootingPlayer>().Move(new Vector3(0f, 1f));
			Singleton<AudioManager>.Instance.PlayExpolosionEnemy();
			timerBetween2Bullet = 0f;
		}
	}

	private bool CheckIsValidPosition()
	{
		if ((int)transform.position.x < 0 || (int)transform.position.x >= 10)
		{
			return false;
		}
		return true;
	}
}
