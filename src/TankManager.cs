using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the tank game on the 10x20 board: the player's tank, enemy tanks that wander and fire, and
/// after a goal of destroyed enemies the boss fight. Tanks are drawn facing up around their centre,
/// with the barrel as their first child.
/// </summary>
public class TankManager : Singleton<TankManager>
{
    private const int gridWidth = 10;
    private const int gridHeight = 20;
    private const int goal = 20;
    private const int enemiesMaxCount = 3;
    private const int bossHealthMax = 10;

    public GameObject tankPlayerPrefab;
    public GameObject tankEnemyPrefab;
    public GameObject tankEnemyBossPrefab;
    public GameObject bulletTankPlayerPrefab;
    public GameObject bulletTankEnemyPrefab;
    public GameObject destroyTankEffectPrefab;

    /// <summary>
    /// While false every bullet destroys itself at its next step, so a lost life or the end of the
    /// game clears the bullets in flight.
    /// </summary>
    public bool moveBullet;

    /// <summary>
    /// While true the bullets follow the boss fight's rules and the player only slides along the
    /// bottom.
    /// </summary>
    public bool isFightWithBoss;

    /// <summary>
    /// Indexed [x, y]; cells hold the tanks' child blocks, which bullets hit. Bullets keep to
    /// gridBullet, where two that meet find each other.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];
    private Transform[,] gridBullet = new Transform[gridWidth, gridHeight];

    private GameObject player;
    private List<GameObject> enemies = new List<GameObject>();
    private GameObject boss;

    private bool isPlaying;
    private int playerHealth = 4;
    private int bossHealth;
    private int destroyedEnemies;
    private int currentScore;
    private int scoreDestroyEnemy = 100;

    private bool isMoving;
    private Direction moveDirection;
    private float moveTimer;
    private bool isFiring;
    private float fireTimer;

    protected TankManager()
    {
    }

    public void StartGame()
    {
        Singleton<GUIManager>.Instance.BoyAction();
        Singleton<AudioManager>.Instance.GameStart();
        isPlaying = true;
        moveBullet = true;
        // A full fire timer lets the first shot go at once.
        fireTimer = SaveManager.waitFireTimer;
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(playerHealth);
        player = Instantiate(tankPlayerPrefab, new Vector3(4, 1, 0), Quaternion.identity);
        UpdateGrid(player.transform);
        // A life lost in the boss fight starts the boss fight again, at full health.
        if (isFightWithBoss)
        {
            boss = Instantiate(tankEnemyBossPrefab, new Vector3(4, gridHeight - 1, 0), Quaternion.identity);
            UpdateGrid(boss.transform);
            bossHealth = bossHealthMax;
            Singleton<GUIManager>.Instance.UpdateStatusGame("b o s s", bossHealth + "/" + bossHealthMax);
        }
        else
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", destroyedEnemies + "/" + goal);
            StartCoroutine(MoveEnemies());
        }
    }

    private IEnumerator MoveEnemies()
    {
        while (true)
        {
            yield return new WaitForSeconds(SaveManager.tankEnemyRateMoveTimer);
            if (!isPlaying)
            {
                break;
            }
            if (enemies.Count < enemiesMaxCount)
            {
                SpawnEnemy();
            }
            // A shot that hits the player ends this pass at once.
            for (int i = 0; i < enemies.Count && isPlaying; i++)
            {
                Transform enemy = enemies[i].transform;
                // An enemy keeps its heading, and turns a random way now and then or when blocked.
                if (Random.Range(0, 5) == 0 || !MoveTank(enemy, GetFacing(enemy)))
                {
                    MoveTank(enemy, GetOffset((Direction)Random.Range(0, 4)));
                }
                if (Random.Range(0, 4) == 0)
                {
                    GameObject bullet = Instantiate(bulletTankEnemyPrefab, FunctionLibrary.Round(enemy.GetChild(0).position), Quaternion.identity);
                    bullet.GetComponent<BulletTankEnemyController>().Move(GetFacing(enemy));
                }
            }
        }
    }

    /// <summary>
    /// Enemies come in along the top facing down; a place too close to a tank is given up, and
    /// another is tried at a later step.
    /// </summary>
    private void SpawnEnemy()
    {
        GameObject enemy = Instantiate(tankEnemyPrefab, new Vector3(Random.Range(1, gridWidth - 1), gridHeight - 2, 0), Quaternion.identity);
        enemy.transform.Rotate(0, 0, 180);
        if (CheckTankPosition(enemy.transform))
        {
            enemies.Add(enemy);
            UpdateGrid(enemy.transform);
        }
        else
        {
            DestroyImmediate(enemy);
        }
    }

    private Vector3 GetOffset(Direction direction)
    {
        switch (direction)
        {
            case Direction.Right:
                return new Vector3(1, 0, 0);
            case Direction.Left:
                return new Vector3(-1, 0, 0);
            case Direction.Up:
                return new Vector3(0, 1, 0);
            default:
                return new Vector3(0, -1, 0);
        }
    }

    /// <summary>
    /// The cell offset a tank faces: from its centre to its barrel.
    /// </summary>
    private Vector3 GetFacing(Transform tank)
    {
        return FunctionLibrary.Round(tank.GetChild(0).position - tank.position);
    }

    /// <summary>
    /// Turns the tank to face offset and steps it one cell; a step off the board or too close to
    /// another tank is undone. Returns whether the tank stepped.
    /// </summary>
    private bool MoveTank(Transform tank, Vector3 offset)
    {
        // In the boss fight the player slides sideways and keeps facing the boss.
        while (!isFightWithBoss && GetFacing(tank) != offset)
        {
            tank.Rotate(0, 0, 90);
        }
        tank.position += offset;
        bool moved = CheckTankPosition(tank);
        if (!moved)
        {
            tank.position -= offset;
        }
        UpdateGrid(tank);
        return moved;
    }

    /// <summary>
    /// Each tank keeps a 3x3 square of its own, on the board and clear of the other tanks' squares,
    /// so a tank can always turn where it stands.
    /// </summary>
    private bool CheckTankPosition(Transform tank)
    {
        Vector2 pos = FunctionLibrary.Round(tank.position);
        if (pos.x < 1 || pos.x > gridWidth - 2 || pos.y < 1 || pos.y > gridHeight - 2)
        {
            return false;
        }
        List<GameObject> tanks = new List<GameObject>(enemies);
        tanks.Add(player);
        foreach (GameObject other in tanks)
        {
            if (other != null && other.transform != tank)
            {
                Vector2 distance = FunctionLibrary.Round(other.transform.position) - pos;
                if (distance.x > -3 && distance.x < 3 && distance.y > -3 && distance.y < 3)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool CheckBulletInsideGrid(Vector2 pos)
    {
        pos = FunctionLibrary.Round(pos);
        return pos.x >= 0 && pos.x < gridWidth && pos.y >= 0 && pos.y < gridHeight;
    }

    private Transform GetTransformAtGridPosition(Vector2 pos)
    {
        pos = FunctionLibrary.Round(pos);
        if (!CheckBulletInsideGrid(pos))
        {
            return null;
        }
        return grid[(int)pos.x, (int)pos.y];
    }

    /// <summary>
    /// Clears only the cells owned by this tank's children before writing its new ones, so other
    /// tanks stay in place.
    /// </summary>
    public void UpdateGrid(Transform tank)
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null && grid[x, y].parent == tank)
                {
                    grid[x, y] = null;
                }
            }
        }
        foreach (Transform child in tank)
        {
            Vector2 pos = FunctionLibrary.Round(child.position);
            if (CheckBulletInsideGrid(pos))
            {
                grid[(int)pos.x, (int)pos.y] = child;
            }
        }
    }

    public void UpdateGridBullet(Transform bullet)
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (gridBullet[x, y] == bullet)
                {
                    gridBullet[x, y] = null;
                }
            }
        }
        Vector2 pos = FunctionLibrary.Round(bullet.position);
        gridBullet[(int)pos.x, (int)pos.y] = bullet;
    }

    /// <summary>
    /// Two bullets that meet both go: this removes the one already in the cell, and the caller
    /// removes the moving one.
    /// </summary>
    public bool BulletCollisionWithOtherBullet(Transform bullet)
    {
        Vector2 pos = FunctionLibrary.Round(bullet.position);
        Transform other = gridBullet[(int)pos.x, (int)pos.y];
        if (other == null || other == bullet)
        {
            return false;
        }
        DestroyImmediate(other.gameObject);
        return true;
    }

    public bool BulletPlayerCollisionWithEnemy(Vector2 pos)
    {
        Transform cell = GetTransformAtGridPosition(pos);
        if (cell == null || !enemies.Contains(cell.parent.gameObject))
        {
            return false;
        }
        enemies.Remove(cell.parent.gameObject);
        DestroyImmediate(cell.parent.gameObject);
        Singleton<AudioManager>.Instance.PlayExpolosionEnemy();
        UpdateScore();
        destroyedEnemies++;
        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", destroyedEnemies + "/" + goal);
        if (destroyedEnemies == goal)
        {
            StartCoroutine(StartFightWithBossProcess());
        }
        return true;
    }

    private IEnumerator StartFightWithBossProcess()
    {
        isPlaying = false;
        moveBullet = false;
        // The bullets in flight end themselves first, then the board is cleared for the boss.
        yield return new WaitForSeconds(Singleton<GUIManager>.Instance.timeShowingGridEnd);
        isFightWithBoss = true;
        ResetAllObj();
        StartGame();
    }

    public bool BulletPlayerCollisionWithEnemyBoss(Vector2 pos)
    {
        Transform cell = GetTransformAtGridPosition(pos);
        if (cell == null || boss == null || cell.parent != boss.transform)
        {
            return false;
        }
        if (isPlaying)
        {
            bossHealth--;
            Singleton<GUIManager>.Instance.UpdateStatusGame("b o s s", bossHealth + "/" + bossHealthMax);
            if (bossHealth == 0)
            {
                StartCoroutine(BossIsDestroyProcess());
            }
        }
        return true;
    }

    private IEnumerator BossIsDestroyProcess()
    {
        isPlaying = false;
        moveBullet = false;
        Singleton<AudioManager>.Instance.PlayExpolosionEnemy();
        ShowDestroyTankEffect(boss.transform.position + new Vector3(0, -2, 0));
        Destroy(boss);
        yield return new WaitForSeconds(1.2f);
        isFightWithBoss = false;
        destroyedEnemies = 0;
        ResetAllObj();
        Singleton<GUIManager>.Instance.ShowGridWin();
        LevelUpSpeedUp();
        StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridWin));
    }

    public bool BulletEnemyCollisionWithPlayer(Vector2 pos)
    {
        Transform cell = GetTransformAtGridPosition(pos);
        if (cell == null || player == null || cell.parent != player.transform)
        {
            return false;
        }
        // Two bullets can hit in one frame; only the first starts the destroy process.
        if (isPlaying)
        {
            StartCoroutine(PlayerIsDestroyProcess());
        }
        return true;
    }

    /// <summary>
    /// In the boss fight the player is hit the same way; it only keeps to the bottom row.
    /// </summary>
    public bool BulletEnemyCollisionWithPlayerHorizontal(Vector2 pos)
    {
        return BulletEnemyCollisionWithPlayer(pos);
    }

    public bool BulletEnemyCollisionWithEnemy(Vector2 pos)
    {
        Transform cell = GetTransformAtGridPosition(pos);
        return cell != null && enemies.Contains(cell.parent.gameObject);
    }

    private IEnumerator PlayerIsDestroyProcess()
    {
        isPlaying = false;
        moveBullet = false;
        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();
        ShowDestroyTankEffect(player.transform.position);
        Destroy(player);
        // Waits out the 1.2 s explosion effect before removing a life.
        yield return new WaitForSeconds(1.2f);
        playerHealth--;
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(playerHealth);
        if (playerHealth == 0)
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            Singleton<GUIManager>.Instance.ShowFinishMenu();
            FinishGame();
        }
        else
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            ResetAllObj();
            // Score and goal progress carry over to the next life.
            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));
        }
    }

    private void ShowDestroyTankEffect(Vector2 pos)
    {
        GameObject effect = Instantiate(destroyTankEffectPrefab, pos, Quaternion.identity);
        Destroy(effect, 1.2f);
    }

    private void UpdateScore()
    {
        // Each enemy is worth 100 plus 50 per speed step and 10 per level step, e.g. speed 3 level 2
        // gives 100+100+10 = 210.
        currentScore += scoreDestroyEnemy + (SaveManager.speed - 1) * 50 + (SaveManager.level - 1) * 10;
        Singleton<GUIManager>.Instance.UpdateScore(currentScore);
        // The record is saved and posted at once, so a lost game later keeps it.
        if (currentScore > SaveManager.highScoreTank)
        {
            SaveManager.highScoreTank = currentScore;
            SaveManager.SaveFile();
            Singleton<GUIManager>.Instance.UpdateGUI();
            Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_TANK");
        }
    }

    /// <summary>
    /// The level goes up; at level 10 the speed goes up instead, until both are 10.
    /// </summary>
    private void LevelUpSpeedUp()
    {
        if (SaveManager.level < 10)
        {
            Singleton<GUIManager>.Instance.BoyAction();
            SaveManager.level++;
            Singleton<GUIManager>.Instance.UpgradeLevelNotification();
            Singleton<AudioManager>.Instance.GameWin();
        }
        else if (SaveManager.speed < 10)
        {
            Singleton<GUIManager>.Instance.BoyAction();
            SaveManager.speed++;
            Singleton<GUIManager>.Instance.UpgradeSpeedNotification();
            Singleton<AudioManager>.Instance.GameWin();
        }
        SaveManager.ChangeGamesSetting();
        Singleton<GUIManager>.Instance.UpdateGUI();
    }

    public void FinishGame()
    {
        // Stops the enemy loop and any pending restart before the objects are destroyed below.
        StopAllCoroutines();
        isPlaying = false;
        moveBullet = false;
        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);
        destroyedEnemies = 0;
        Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);
        playerHealth = 4;
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);
        ResetAllObj();
        Singleton<GameManager>.Instance.FinishGame();
    }

    private void ResetAllObj()
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                grid[x, y] = null;
                if (gridBullet[x, y] != null)
                {
                    DestroyImmediate(gridBullet[x, y].gameObject);
                }
                gridBullet[x, y] = null;
            }
        }
        if (player != null)
        {
            Destroy(player);
        }
        foreach (GameObject enemy in enemies)
        {
            if (enemy != null)
            {
                Destroy(enemy);
            }
        }
        enemies.Clear();
        if (boss != null)
        {
            Destroy(boss);
        }
    }

    private void Update()
    {
        if (!isPlaying)
        {
            return;
        }
        // A held button repeats the step or the shot once its timer has run.
        moveTimer += Time.deltaTime;
        fireTimer += Time.deltaTime;
        if (isMoving && moveTimer >= SaveManager.tankPlayerRateMoveTimer)
        {
            MovePlayer();
        }
        if (isFiring && fireTimer >= SaveManager.waitFireTimer)
        {
            Fire();
        }
    }

    private void MovePlayer()
    {
        moveTimer = 0f;
        Vector3 offset = GetOffset(moveDirection);
        // In the boss fight the player keeps to the bottom.
        if (!isFightWithBoss || offset.y == 0)
        {
            MoveTank(player.transform, offset);
        }
    }

    private void Fire()
    {
        fireTimer = 0f;
        // The bullet starts on the barrel and steps out the way the tank faces.
        GameObject bullet = Instantiate(bulletTankPlayerPrefab, FunctionLibrary.Round(player.transform.GetChild(0).position), Quaternion.identity);
        bullet.GetComponent<BulletTankPlayerController>().Move(GetFacing(player.transform));
    }

    private void StartMove(Direction direction)
    {
        moveDirection = direction;
        isMoving = true;
        // The press steps at once; holding repeats from Update.
        if (isPlaying)
        {
            MovePlayer();
        }
    }

    public void StartMoveRight()
    {
        StartMove(Direction.Right);
    }

    public void StartMoveLeft()
    {
        StartMove(Direction.Left);
    }

    public void StartMoveUp()
    {
        StartMove(Direction.Up);
    }

    public void StartMoveDown()
    {
        StartMove(Direction.Down);
    }

    public void EndMove()
    {
        isMoving = false;
    }

    public void StartFire()
    {
        isFiring = true;
        if (isPlaying && fireTimer >= SaveManager.waitFireTimer)
        {
            Fire();
        }
    }

    public void EndFire()
    {
        isFiring = false;
    }
}
