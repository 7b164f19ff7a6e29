using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The brick breaker's manager prefab with its racket, ball, brick layouts and effect.
/// </summary>
public static class BrickBreakerPrefabs
{
    // One layout a level, rows from the top (y 19) down split by '/', '#' a brick; rows 0..13
    // stay free for the racket and the ball.
    static readonly string[] layouts =
    {
        "........../.########./.########./.########.",
        "........../##########/........../##########/........../##########",
        "........../#.#.#.#.#./.#.#.#.#.#/#.#.#.#.#./.#.#.#.#.#",
        "........../####..####/####..####/........../..######..",
        "........../#........#/##......##/###....###/####..####",
        "........../..######../.##....##./##......##/.##....##./..######..",
        "........../##.##.##.#/##.##.##.#/........../#.##.##.##/#.##.##.##",
        "........../.########./.#......#./.#.####.#./.#......#./.########.",
        "........../#.#.#.#.#./##########/.#.#.#.#.#/##########",
        "........../##########/##########/##########/##########/##########",
    };

    public static GameObject Make()
    {
        BrickBreakerManager manager = Scene.Prefab("BrickBreakerManager").AddComponent<BrickBreakerManager>();

        // Four cells from one left of the racket's spot, which is the ball's column.
        GameObject racket = Scene.Blocks("RacketPlayer", -1, 0, 0, 0, 1, 0, 2, 0);
        RacketPlayer racketPlayer = racket.AddComponent<RacketPlayer>();
        racketPlayer.leftEdge = racket.transform.GetChild(0);
        racketPlayer.rightEdge = racket.transform.GetChild(3);
        manager.racketPlayerPrefab = racket;

        GameObject ball = Scene.Blocks("Ball", 0, 0);
        ball.AddComponent<BallController>();
        manager.ballPrefab = ball;

        manager.listObstaclesPrefab = new List<GameObject>();
        for (int level = 0; level < layouts.Length; level++)
        {
            GameObject bricks = Scene.Prefab("Bricks" + (level + 1));
            string[] rows = layouts[level].Split('/');
            for (int row = 0; row < rows.Length; row++)
            {
                for (int x = 0; x < rows[row].Length; x++)
                {
                    if (rows[row][x] == '#')
                    {
                        Scene.Block(bricks.transform, x, 19 - row);
                    }
                }
            }
            manager.listObstaclesPrefab.Add(bricks);
        }

        // A four by four cross, drawn from one cell left of and below the spot the manager picks.
        manager.destroyBallEffectPrefab = Scene.Blocks("DestroyBallEffect",
            -1, -1, 2, -1, 0, 0, 1, 0, 0, 1, 1, 1, -1, 2, 2, 2);

        return manager.gameObject;
    }
}
