/*
 * Runs a match-three round in which three player blocks sit on a bottom row and three enemy blocks
 * fall toward them. StartGame spawns both rows and starts the MoveMinosEnemyDown coroutine, which
 * moves the enemy row down one unit every SaveManager.timeMoveMinosEnemy seconds. The player
 * cycles each block through the prefab list with the Change methods, or sends the whole row up
 * with MoveMinosPlayerUp. A match is checked when the enemy row lands on the player row, or when
 * the raised player row reaches it. A match scores and respawns enemies, reaching goal raises
 * level or speed, and a miss costs health. isPlaying and isMovingMinosPlayerUp gate all player
 * input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchThreeManager : Singleton<MatchThreeManager> {               //For Match-Three Game

    /// <summary>
    /// A block's type is its index in this list, and IsMatched compares these indices rather than
    /// objects. The list must not be empty, since every spawn indexes it with Random.Range(0,
    /// Count).
    /// </summary>
    public List<GameObject> listMinosPrefab;
    public GameObject destroyMinoEffectPrefab;

    /// <summary>
    /// Player blocks stand at x 1, 4 and 7 on row SaveManager.level - 1, so the bottom row sits one
    /// unit higher for each level.
    /// </summary>
    GameObject leftMinoPlayer;
    GameObject centerMinoPlayer;
    GameObject rightMinoPlayer;

    GameObject leftMinoEnemy;
    GameObject centerMinoEnemy;
    GameObject rightMinoEnemy;

    /// <summary>
    /// Prefab indices kept beside each spawned object; matching, effects and the cycle methods all
    /// read these instead of the objects.
    /// </summary>
    int leftMinoPlayerIndex;
    int centerMinoPlayerIndex;
    int rightMinoPlayerIndex;

    int leftMinoEnemyIndex;
    int centerMinoEnemyIndex;
    int rightMinoEnemyIndex;

    int currentScore = 0;

    /// <summary>
    /// Decremented once per miss in DoesNotMatchedProcess; reaching 0 ends the game, and FinishGame
    /// sets it back to 4.
    /// </summary>
    int healthPlayer = 4;
    /// <summary>
    /// Matches made at the current level; it counts up by one per match, and LevelSpeedUp runs when
    /// it equals goal and then resets it to 0.
    /// </summary>
    int matchedNumber = 0;
    const int scoreMatched = 25;

    bool isPlaying = false;
    const int goal = 25;

    /// <summary>
    /// True while MoveMinosPlayerUpProcess runs; it stops a second launch and makes the Change
    /// methods return, so blocks cannot be swapped in flight.
    /// </summary>
    bool isMovingMinosPlayerUp = false;

    /// <summary>
    /// Also the restart target after a lost life or a level-up. healthPlayer is not reset here, so
    /// lives carry over between restarts.
    /// </summary>
    public void StartGame() {
        Singleton<GUIManager>.Instance.BoyAction();
        isPlaying = true;

        Singleton<AudioManager>.Instance.GameStart();

        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", matchedNumber + "/" + goal);
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(true);
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(healthPlayer);

        SpawnMinosPlayer();
        isMovingMinosPlayerUp = false;

        SpawnMinosEnemy();
        // Started by name so that MoveMinosPlayerUpProcess can cancel it with
        // StopCoroutine("MoveMinosEnemyDown"); a coroutine started by name can only be stopped by
        // name.
        StartCoroutine("MoveMinosEnemyDown");
    }

    void SpawnMinosPlayer() {
        // The int overload of Random.Range excludes the upper bound, so the index is 0 to Count -
        // 1.
        int randomIndex = UnityEngine.Random.Range(0, listMinosPrefab.Count);
        leftMinoPlayer = Instantiate(listMinosPrefab[randomIndex], new Vector2(1, SaveManager.level - 1), Quaternion.identity);
        leftMinoPlayerIndex = randomIndex;

        randomIndex = UnityEngine.Random.Range(0, listMinosPrefab.Count);
        centerMinoPlayer = Instantiate(listMinosPrefab[randomIndex], new Vector2(4, SaveManager.level - 1), Quaternion.identity);
        centerMinoPlayerIndex = randomIndex;

        randomIndex = UnityEngine.Random.Range(0, listMinosPrefab.Count);
        rightMinoPlayer = Instantiate(listMinosPrefab[randomIndex], new Vector2(7, SaveManager.level - 1), Quaternion.identity);
        rightMinoPlayerIndex = randomIndex;
    }

    void SpawnMinosEnemy() {
        int randomIndex = UnityEngine.Random.Range(0, listMinosPrefab.Count);
        // Enemies always spawn at y 18, whatever the level.
        leftMinoEnemy = Instantiate(listMinosPrefab[randomIndex], new Vector2(1, 18), Quaternion.identity);
        leftMinoEnemyIndex = randomIndex;

        randomIndex = UnityEngine.Random.Range(0, listMinosPrefab.Count);
        centerMinoEnemy = Instantiate(listMinosPrefab[randomIndex], new Vector2(4, 18), Quaternion.identity);
        centerMinoEnemyIndex = randomIndex;

        randomIndex = UnityEngine.Random.Range(0, listMinosPrefab.Count);
        rightMinoEnemy = Instantiate(listMinosPrefab[randomIndex], new Vector2(7, 18), Quaternion.identity);
        rightMinoEnemyIndex = randomIndex;
    }

    /// <summary>
    /// Each call makes one step and then starts a fresh copy of itself by name instead of looping.
    /// Only the left block's y is tested, because all three blocks move together.
    /// </summary>
    IEnumerator MoveMinosEnemyDown() {
        yield return new WaitForSeconds(SaveManager.timeMoveMinosEnemy);

        leftMinoEnemy.transform.position += new Vector3(0f, -1f, 0f);
        centerMinoEnemy.transform.position += new Vector3(0f, -1f, 0f);
        rightMinoEnemy.transform.position += new Vector3(0f, -1f, 0f);

        // Example: at level 1 this fires when the enemy row reaches y 3, three rows above the
        // player row at y 0.
        if (leftMinoEnemy.transform.position.y == 3 + (SaveManager.level - 1)) {
            Singleton<GUIManager>.Instance.BoyAction();
        }

        // The enemy row has reached the player row, so the chain stops and the match is decided.
        // Example: at level 4 the row stops at y 3 after 15 steps down from 18.
        if (leftMinoEnemy.transform.position.y == SaveManager.level - 1) {
            CheckMatchedMinos();
        }
        else {
            StartCoroutine("MoveMinosEnemyDown");
        }
    }

    /// <summary>
    /// Reached only when the enemy row lands on an unraised player row; a hit follows the same
    /// scoring path as MoveMinosPlayerUpProcess.
    /// </summary>
    void CheckMatchedMinos() {
        if (IsMatched()) {
            Singleton<AudioManager>.Instance.PlayLineClear();

            DestroyMinosEnemies();
            UpdateScore();
            matchedNumber++;
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", matchedNumber + "/" + goal);
            if (matchedNumber == goal) {
                LevelSpeedUp();
            }
            else {
                ContinueSpawnMinosEnemy();
            }
        }
        else {
            StartCoroutine(DoesNotMatchedProcess());
        }
    }

    /// <summary>
    /// All three columns must share a prefab index. Two out of three counts as a miss.
    /// </summary>
    bool IsMatched() {
        if (leftMinoEnemyIndex == leftMinoPlayerIndex &&
            centerMinoEnemyIndex == centerMinoPlayerIndex &&
            rightMinoEnemyIndex == rightMinoPlayerIndex) {
            return true;
        }
        return false;
    }

    void ContinueSpawnMinosEnemy() {
        SpawnMinosEnemy();
        StartCoroutine("MoveMinosEnemyDown");
    }

    void DestroyMinosEnemies() {
        // Unity makes a destroyed or unassigned object test false, so these checks skip blocks
        // that are already gone.
        if (leftMinoEnemy) {
            Destroy(leftMinoEnemy);
        }
        if (centerMinoEnemy) {
            Destroy(centerMinoEnemy);
        }
        if (rightMinoEnemy) {
            Destroy(rightMinoEnemy);
        }
    }

    void DestroyMinosPlayer() {
        if (leftMinoPlayer) {
            Destroy(leftMinoPlayer);
        }
        if (centerMinoPlayer) {
            Destroy(centerMinoPlayer);
        }
        if (rightMinoPlayer) {
            Destroy(rightMinoPlayer);
        }
    }

    /// <summary>
    /// Stops the rise, turns off input, shows explosions only on mismatched columns and waits 1.2 s
    /// before removing one point of health. The game then either finishes or clears both rows and
    /// calls StartGame again after the grid-end display time.
    /// </summary>
    IEnumerator DoesNotMatchedProcess() {
        StopCoroutine("MoveMinosPlayerUpProcess");
        isPlaying = false;
        isMovingMinosPlayerUp = false;

        Singleton<AudioManager>.Instance.PlayExpolosionPLayer();
        ShowDestroyMinosPlayerEffect();
        
        yield return new WaitForSeconds(1.2f);
        healthPlayer--;
        Singleton<GUIManager>.Instance.UpdatePlayerHealth(healthPlayer);

        if (healthPlayer == 0) {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            Singleton<GUIManager>.Instance.ShowFinishMenu();
            FinishGame();
        }
        else {
            Singleton<GUIManager>.Instance.ShowGridEnd();
            ResetAllObj();
            StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridEnd));
        }
    }

    void ShowDestroyMinosPlayerEffect() {
        // Only columns whose indices differ get an effect. Example: if left and right match but
        // center does not, one explosion shows.
        if (leftMinoPlayerIndex != leftMinoEnemyIndex) {
            ShowDestroyMinoPlayerEffect(leftMinoPlayer.transform.position);
        }
        if (centerMinoPlayerIndex != centerMinoEnemyIndex) {
            ShowDestroyMinoPlayerEffect(centerMinoPlayer.transform.position);
        }
        if (rightMinoPlayerIndex != rightMinoEnemyIndex) {
            ShowDestroyMinoPlayerEffect(rightMinoPlayer.transform.position);
        }
    }

    void ShowDestroyMinoPlayerEffect(Vector2 minoPos) {
        // The effect goes one unit above the rounded block position, but never below y 2. Example:
        // y 0 or 1 gives 2, and y 5 gives 6.
        Vector2 destroyEffectPos = FunctionLibrary.Round(minoPos);
        if (destroyEffectPos.y < 2f) {
            destroyEffectPos.y = 2f;
        }
        else {
            destroyEffectPos.y += 1;
        }
        GameObject destroyEffect = Instantiate(destroyMinoEffectPrefab, destroyEffectPos, Quaternion.identity);
        // The effect lasts 1.2 s, the same as the wait in DoesNotMatchedProcess before health
        // drops.
        Destroy(destroyEffect, 1.2f);
    }

    void UpdateScore() {
        // Example: at speed 3 and level 4 a match adds 25 + 10 + 15 = 50 points.
        currentScore += scoreMatched + (SaveManager.speed - 1) * 5 + (SaveManager.level - 1) * 5;
        Singleton<GUIManager>.Instance.UpdateScore(currentScore);
        // Each match that beats the stored best writes the save file at once and posts the score.
        if (currentScore > SaveManager.highScoreMatchThree) {
            SaveManager.highScoreMatchThree = currentScore;
            SaveManager.SaveFile();
            Singleton<GUIManager>.Instance.UpdateGUI();
            Singleton<ServicesManager>.Instance.PostHighScoreToLeaderBoard(
                currentScore,
                "YOUR_MATCH_THREE_LEADERBOARD_ID");
        }
    }


    /// <summary>
    /// StopAllCoroutines also halts the enemy descent and any rise in progress. StartGame, run
    /// after the win display time, clears isMovingMinosPlayerUp again.
    /// </summary>
    void LevelSpeedUp() {
        isPlaying = false;
        StopAllCoroutines();
        ResetAllObj();
        Singleton<GUIManager>.Instance.ShowGridWin();
        // Level 10 wraps to 1 and raises speed, capped at 10. Example: level 10 at speed 3 becomes
        // level 1 at speed 4. At speed 10 only the level wraps.
        if (SaveManager.level == 10) {
            SaveManager.level = 1;
            if (SaveManager.speed < 10) {
                Singleton<GUIManager>.Instance.BoyAction();
                SaveManager.speed++;
                Singleton<GUIManager>.Instance.UpgradeSpeedNotification();
                Singleton<AudioManager>.Instance.GameWin();
            }
        }
        else {
            Singleton<GUIManager>.Instance.BoyAction();
            SaveManager.level++;
            Singleton<GUIManager>.Instance.UpgradeLevelNotification();
            Singleton<AudioManager>.Instance.GameWin();
        }
        // Recomputes timeMoveMinosEnemy from the new speed before the next round starts.
        SaveManager.ChangeGamesSetting();
        Singleton<GUIManager>.Instance.UpdateGUI();
        matchedNumber = 0;
        Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", matchedNumber + "/" + goal);
        StartCoroutine(FunctionLibrary.CallWithDelay(StartGame, Singleton<GUIManager>.Instance.timeShowingGridWin));
    }

    void ResetAllObj() {
        DestroyMinosEnemies();
        DestroyMinosPlayer();
    }

    public void MoveMinosPlayerUp() {
        if (!isPlaying) {
            return;
        }
        if (!isMovingMinosPlayerUp) {
            StartCoroutine("MoveMinosPlayerUpProcess");
        }
    }

    /// <summary>
    /// Raises the player row one unit per short wait up to the enemy row's height, then checks for
    /// a match. A hit stops the descent and scores as CheckMatchedMinos does. A miss does nothing
    /// here, and the enemy row keeps falling. Either way, the row then drops back to level - 1.
    /// </summary>
    IEnumerator MoveMinosPlayerUpProcess() {
        isMovingMinosPlayerUp = true;
        Singleton<AudioManager>.Instance.PlayMove();
        // Read once, so the climb target does not follow the enemy row if it steps down during the
        // climb.
        int currentMinoEnemyPosY = (int)leftMinoEnemy.transform.position.y;
        while ((int)(leftMinoPlayer.transform.position.y) < currentMinoEnemyPosY) {
            leftMinoPlayer.transform.position += new Vector3(0f, 1f, 0f);
            centerMinoPlayer.transform.position += new Vector3(0f, 1f, 0f);
            rightMinoPlayer.transform.position += new Vector3(0f, 1f, 0f);
            // WaitForSeconds resumes on a later frame, so a 0.005 s wait moves the row about one
            // unit per frame.
            yield return new WaitForSeconds(0.005f);
        }
        if (IsMatched()) {
            Singleton<AudioManager>.Instance.PlayLineClear();
            StopCoroutine("MoveMinosEnemyDown");
            DestroyMinosEnemies();
            UpdateScore();
            matchedNumber++;
            Singleton<GUIManager>.Instance.UpdateStatusGame("g o a l", matchedNumber + "/" + goal);
            if (matchedNumber == goal) {
                LevelSpeedUp();
            }
            else {
                // New enemies spawn while the player row is still raised; the loop below then
                // lowers it.
                ContinueSpawnMinosEnemy();
            }
        }
        while ((int)(leftMinoPlayer.transform.position.y) > SaveManager.level - 1) {
            leftMinoPlayer.transform.position += new Vector3(0f, -1f, 0f);
            centerMinoPlayer.transform.position += new Vector3(0f, -1f, 0f);
            rightMinoPlayer.transform.position += new Vector3(0f, -1f, 0f);
            yield return new WaitForSeconds(0.005f);
        }
        isMovingMinosPlayerUp = false;
    }


    /// <summary>
    /// Clears score, health, goal progress and all blocks, then hands control back to
    /// GameManager.FinishGame.
    /// </summary>
    public void FinishGame() {
        isPlaying = false;
        isMovingMinosPlayerUp = false;
        StopAllCoroutines();
        currentScore = 0;
        Singleton<GUIManager>.Instance.UpdateScore(0);
        healthPlayer = 4;
        Singleton<GUIManager>.Instance.ChangeStatePlayerHealth(false);
        matchedNumber = 0;
        Singleton<GUIManager>.Instance.UpdateStatusGame(string.Empty, string.Empty);
        ResetAllObj();
        Singleton<GameManager>.Instance.FinishGame();
    }

    /// <summary>
    /// Cycles the left block to the next prefab, wrapping the last index to 0 (with 4 prefabs, 3
    /// becomes 0), and respawns it on the bottom row.
    /// </summary>
    public void ChangeLeftMinoPlayer() {
        if (!isPlaying) {
            return;
        }
        if (isMovingMinosPlayerUp) {
            return;
        }

        Singleton<AudioManager>.Instance.PlayRotate();
        if (leftMinoPlayer) {
            Destroy(leftMinoPlayer);
        }
        if (leftMinoPlayerIndex == listMinosPrefab.Count - 1) {
            leftMinoPlayerIndex = 0;
        }
        else {
            leftMinoPlayerIndex++;
        }
        leftMinoPlayer = Instantiate(listMinosPrefab[leftMinoPlayerIndex], new Vector2(1, SaveManager.level - 1), Quaternion.identity);
    }

    /// <summary>
    /// Same cycle for the center column at x 4.
    /// </summary>
    public void ChangeCenterMinoPlayer() {
        if (!isPlaying) {
            return;
        }
        if (isMovingMinosPlayerUp) {
            return;
        }

        Singleton<AudioManager>.Instance.PlayRotate();
        if (centerMinoPlayer) {
            Destroy(centerMinoPlayer);
        }
        if (centerMinoPlayerIndex == listMinosPrefab.Count - 1) {
            centerMinoPlayerIndex = 0;
        }
        else {
            centerMinoPlayerIndex++;
        }
        centerMinoPlayer = Instantiate(listMinosPrefab[centerMinoPlayerIndex], new Vector2(4, SaveManager.level - 1), Quaternion.identity);
    }

    /// <summary>
    /// Same cycle for the right column at x 7.
    /// </summary>
    public void ChangeRightMinoPlayer() {
        if (!isPlaying) {
            return;
        }
        if (isMovingMinosPlayerUp) {
            return;
        }

        Singleton<AudioManager>.Instance.PlayRotate();
        if (rightMinoPlayer) {
            Destroy(rightMinoPlayer);
        }
        if (rightMinoPlayerIndex == listMinosPrefab.Count - 1) {
            rightMinoPlayerIndex = 0;
        }
        else {
            rightMinoPlayerIndex++;
        }
        rightMinoPlayer = Instantiate(listMinosPrefab[rightMinoPlayerIndex], new Vector2(7, SaveManager.level - 1), Quaternion.identity);
    }

}
