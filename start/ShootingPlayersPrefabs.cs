using UnityEngine;

/// <summary>
/// The wall shooter's manager prefab with its player, bullets, wall block and effect.
/// </summary>
public static class ShootingPlayersPrefabs
{
    public static GameObject Make()
    {
        ShootingPlayersManager manager = Scene.Prefab("ShootingPlayersManager").AddComponent<ShootingPlayersManager>();

        // The wall's block is a single cell at its origin, so the grid records the block's own transform.
        manager.minoPrefab = Scene.Blocks("Mino", 0, 0);

        // The gun on row 1 over three cells on the bottom row: the four children the enemy's bullet
        // is tested against.
        GameObject player = Scene.Blocks("ShootingPlayer", 0, 1, -1, 0, 0, 0, 1, 0);
        GameObject bullet = Scene.Blocks("BulletShootingPlayer", 0, 0);
        bullet.AddComponent<BulletShootingPlayer>();
        player.AddComponent<ShootingPlayer>().bulletPrefab = bullet;
        manager.shootingPlayerPrefab = player;

        manager.bulletEnemyPrefab = Scene.Blocks("BulletEnemy", 0, 0);

        // An X four cells wide at its origin (x 1..7, y 2), within columns x - 1..x + 2 and rows 0..3.
        manager.destroyPlayerEffectPrefab = Scene.Blocks("DestroyPlayerEffect",
            -1, 1, 2, 1, 0, 0, 1, 0, 0, -1, 1, -1, -1, -2, 2, -2);

        return manager.gameObject;
    }
}
