using UnityEngine;

public static class SupplementShootingPrefabs
{
	public static GameObject Make()
	{
		GameObject manager = Scene.Prefab("SupplementShootingManager");
		manager.AddComponent<SupplementShootingManager>();
		return manager;
	}
}
