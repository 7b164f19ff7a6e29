using UnityEngine;

public static class RacingPrefabs
{
	public static GameObject Make()
	{
		GameObject manager = Scene.Prefab("RacingManager");
		manager.AddComponent<RacingManager>();
		return manager;
	}
}
