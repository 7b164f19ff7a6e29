/*
 * Moves a bullet one offset per step through a chain of coroutines, holding still while the
 * manager clears a row, until the manager reports its position invalid. It then drops one unit in
 * y, or two if another transform already fills that cell. After that it records itself in the
 * manager's grid, leaves the clone list, has its row checked for completion, calls the manager's
 * collision-warning check and disables itself.
 */
using UnityEngine;
using System.Collections;

public class BulletSupplementShooting : MonoBehaviour
{
    public void Move(Vector3 directionOffset)
    {
        StartCoroutine(MoveProcess(directionOffset));
    }

    IEnumerator MoveProcess(Vector3 directionOffset)
    {
        if (!Singleton<SupplementShootingManager>.Instance.isClearingRow)
        {
            transform.position += directionOffset;

            if (Singleton<SupplementShootingManager>.Instance.CheckIsValidPosition(transform))
            {
                // Each step waits a tenth of the bullet move time, then starts a fresh coroutine
                // through Move instead of looping.
                yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer / 10);
                Move(directionOffset);
            }
            else
            {
                transform.position += new Vector3(0, -1, 0);

                //Check to not to collision when overlap
                if (Singleton<SupplementShootingManager>.Instance.GetTransformAtGridPosition(transform.position) != null
                    && Singleton<SupplementShootingManager>.Instance.GetTransformAtGridPosition(transform.position) != transform)
                {
                    transform.position += new Vector3(0, -1, 0);
                }

                Singleton<SupplementShootingManager>.Instance.UpdateGrid(transform);

                Singleton<SupplementShootingManager>.Instance.listBulletClone.Remove(gameObject);

                Singleton<SupplementShootingManager>.Instance.CheckFullRow(Mathf.RoundToInt(transform.position.y));

                Singleton<SupplementShootingManager>.Instance.CheckWarningCollisionvsPlayer();

                //Disable controller
                enabled = false;
            }
        }
        else
        {
            yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer / 10);
            Move(directionOffset);
        }
    }
}
