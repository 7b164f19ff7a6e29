/*
 * Runs a shooter mode on a 10-by-20 grid in which rows of minos step down toward a player piece on
 * the bottom row while a single enemy bullet drops from the top. StartGame fills starting rows
 * from the saved level, spawns the player and the enemy bullet, and starts two coroutines: one
 * steps the grid down and adds a new top row, the other moves the enemy bullet and tests it
 * against the player and the player bullets. The grid array is the shared record of which cell
 * holds which mino, so UpdateGrid must be called whenever a mino is created or moved. Losing the
 * player stops all coroutines and costs one health, then either restarts through StartGame or ends
 * through FinishGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShootingPlayersManager : Singleton<ShootingPlayersManager>
{
    private const int gridWidth = 10;
    private const int gridHeight = 20;
    /// <summary>
    /// Number of UpdateScore calls needed to raise the speed; the counter wraps back to 0 when it
    /// gets there.
    /// </summary>
    private const int goal = 300;
    public GameObject shootingPlayerPrefab;
    public GameObject minoPrefab;
    public GameObject bulletEnemyPrefab;
    public GameObject destroyPlayerEffectPrefab;
    private GameObject bulletEnemy;
    /// <summary>
    /// Nothing in this class adds to this list; it is read for collisions, shrinks when a bullet
    /// meets the enemy bullet, and is emptied on reset.
    /// </summary>
    public List<GameObject> listBulletClone = new List<GameObject>();
    /// <summary>
    /// Indexed [x, y] with y = 0 at the bottom; each cell holds the mino transform at that rounded
    /// position, or null.
    /// </summary>
    private Transform[,] grid = new Transform[gridWidth, gridHeight];
    private GameObject player;
    /// <summary>
    /// Only FinishGame puts this back to 4, because ResetGameData leaves it alone, so lives carry
    /// over between restarts.
    /// </summary>
    private int playerHealth = 4;
    private int currentMinos;
    private int currentScore;
    public int scoreOneLine = 10;
    private int levelMultiScore = 1;
    /// <summary>
    /// Grows by the size of each generated row, while levelMultiScore counts bonus-scored minos
    /// from 1; UpdateScore gives the level bonus only while the first is smaller.
    /// </summary>
    private int levelMultiMino;
    private bool isPlaying;
    /// <summary>
    /// Also re-entered after a lost life, once ResetGameData has cleared the board and
    /// PlayerIsDestroyProcess has restored currentMinos.
    /// </summary>
    public void StartGame()
    {
        Singleton<GUIManager>.Instance.BoyAction();
        
        Singleton<AudioManager>.Instance.GameStart();

        isPlaying = true;

        // Speed 10 is the top speed, and it is shown as endless mode with no goal counter.
        if (SaveManager.speed == 10)
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", String.Empty);
        }
        else
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", currentMinos + "/" + goal);
        }

        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(playerHealth);
        // Level 1 adds no rows; level 3 adds rows at y = 19 and y = 18.
        GenerateMapLevel(SaveManager.level);
        MoveGridDown();
        SpawnPlayer();
        SpawnBulletEnemy();
    }

    private void SpawnBulletEnemy()
    {
        // The int Random.Range excludes its maximum, so the column is 0 to 9, and y = 20 is one
        // row above the grid.
        bulletEnemy = Instantiate(bulletEnemyPrefab, new Vector3(Random.Range(0, gridWidth), gridHeight, 0), Quaternion.identity);

        StartCoroutine(MoveBulletEnemy());
    }

    /// <summary>
    /// Waits 3 to 4 seconds, then drops the bullet one cell every 0.085 s until isPlaying turns
    /// false; on rows 0 and 1 it is compared with the player's first four children, and on every
    /// step with each player bullet, by truncated cell.
    /// </summary>
    private IEnumerator MoveBulletEnemy()
    {
        yield return new WaitForSeconds(Random.Range(3f, 4f));

        Singleton<AudioManager>.Instance.PlayBulletEnemy();

        while (true)
        {
            if (isPlaying == false)
            {
                break;
            }

            yield return new WaitForSeconds(0.085f);

            bulletEnemy.transform.position +=  new Vector3(0, -1, 0);

            // Past row 0 the bullet goes back to a random top column and waits again before the
            // next drop.
            if ((int) bulletEnemy.transform.position.y <= -1)
            {
                bulletEnemy.transform.position = new Vector3(Random.Range(0, gridWidth), gridHeight, 0);

                yield return new WaitForSeconds(Random.Range(3f, 4f));

                Singleton<AudioManager>.Instance.PlayBulletEnemy();
            }
            
            if ((int) bulletEnemy.transform.position.y == 0 || (int) bulletEnemy.transform.position.y == 1)
            {
                for (int i = 0; i < 4; i++)
                {
                    if ((int) player.transform.GetChild(i).position.x == (int) bulletEnemy.transform.position.x)
                    {
                        if ((int) player.transform.GetChild(i).position.y == (int) bulletEnemy.transform.position.y)
                        {
                            // isPlaying is now false, so this coroutine leaves its loop at the
                            // next check even though it is still running this step.
                            PlayerIsDestroy();

                            break;
                        }
                    }
                }
            }
            
            bool isCollisionWithBulletPlayer = false;

            for (int i = 0; i < listBulletClone.Count; i++)
            {
                if ((int) listBulletClone[i].transform.position.x == (int) bulletEnemy.transform.position.x)
                {
                    if ((int) listBulletClone[i].transform.position.y == (int) bulletEnemy.transform.position.y)
                    {
                        isCollisionWithBulletPlayer = true;

                        DestroyImmediate(listBulletClone[i]);

                        listBulletClone.Remove(listBulletClone[i]);

                        break;
                    }
                }
            }

            if (isCollisionWithBulletPlayer)
            {
                isCollisionWithBulletPlayer = false;

                // Parking at y = -1 makes the next step reach y = -2, which sends the bullet back
                // to the top with the usual 3 to 4 second wait.
                bulletEnemy.transform.position = new Vector3(5, -1, 0);
            }
        }
    }

    /// <summary>
    /// A player bullet that shares the enemy bullet's truncated cell is destroyed and dropped from
    /// the list, and the enemy bullet is parked the same way.
    /// </summary>
    public void CheckCollision2Bullet(GameObject bulletPlayer)
    {
        if ((int) bulletPlayer.transform.position.x == (int) bulletEnemy.transform.position.x)
        {
            if ((int) bulletPlayer.transform.position.y == (int) bulletEnemy.transform.position.y)
            {
                DestroyImmediate(bulletPlayer);

                listBulletClone.Remove(bulletPlayer);

                bulletEnemy.transform.position = new Vector3(5, -1, 0);
            }
        }
    }

    private void MoveGridDown()
    {
        StartCoroutine(MoveGridDownProcess());
    }

    /// <summary>
    /// After the saved fall delay, waits in steps of a tenth of the bullet timer while any player
    /// bullet has a mino directly above it, so the grid never steps onto a bullet.
    /// </summary>
    private IEnumerator MoveGridDownProcess()
    {
        yield return new WaitForSeconds(SaveManager.timeFallDownShootingPlayers);

        while (GridAvaibleToMoveDown() == false)
        {
            yield return new WaitForSeconds(SaveManager.bulletPlayerRateMoveTimer / 10f);
        }

        bool playerIsDestroy = false;
        if (isPlaying)
        {
            // Rows are shifted from the bottom up so that each row moves into a cell already
            // emptied; going top-down would overwrite rows before they moved.
            for (int i = 2; i < gridHeight; i++)
            {
                MoveRowDown(i);
            }
            
            // Draws 6 to 8 minos, since the maximum is excluded, into row 19, which the shift just
            // emptied.
            GenerateRow(Random.Range(6, 9), gridHeight - 1);
            
            CheckWarningCollisionvsPlayer();
            
            // Any mino that reaches row 1, next to the player row, costs a life.
            for (int i = 0; i < gridWidth; i++)
            {
                if (grid[i, 1] != null)
                {
                    PlayerIsDestroy();
                    playerIsDestroy = true;
                    break;
                }
            }

            if (playerIsDestroy == false)
            {
                // Each step starts a fresh coroutine for the next one, so the fall goes on until a
                // life is lost or StopAllCoroutines runs.
                MoveGridDown();
            }
        }
    }

    /// <summary>
    /// Calls BoyAction whenever any mino sits in row 4, three rows above the row that costs a life.
    /// </summary>
    private void CheckWarningCollisionvsPlayer()
    {
        for (int a = 0; a < gridWidth; a++)
        {
            if (grid[a, 4] != null)
            {
                Singleton<GUIManager>.Instance.BoyAction();
                break;
            }
        }
    }

    /// <summary>
    /// The effect reads the player's position before Destroy, and PlayerIsDestroyProcess is started
    /// after StopAllCoroutines so that it is not stopped too.
    /// </summary>
    private void PlayerIsDestroy()
    {
        isPlaying = false;
        
        StopAllCoroutines();
        
        ShowDestroyEffect(player.transform);

        Destroy(player);
        
        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();

        StartCoroutine(PlayerIsDestroyProcess());
    }

    /// <summary>
    /// Keeps the effect's x within 1 to 7 and fixes y at 2; a player at x = 0 gives (1, 2) and one
    /// at x = 9 gives (7, 2).
    /// </summary>
    private void ShowDestroyEffect(Transform player)
    {
        Vector2 pos = FunctionLibrary.Round(player.position);

        if (pos.x == 0)
        {
            pos.x = 1;
        }
        
        if (pos.x >= 8)
        {
            pos.x = 7;
        }

        pos.y = 2;

        GameObject destroyEffect =
            Instantiate(destroyPlayerEffectPrefab, pos, Quaternion.identity);

        Destroy(destroyEffect, 1.2f);
    }

    private IEnumerator PlayerIsDestroyProcess()
    {
        yield return new WaitForSeconds(1.2f);

        // ResetGameData zeroes currentMinos, so it is saved here and put back to keep progress
        // toward the goal across a lost life.
        int _currentMinos = currentMinos;

        playerHealth--;

        Singleton<GUIManager>.Instance.UpdatePlayerHealth(playerHealth);

        // Health starts at 4, so the fourth lost life ends the game.
        if (playerHealth == 0)
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();

            Singleton<GUIManager>.Instance.ShowFinishMenu();

            FinishGame();
        }
        else
        {
            Singleton<GUIManager>.Instance.ShowGridEnd();

            ResetGameData();

            currentMinos = _currentMinos;

            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame,
                Singleton<GUIManager>.Instance.timeShowingGridEnd));
        }
    }

    /// <summary>
    /// Destroys every mino, bullet and the player at once; grid cells still hold the destroyed
    /// transforms, which Unity's overloaded == reports as null, so later checks see them as empty.
    /// currentScore is not touched here.
    /// </summary>
    private void ResetGameData()
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null)
                {
                    DestroyImmediate(grid[x, y].gameObject);
                }
            }
        }

        for (int i = 0; i < listBulletClone.Count; i++)
        {
            if (listBulletClone[i] != null)
            {
                DestroyImmediate(listBulletClone[i]);
            }
        }

        listBulletClone.Clear();

        if (player != null)
        {
            DestroyImmediate(player);
        }

        if (bulletEnemy != null)
        {
            DestroyImmediate(bulletEnemy);
        }

        currentMinos = 0;
        levelMultiScore = 1;
        levelMultiMino = 0;
    }

    /// <summary>
    /// Returns true when the list is empty; lookups round each bullet position plus one row.
    /// </summary>
    private bool GridAvaibleToMoveDown()
    {
        for (int i = 0; i < listBulletClone.Count; i++)
        {
            if (GetTransformAtGridPosition(listBulletClone[i].transform.position + new Vector3(0, 1, 0)) != null)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// y must be at least 1; moves both the array entry and the transform down one cell.
    /// </summary>
    private void MoveRowDown(int y)
    {
        for (int x = 0; x < gridWidth; x++)
        {
            if (grid[x, y] != null)
            {
                grid[x, y - 1] = grid[x, y];
                grid[x, y] = null;
                grid[x, y - 1].position += new Vector3(0, -1, 0);
            }
        }
    }

    private void GenerateMapLevel(int level)
    {
        for (int y = 0; y < level - 1; y++)
        {
            GenerateRow(Random.Range(6, 9), gridHeight - 1 - y);
        }
    }

    /// <summary>
    /// Draws columns without replacement from the ones still unused, so the minos in a row never
    /// share a column; countRow must not exceed gridWidth or the list runs out.
    /// </summary>
    private void GenerateRow(int countRow, int height)
    {
        List<int> lstPosition = new List<int>();

        for (int i = 0; i < gridWidth; i++)
        {
            lstPosition.Add(i);
        }

        levelMultiMino += countRow;
        for (int i = 0; i < countRow; i++)
        {
            int index = Random.Range(0, lstPosition.Count);

            int pos = lstPosition[index];

            lstPosition.RemoveAt(index);

            var newMino = Instantiate(minoPrefab, new Vector2(pos, height), Quaternion.identity);

            UpdateGrid(newMino.transform);
        }
    }

    private void SpawnPlayer()
    {
        // gridWidth / 2 - 1 is integer math, giving x = 4 on the bottom row.
        player = Instantiate(shootingPlayerPrefab, new Vector3(gridWidth / 2 - 1, 0, 0),
            Quaternion.identity);
    }

    /// <summary>
    /// Clears score, status text and health as well as the board, then hands control to
    /// GameManager.
    /// </summary>
    public void FinishGame()
    {
        isPlaying = false;

        StopAllCoroutines();

        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);

        Singleton<GUIManager>.Instance.UpdateStatusGame(String.Empty, String.Empty);

        playerHealth = 4;

        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);

        ResetGameData();

        Singleton<GameManager>.Instance.FinishGame();
    }

    /// <summary>
    /// Only the upper edge is tested: y = 19.4 rounds to 19 and passes, while y = 19.6 rounds to 20
    /// and fails; x is not checked.
    /// </summary>
    public bool CheckIsValidPosition(Transform bulletTransform)
    {
        if (CheckInsideGrid(bulletTransform.position))
        {
            return true;
        }

        return false;
    }

    private bool CheckInsideGrid(Vector2 bulletPos)
    {
        int ybulletPos = Mathf.RoundToInt(bulletPos.y);

        if (ybulletPos > gridHeight - 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null for any rounded position outside the 10-by-20 grid.
    /// </summary>
    public Transform GetTransformAtGridPosition(Vector2 _pos)
    {
        Vector2 pos = FunctionLibrary.Round(_pos);

        if (pos.y >= gridHeight || pos.y < 0 || pos.x < 0 || pos.x >= gridWidth)
        {
            return null;
        }

        return grid[(int) pos.x, (int) pos.y];
    }

    /// <summary>
    /// Scans all 200 cells to clear any old entry for this mino, then stores it at its rounded
    /// position; a mino outside the grid ends up not recorded.
    /// </summary>
    public void UpdateGrid(Transform mino)
    {
        for (int y = 0; y < gridHeight; y++)
        {
            for (int x = 0; x < gridWidth; x++)
            {
                if (grid[x, y] != null && grid[x, y] == mino)
                {
                    grid[x, y] = null;
                }
            }
        }

        Vector2 pos = FunctionLibrary.Round(mino.position);

        if (pos.y >= 0 && pos.y < gridHeight && pos.x >= 0 && pos.x < gridWidth)
        {
            grid[(int) pos.x, (int) pos.y] = mino;
        }
    }

    /// <summary>
    /// Each call counts one mino toward the goal. With scoreOneLine 10, speed 3 and level 2, a
    /// bonus mino earns 10 + 8 + 2 = 20 and any other earns 18.
    /// </summary>
    public void UpdateScore()
    {
        currentMinos++;

        if (currentMinos == goal)
        {
            currentMinos = 0;

            UpgradeSpeed();
        }

        if (SaveManager.speed == 10)
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("E n d l e s s", String.Empty);
        }
        else
        {
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", currentMinos + "/" + goal);
        }

        if (levelMultiScore < levelMultiMino)
        {
            currentScore += (scoreOneLine + (SaveManager.speed - 1) * 4 + (SaveManager.level - 1) * 2);
            levelMultiScore++;
        }
        else
        {
            currentScore += (scoreOneLine + (SaveManager.speed - 1) * 4);
        }

        Singleton<GUIManager>.Instance.UpdateScore(currentScore);

        // A new high score is saved, shown, and posted to the leaderboard every time it rises, not
        // only once per game.
        if (currentScore > SaveManager.highScoreShootingPlayers)
        {
            SaveManager.highScoreShootingPlayers = currentScore;

            SaveManager.SaveFile();

            Singleton<GUIManager>.Instance.UpdateGUI();
            
            Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(currentScore, "LEADERBOARD_ID_PLACEHOLDER");
        }
    }

    /// <summary>
    /// At speed 10 nothing happens here, so in endless mode the goal counter just wraps back to 0.
    /// </summary>
    private void UpgradeSpeed()
    {
        if (SaveManager.speed < 10)
        {
            Singleton<GUIManager>.Instance.BoyAction();

            SaveManager.speed++;

            SaveManager.ChangeGamesSetting();

            Singleton<GUIManager>.Instance.UpdateGUI();

            Singleton<GUIManager>.Instance.UpgradeSpeedNotification();

            Singleton<AudioManager>.Instance.GameWin();
        }
    }

    #region Shooting Players

    /// <summary>
    /// These input handlers only set status fields on the player's ShootingPlayer component and do
    /// nothing while no player exists.
    /// </summary>
    public void StartMoveRight()
    {
        if (player)
        {
            player.GetComponent<ShootingPlayer>().shootingPlayerMoveStatus = ShootingPlayerMoveStatus.MoveRight;
        }
    }

    public void StartMoveLeft()
    {
        if (player)
        {
            player.GetComponent<ShootingPlayer>().shootingPlayerMoveStatus = ShootingPlayerMoveStatus.MoveLeft;
        }
    }

    public void EndMove()
    {
        if (player)
        {
            player.GetComponent<ShootingPlayer>().shootingPlayerMoveStatus = ShootingPlayerMoveStatus.EndMoveHorizontal;
        }
    }

    public void StartFire()
    {
        if (player)
        {
            player.GetComponent<ShootingPlayer>().shootingPlayerFireStatus = ShootingPlayerFireStatus.StartFire;
        }
    }

    public void EndFire()
    {
        if (player)
        {
            player.GetComponent<ShootingPlayer>().shootingPlayerFireStatus = ShootingPlayerFireStatus.EndFire;
        }
    }

    #endregion
}
