using UnityEngine;

/// <summary>
/// The racing game's manager prefab with the cars, the roadside marker and the crash effect.
/// </summary>
public static class RacingPrefabs
{
	public static GameObject Make()
	{
		RacingManager manager = Scene.Prefab("RacingManager").AddComponent<RacingManager>();

		// A car facing up, three columns around its origin and rows -2 to 1, so at y 2 it fills the
		// four grid rows. The wheel row leaves the middle free: an enemy's crash probe, two rows below
		// its origin, finds the player's nose just as the wheels come level with it.
		int[] car = { 0, 1, -1, 0, 0, 0, 1, 0, 0, -1, -1, -2, 1, -2 };
		GameObject player = Scene.Blocks("RacerPlayer", car);
		player.AddComponent<RacerController>();
		manager.racerPlayerPrefab = player;
		manager.racerEnemyPrefab = Scene.Blocks("RacerEnemy", car);

		// Three blocks and a gap at the four-row spacing of the markers.
		manager.separatorPrefab = Scene.Blocks("Separator", 0, 0, 0, 1, 0, 2);

		// A 4x4 burst over the car's rows.
		manager.destroyRacerEffectPrefab = Scene.Blocks("DestroyRacerEffect",
			-1, 1, 2, 1, 0, 0, 1, 0, 0, -1, 1, -1, -1, -2, 2, -2);

		return manager.gameObject;
	}
}
