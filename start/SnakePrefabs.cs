using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The snake game's manager prefab: head, body part and food of one block each, the obstacles of
/// levels 2 to 10 and the crash effect.
/// </summary>
public static class SnakePrefabs
{
	public static GameObject Make()
	{
		SnakeManager manager = Scene.Prefab("SnakeManager").AddComponent<SnakeManager>();

		GameObject head = Scene.Blocks("SnakeHead", 0, 0);
		head.AddComponent<SnakePlayerController>();
		manager.snakePlayerPrefab = head;
		manager.partPrefab = Scene.Blocks("SnakePart", 0, 0);
		manager.foodPrefab = Scene.Blocks("Food", 0, 0);

		// Placed at the origin, so each block is at its board cell. Levels 2 to 8 keep the bottom row
		// free for the start there; 9 and 10 wall it and keep the left column free instead.
		manager.listObstaclesPrefab = new List<GameObject>
		{
			Obstacle(2, Row(10, 2, 7)),
			Obstacle(3, Col(2, 5, 14), Col(7, 5, 14)),
			Obstacle(4, Row(6, 0, 5), Row(13, 4, 9)),
			Obstacle(5, Row(5, 2, 7), Row(10, 2, 7), Row(15, 2, 7)),
			Obstacle(6, Row(5, 1, 3), Row(5, 6, 8), Row(14, 1, 3), Row(14, 6, 8),
				Col(1, 6, 7), Col(8, 6, 7), Col(1, 12, 13), Col(8, 12, 13)),
			Obstacle(7, Row(4, 0, 6), Row(9, 3, 9), Row(14, 0, 6)),
			Obstacle(8, Row(4, 2, 7), Row(15, 2, 7), Col(2, 7, 12), Col(7, 7, 12)),
			Obstacle(9, Row(0, 3, 9), Row(19, 3, 9), Col(9, 4, 15)),
			Obstacle(10, Row(0, 3, 9), Row(19, 3, 9), Col(9, 4, 15), Col(5, 5, 14)),
		};

		// A 4x4 burst from one column left and two rows below the head, as the manager clamps it.
		manager.destroySnakeEffectPrefab = Scene.Blocks("DestroySnakeEffect",
			-1, 1, 2, 1, 0, 0, 1, 0, 0, -1, 1, -1, -1, -2, 2, -2);

		return manager.gameObject;
	}

	static GameObject Obstacle(int level, params int[][] lines)
	{
		GameObject obstacle = Scene.Prefab("Obstacle" + level);
		foreach (int[] line in lines)
			for (int i = 0; i < line.Length; i += 2)
				Scene.Block(obstacle.transform, line[i], line[i + 1]);
		return obstacle;
	}

	static int[] Row(int y, int x0, int x1)
	{
		List<int> xy = new List<int>();
		for (int x = x0; x <= x1; x++)
			xy.AddRange(new[] { x, y });
		return xy.ToArray();
	}

	static int[] Col(int x, int y0, int y1)
	{
		List<int> xy = new List<int>();
		for (int y = y0; y <= y1; y++)
			xy.AddRange(new[] { x, y });
		return xy.ToArray();
	}
}
