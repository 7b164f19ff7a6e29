using UnityEngine;

/// <summary>
/// The tank game's manager prefab with its tanks, bullets and effect.
/// </summary>
public static class TankPrefabs
{
    public static GameObject Make()
    {
        TankManager manager = Scene.Prefab("TankManager").AddComponent<TankManager>();

        // A tank facing up around its centre; the barrel comes first, as TankManager reads it.
        int[] tank = { 0, 1, -1, 0, 0, 0, 1, 0, -1, -1, 1, -1 };
        manager.tankPlayerPrefab = Scene.Blocks("TankPlayer", tank);
        manager.tankEnemyPrefab = Scene.Blocks("TankEnemy", tank);

        GameObject bulletEnemy = Scene.Blocks("BulletTankEnemy", 0, 0);
        bulletEnemy.AddComponent<BulletTankEnemyController>();
        manager.bulletTankEnemyPrefab = bulletEnemy;

        GameObject bulletPlayer = Scene.Blocks("BulletTankPlayer", 0, 0);
        bulletPlayer.AddComponent<BulletTankPlayerController>();
        manager.bulletTankPlayerPrefab = bulletPlayer;

        // The boss faces down from its origin on the top row: tracks, two full rows, then the barrel
        // three rows down, where its bullets start.
        GameObject boss = Scene.Blocks("TankEnemyBoss",
            -1, 0, 1, 0, -1, -1, 0, -1, 1, -1, -1, -2, 0, -2, 1, -2, 0, -3);
        boss.AddComponent<TankEnemyBossController>().bulletTankEnemyPrefab = bulletEnemy;
        manager.tankEnemyBossPrefab = boss;

        // An X one cell around the tank's centre.
        manager.destroyTankEffectPrefab = Scene.Blocks("DestroyTankEffect",
            -1, -1, 1, -1, 0, 0, -1, 1, 1, 1);

        return manager.gameObject;
    }
}
