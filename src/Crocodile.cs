/*
 * Moves a row of crocodile segments one step at a time on a ten-column grid. Segments wrap at the
 * edges, and each move is reported to FrogManager for grid updates and frog collision checks. Each
 * step starts the next by restarting the coroutine, so movement repeats until FrogManager's
 * moveCrocodile flag is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Crocodile : MonoBehaviour
{
    float offsetTimeMove;


    void Start()
    {
        // A random extra delay, kept per instance, is added to every step interval.
        offsetTimeMove = Random.Range(0f, 0.2f);
    }

    public void Move(Vector3 directionOffset)
    {
        StartCoroutine(MoveProcess(directionOffset));
    }

    IEnumerator MoveProcess(Vector3 directionOffset)
    {
        if(Singleton<FrogManager>.Instance.moveCrocodile)
        {
            foreach (Transform child in transform)
            {
                child.position += directionOffset;

                // Wraps columns: a truncated x of 10 goes back to 0, and one of -1 goes to 9.
                if((int)child.position.x == 10)
                {
                    child.transform.position += new Vector3(-10, 0, 0);
                }

                if ((int)child.position.x == -1)
                {
                    child.transform.position += new Vector3(10, 0, 0);
                }

                Singleton<FrogManager>.Instance.UpdateGrid(child);

                if (Singleton<FrogManager>.Instance.CheckFrogCollisionVsCrocodile())
                {
                    Singleton<FrogManager>.Instance.FrogCollisionVsCrocodile();
                }

            }


            yield return new WaitForSeconds(SaveManager.timeMoveCrocodile + offsetTimeMove);


            Move(directionOffset);
        }

    }
}
