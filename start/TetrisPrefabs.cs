using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The falling-block games' prefabs: the seven pieces, each four blocks around its origin, and the
/// loose block that a level's prefilled rows are made of.
/// </summary>
public static class TetrisPrefabs
{
	public static GameObject Make()
	{
		GameObject manager = Scene.Prefab("TetrisManager");
		TetrisManager tetris = manager.AddComponent<TetrisManager>();
		tetris.listTetrisMinoPrefabs = new List<GameObject>
		{
			Piece("I", true, -1, 0, 0, 0, 1, 0, 2, 0),
			Piece("O", false, 0, 0, 1, 0, 0, 1, 1, 1),
			Piece("T", false, -1, 0, 0, 0, 1, 0, 0, 1),
			Piece("L", false, -1, 0, 0, 0, 1, 0, 1, 1),
			Piece("J", false, -1, 0, 0, 0, 1, 0, -1, 1),
			Piece("S", true, -1, 0, 0, 0, 0, 1, 1, 1),
			Piece("Z", true, -1, 1, 0, 1, 0, 0, 1, 0),
		};
		tetris.minoPrefab = Scene.Blocks("mino", 0, 0);
		return manager;
	}

	static GameObject Piece(string name, bool limitRotation, params int[] xy)
	{
		TetrisMino piece = Scene.Blocks(name, xy).AddComponent<TetrisMino>();
		piece.allowRotation = name != "O";
		piece.limitRotation = limitRotation;
		return piece.gameObject;
	}
}
