using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The match-three game's manager prefab with its minos and effect.
/// </summary>
public static class MatchThreePrefabs
{
	public static GameObject Make()
	{
		MatchThreeManager manager = Scene.Prefab("MatchThreeManager").AddComponent<MatchThreeManager>();

		// Four shapes, each within one cell left and right of its slot (x 1, 4 or 7) and on the slot's
		// row or the one above, so the three fill columns 0 to 8 without overlapping and an enemy row
		// spawned at y 18 stays on the board.
		manager.listMinosPrefab = new List<GameObject>
		{
			Scene.Blocks("MinoBar", -1, 0, 0, 0, 1, 0),
			Scene.Blocks("MinoT", -1, 1, 0, 1, 1, 1, 0, 0),
			Scene.Blocks("MinoU", -1, 0, 0, 0, 1, 0, -1, 1, 1, 1),
			Scene.Blocks("MinoPillar", 0, 0, 0, 1),
		};

		// An X one cell around the spot the manager picks above the missed mino.
		manager.destroyMinoEffectPrefab = Scene.Blocks("DestroyMinoEffect",
			-1, -1, 1, -1, 0, 0, -1, 1, 1, 1);

		return manager.gameObject;
	}
}
