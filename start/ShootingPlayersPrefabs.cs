using UnityEngine;

public static class ShootingPlayersPrefabs
{
	public static GameObject Make()
	{
		GameObject manager = Scene.Prefab("ShootingPlayersManager");
		manager.AddComponent<ShootingPlayersManager>();
		return manager;
	}
}
