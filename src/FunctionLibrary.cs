/*
 * Shared helpers: a coroutine that runs a callback after a delay, and rounding of a position to
 * whole grid cells.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class FunctionLibrary
{
    public const string leaderboard_brickbreaker = "LEADERBOARD_ID_BRICK_BREAKER";

    public delegate void myDelegate();

    public static IEnumerator CallWithDelay(myDelegate del, float delay)
    {
        yield return new WaitForSeconds(delay);
        del();
    }

    /// <summary>
    /// Snaps block positions to integers, so small float drift after moves and rotations still maps
    /// to the right cell.
    /// </summary>
    public static Vector2 Round(Vector2 pos)
    {
        return new Vector2(Mathf.Round(pos.x), Mathf.Round(pos.y));
    }
}
