using UnityEngine;

/// <summary>
/// The frog game's manager prefab with its frog, crocodile row and effect.
/// </summary>
public static class FrogPrefabs
{
    public static GameObject Make()
    {
        FrogManager manager = Scene.Prefab("FrogManager").AddComponent<FrogManager>();

        manager.frogPrefab = Scene.Blocks("Frog", 0, 0);

        // A crocodile three cells long; each segment is a child the row moves and wraps.
        GameObject crocodile = Scene.Blocks("Crocodile", 0, 0, 1, 0, 2, 0);
        crocodile.AddComponent<Crocodile>();
        manager.crocodilePrefab = crocodile;

        // An X one cell around the spot the manager picks.
        manager.destroyFrogEffectPrefab = Scene.Blocks("DestroyFrogEffect",
            -1, -1, 1, -1, 0, 0, -1, 1, 1, 1);

        return manager.gameObject;
    }
}
