/*
 * Moves an enemy bullet across the tank grid one cell per step, with each step run as a new
 * coroutine. Move reads TankManager's moveBullet flag and either starts MoveProcess or removes the
 * bullet. MoveProcess shifts the bullet, then asks TankManager whether it left the grid or hit
 * something; on any hit the bullet is destroyed at once. Otherwise it registers its new cell,
 * waits the enemy bullet interval and calls Move again. In a boss fight the player test is the
 * horizontal variant and enemy hits are not checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletTankEnemyController : MonoBehaviour
{
    public void Move(Vector3 directionOffset)
    {
        // Because each step goes back through Move, clearing moveBullet stops every bullet at its
        // next step.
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
        // The position changes before any test, so every check sees the new cell: with offset
        // (0,-1,0) a bullet at y=5 is tested at y=4.
        transform.position += directionOffset;
        if (Singleton<TankManager>.Instance.CheckBulletInsideGrid(transform.position))
        {
            if (Singleton<TankManager>.Instance.isFightWithBoss)
            {
                if (Singleton<TankManager>.Instance.BulletEnemyCollisionWithPlayerHorizontal(transform.position))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else if (Singleton<TankManager>.Instance.BulletCollisionWithOtherBullet(transform))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else
                {
                    // A bullet reaches this line only after passing every test, so a bullet
                    // destroyed on this step is not recorded at its new cell.
                    Singleton<TankManager>.Instance.UpdateGridBullet(transform);
                    yield return new WaitForSeconds(SaveManager.bulletEnemyRateMoveTimer);
                    Move(directionOffset);
                }
            }
            else
            {
                // Outside a boss fight the player, the enemies and other bullets are each checked
                // in turn, and the first hit ends the bullet.
                if (Singleton<TankManager>.Instance.BulletEnemyCollisionWithPlayer(transform.position))
                {
                    DestroyImmediate(transform.gameObject);
                }
                else if (Singleton<TankManager>.Instance.BulletEnemyCollisionWithEnemy(transform.position))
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
                    yield return new WaitForSeconds(SaveManager.bulletEnemyRateMoveTimer);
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
