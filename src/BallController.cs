using System.Collections;
using UnityEngine;

/// <summary>
/// The brick breaker's ball: steps one cell diagonally every BrickBreakerManager.timeMoveBall
/// seconds, turning back off the walls, the racket and the bricks.
/// </summary>
public class BallController : MonoBehaviour
{
    public BallDirection direction;

    public void Move()
    {
        StartCoroutine(MoveProcess());
    }

    IEnumerator MoveProcess()
    {
        BrickBreakerManager manager = Singleton<BrickBreakerManager>.Instance;
        int x = (int)transform.position.x;
        int y = (int)transform.position.y;

        TurnAtWalls(x, y);

        // Coming down onto the racket's row: up off the racket, keeping its way across, or back the
        // way it came off a corner; the walls are asked again for a ball turned back beside them.
        if (y == 1 && !GoingUp())
        {
            if (manager.CheckCollisionRacket())
            {
                Turn(false, true);
            }
            else if (GoingRight() ? manager.CheckCollisionLeftCornerRacket(x) : manager.CheckCollisionRightCornerRacket(x))
            {
                Turn(true, true);
            }

            TurnAtWalls(x, y);
        }

        // A brick hit turns the ball in place; the next step checks its new way.
        if (!BounceOffBricks(manager, transform.position))
        {
            transform.position += new Vector3(GoingRight() ? 1 : -1, GoingUp() ? 1 : -1, 0);

            // Only a ball the racket missed reaches the bottom row.
            if ((int)transform.position.y == 0)
            {
                manager.RacketMissBall();
                yield break;
            }
        }

        yield return new WaitForSeconds(manager.timeMoveBall);

        Move();
    }

    void TurnAtWalls(int x, int y)
    {
        if ((x == 9 && GoingRight()) || (x == 0 && !GoingRight()))
        {
            Turn(true, false);
        }

        if (y == 19 && GoingUp())
        {
            Turn(false, true);
        }
    }

    /// <summary>
    /// Asks the manager's checks for the ball's way: both bricks beside the corner, the one above
    /// or below, the one beside, then the one on the diagonal. A check that answers true has
    /// destroyed and scored its bricks.
    /// </summary>
    bool BounceOffBricks(BrickBreakerManager manager, Vector2 pos)
    {
        switch (direction)
        {
            case BallDirection.TopRight:
                if (manager.CheckCollisionVsTopAndRight(pos)) return Turn(true, true);
                if (manager.CheckCollisionVsTop(pos)) return Turn(false, true);
                if (manager.CheckCollisionVsRight(pos)) return Turn(true, false);
                if (manager.CheckCollisionVsTopRight(pos)) return Turn(true, true);
                break;
            case BallDirection.TopLeft:
                if (manager.CheckCollisionVsTopAndLeft(pos)) return Turn(true, true);
                if (manager.CheckCollisionVsTop(pos)) return Turn(false, true);
                if (manager.CheckCollisionVsLeft(pos)) return Turn(true, false);
                if (manager.CheckCollisionVsTopLeft(pos)) return Turn(true, true);
                break;
            case BallDirection.BottomRight:
                if (manager.CheckCollisionVsBottomAndRight(pos)) return Turn(true, true);
                if (manager.CheckCollisionVsBottom(pos)) return Turn(false, true);
                if (manager.CheckCollisionVsRight(pos)) return Turn(true, false);
                if (manager.CheckCollisionVsBottomRight(pos)) return Turn(true, true);
                break;
            case BallDirection.BottomLeft:
                if (manager.CheckCollisionVsBottomAndLeft(pos)) return Turn(true, true);
                if (manager.CheckCollisionVsBottom(pos)) return Turn(false, true);
                if (manager.CheckCollisionVsLeft(pos)) return Turn(true, false);
                if (manager.CheckCollisionVsBottomLeft(pos)) return Turn(true, true);
                break;
        }

        return false;
    }

    /// <summary>
    /// Flips the ball's way across and/or up-down; always true, for BounceOffBricks.
    /// </summary>
    bool Turn(bool across, bool upDown)
    {
        bool right = GoingRight() != across;
        bool up = GoingUp() != upDown;

        if (up)
        {
            direction = right ? BallDirection.TopRight : BallDirection.TopLeft;
        }
        else
        {
            direction = right ? BallDirection.BottomRight : BallDirection.BottomLeft;
        }

        return true;
    }

    bool GoingRight()
    {
        return direction == BallDirection.TopRight || direction == BallDirection.BottomRight;
    }

    bool GoingUp()
    {
        return direction == BallDirection.TopRight || direction == BallDirection.TopLeft;
    }
}
