/*
 * Controls an enemy boss tank that wanders and shoots on two separate coroutine loops started in
 * Start. Move picks one direction and 2 to 4 steps, takes them at tankEnemyRateMoveTimer
 * intervals, and then starts over. Each step records the new position in TankManager's grid, or
 * undoes the step at the edges. Fire waits, spawns a bullet three cells below the boss and sends
 * it downward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankEnemyBossController : MonoBehaviour
{
    public GameObject bulletTankEnemyPrefab;
    void Start()
    {
        ControlMovement();
        ControlFire();
    }

    void ControlMovement()
    {
        StartCoroutine(Move());
    }

    IEnumerator Move()
    {
        int randomDirectionNumber = Random.Range(0, 2);
        // Random.Range with int arguments excludes the maximum, so this gives 2, 3 or 4 steps.
        int randomStep = Random.Range(2, 5);
        for (int i = 0; i < randomStep; i++)
        {
            if (randomDirectionNumber == 0)
            {
                MoveRight();
            }
            if (randomDirectionNumber == 1)
            {
                MoveLeft();
            }
            yield return new WaitForSeconds(SaveManager.tankEnemyRateMoveTimer);
        }
        ControlMovement();
    }

    void MoveRight()
    {
        transform.position += new Vector3(1, 0, 0);
        // Only x from 1 to 8 is accepted. A step from 8 to 9 is undone, and the grid is not
        // updated for it.
        if (transform.position.x < 9)
        {
            Singleton<TankManager>.Instance.UpdateGrid(transform);
        }
        else
        {
            transform.position += new Vector3(-1, 0, 0);
        }
    }

    void MoveLeft()
    {
        transform.position += new Vector3(-1, 0, 0);
        if (transform.position.x > 0)
        {
            Singleton<TankManager>.Instance.UpdateGrid(transform);
        }
        else
        {
            transform.position += new Vector3(1, 0, 0);
        }
    }

    void ControlFire()
    {
        StartCoroutine(Fire());
    }
    IEnumerator Fire()
    {
        // Both arguments are ints, so the integer overload is used and the wait is always 1
        // second.
        float randomTimerBetween2Bullet = Random.Range(1, 2);
        yield return new WaitForSeconds(randomTimerBetween2Bullet);
        // The bullet spawns three cells below the boss and moves down one cell per step.
        GameObject bulletTankEnemy = Instantiate(bulletTankEnemyPrefab, transform.position + new Vector3(0, -3, 0), Quaternion.identity);
        bulletTankEnemy.GetComponent<BulletTankEnemyController>().Move(new Vector3(0, -1, 0));
        ControlFire();
    }
}
