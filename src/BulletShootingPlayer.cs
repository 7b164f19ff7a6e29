/*
 * Moves a bullet one offset step at a time through the shooting manager's grid. If the new cell
 * holds another transform, the bullet is dropped from the manager's list, the score is updated,
 * and both objects are destroyed. On an empty cell it checks for a bullet collision, waits, and
 * steps again. Off the grid it removes and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletShootingPlayer : MonoBehaviour
{
	public void Move(Vector3 directionOffset)
	{
		StartCoroutine(MoveProcess(directionOffset));
	}

	private IEnumerator MoveProcess(Vector3 directionOffset)
	{
		transform.position += directionOffset;
		if (Singleton<ShootingPlayersManager>.Instance.CheckIsValidPosition(transform))
		{
			if (Singleton<ShootingPlayersManager>.Instance.GetTransformAtGridPosition(transform.position) != null)
			{
				Transform tr = Singleton<ShootingPlayersManager>.Instance.GetTransformAtGridPosition(transform.position);
				if (tr != transform)
				{
					Singleton<ShootingPlayersManager>.Instance.listBulletClone.Remove(gameObject);
					Singleton<ShootingPlayersManager>.Instance.UpdateScore();
					Destroy(tr.gameObject);
					Destroy(gameObject);
				}
			}
			else
			{
				Singleton<ShootingPlayersManager>.Instance.CheckCollision2Bullet(gameObject);
				// Each step waits a tenth of the stored timer, so a value of 0.5 gives 0.05
				// seconds per cell.
				yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer / 10f);
				// Each step starts a fresh coroutine rather than looping, so the chain ends only
				// on a hit or on leaving the grid.
				Move(directionOffset);
			}
		}
		else
		{
			Singleton<ShootingPlayersManager>.Instance.listBulletClone.Remove(gameObject);
			Destroy(gameObject);
		}
	}
}
