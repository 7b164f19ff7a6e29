using UnityEngine;

/// <summary>
/// The filling shooter's manager prefab with its player, bullet, wall block and effect.
/// </summary>
public static class SupplementShootingPrefabs
{
    public static GameObject Make()
    {
        SupplementShootingManager manager = Scene.Prefab("SupplementShootingManager").AddComponent<SupplementShootingManager>();

        // The wall's block is a single cell at its origin, so the grid records the block's own transform.
        manager.minoPrefab = Scene.Blocks("Mino", 0, 0);

        // The gun on row 1 over three cells on the bottom row; shots start on the gun's cell.
        GameObject player = Scene.Blocks("SupplementShootingPlayer", 0, 1, -1, 0, 0, 0, 1, 0);
        GameObject bullet = Scene.Blocks("BulletSupplementShooting", 0, 0);
        bullet.AddComponent<BulletSupplementShooting>();
        player.AddComponent<SupplementShootingPlayer>().bulletPrefab = bullet;
        manager.suppletShootingPlayerPrefab = player;

        // An X four cells wide at its origin (x 1..7, y 2), within columns x - 1..x + 2 and rows 0..3.
        manager.destroyPlayerEffectPrefab = Scene.Blocks("DestroyPlayerEffect",
            -1, 1, 2, 1, 0, 0, 1, 0, 0, -1, 1, -1, -1, -2, 2, -2);

        return manager.gameObject;
    }
}
