using UnityEngine;

public static class MatchThreePrefabs
{
	public static GameObject Make()
	{
		GameObject manager = Scene.Prefab("MatchThreeManager");
		manager.AddComponent<MatchThreeManager>();
		return manager;
	}
}
