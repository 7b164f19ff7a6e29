/*
 * Moves a player bullet across the tank grid one cell per step, with each step run as a new
 * coroutine. MoveProcess shifts the bullet and destroys it if it left the grid or hit a target or
 * another bullet. Otherwise it records the new cell with TankManager, waits the player bullet
 * interval and re-enters through Move. Move checks the moveBullet flag again before each step. The
 * targets come from TankManager's boss or normal enemy checks, chosen by isFightWithBoss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletTankPlayerController : MonoBehaviour
{
    public void Move(Vector3 directionOffset)
    {
        // If bullet movement is switched off, the bullet is removed instead of being left frozen
        // in place.
        if (Singleton<TankManager>.Instance.moveBullet)
        {
            StartCoroutine(MoveProcess(directionOffset));
        }
        else
        {
            DestroyImmediate(transform.gameObject);
        }
    }

    IEnumerator MoveProcess(Vector3 directionOffset)
    {
        // The move comes first, so the collision tests apply to the destination cell, not to the
        // cell the bullet left.
        transform.position += directionOffset;
        if (Singleton<TankManager>.Instance.CheckBulletInsideGrid(transform.position))
        {
            if (Singleton<TankManager>.Instance.isFightWithBoss)
            {
                if (Singleton<TankManager>.Instance.BulletPlayerCollisionWithEnemyBoss(transform.position))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else if (Singleton<TankManager>.Instance.BulletCollisionWithOtherBullet(transform))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else
                {
                    // The grid is updated only after all tests pass, so a bullet is never recorded
                    // in a cell where it was destroyed.
                    Singleton<TankManager>.Instance.UpdateGridBullet(transform);
                    // The player bullet interval is separate from bulletEnemyRateMoveTimer, so
                    // player and enemy bullets can travel at different speeds.
                    yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer);
                    Move(directionOffset);
                }
            }
            else
            {
                if (Singleton<TankManager>.Instance.BulletPlayerCollisionWithEnemy(transform.position))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else if (Singleton<TankManager>.Instance.BulletCollisionWithOtherBullet(transform))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else
                {
                    Singleton<TankManager>.Instance.UpdateGridBullet(transform);
                    yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer);
                    Move(directionOffset);
                }
            }
        }
        else
        {
            DestroyImmediate(transform.gameObject);
        }
    }
}
