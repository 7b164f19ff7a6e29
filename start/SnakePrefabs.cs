using UnityEngine;

public static class SnakePrefabs
{
	public static GameObject Make()
	{
		GameObject manager = Scene.Prefab("SnakeManager");
		manager.AddComponent<SnakeManager>();
		return manager;
	}
}
