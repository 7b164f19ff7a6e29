/*
 * Holds settings and high scores as static fields shared by every game. ChangeGamesSetting derives
 * each game's timers and the Tetris goal from speed. SaveFile and LoadFile copy scores, the audio
 * flag, play count and skin to and from a JSON file in Application.persistentDataPath through
 * PlayerData. level and speed are not written to the file, so they start at 1 each run.
 */
using System;
using UnityEngine;
using System.IO;                         //for File

public static class SaveManager
{

    public static int highScoreTetris = 0;
    public static int highScoreTank = 0;
    public static int highScoreRacing = 0;
    public static int highScoreSnake = 0;
    public static int highScoreSupplementShooting = 0;
    public static int highScoreShootingPlayers = 0;
    public static int highScoreBrickBreaker = 0;
    public static int highScoreFrog = 0;
    public static int highScoreMatchThree = 0;
    public static int highScoreTetrisTwo = 0;
    public static int highScoreTetrisThree = 0;
    public static int highScoreTetrisFour = 0;

    public static int playCounts = 0;

    /// <summary>
    /// MatchThreeManager.LevelSpeedUp keeps this between 1 and 10, wrapping 10 back to 1; it also
    /// sets the match-three player row height.
    /// </summary>
    public static int level = 1;

    /// <summary>
    /// Raised up to 10 by MatchThreeManager; every timer in ChangeGamesSetting is derived from it.
    /// </summary>
    public static int speed = 1;

    public static int audioEnabled = 1;

    public static int skin = 0;

    public static float minoMoveDownTimer = 1f;

    public static int goalTetris = 20;
    public static float tankEnemyRateMoveTimer = 0.4f;
    public static float tankPlayerRateMoveTimer = 0.13f;
    public static float bulletEnemyRateMoveTimer = 0.07f;
    public static float bulletPlayerRateMoveTimer = 0.035f;
    public static float waitFireTimer = 0.3f;
    public static float seperatorsMoveTimer = 0.28f;
    public static float racerEnemyMoveTimer = 0.18f;
    public static float seperatorsMoveFastTimer = 0.04f;
    public static float racerEnemyMoveFastTimer = 0.018f;
    public static float snakeRateMoveTimer = 1f;

    public static float timeFallDownSupplementShooting = 3.25f;

    public static float timeFallDownShootingPlayers = 1.85f;

    public static float timeMoveBall = 0.285f;
    public static float timeMoveBallFast = 0.01f;

    public static float timeMoveCrocodile = 0.7f;

    public static float timeMoveMinosEnemy = 0.75f;

    /// <summary>
    /// Must be called after speed changes. A speed outside 1 to 10 leaves goalTetris and
    /// minoMoveDownTimer unchanged, but the linear formulas below still apply.
    /// </summary>
    public static void ChangeGamesSetting() {
        if (speed == 1) {
            goalTetris = 20;            //for Tetris
            minoMoveDownTimer = 1f;
        }
        if (speed == 2) {
            goalTetris = 25;
            minoMoveDownTimer = 0.75f;
        }
        if (speed == 3) {
            goalTetris = 30;
            minoMoveDownTimer = 0.6f;
        }
        if (speed == 4) {
            goalTetris = 35;
            minoMoveDownTimer = 0.5f;
        }
        if (speed == 5) {
            goalTetris = 40;
            minoMoveDownTimer = 0.4f;
        }
        if (speed == 6) {
            goalTetris = 45;
            minoMoveDownTimer = 0.3f;
        }
        if (speed == 7) {
            goalTetris = 50;
            minoMoveDownTimer = 0.25f;
        }
        if (speed == 8) {
            goalTetris = 55;
            minoMoveDownTimer = 0.2f;
        }
        if (speed == 9) {
            goalTetris = 60;
            minoMoveDownTimer = 0.15f;
        }
        // goalTetris is not set at speed 10, so it keeps its last value, for example 60 after
        // going from speed 9.
        if (speed == 10) {
            minoMoveDownTimer = 0.1f;
        }
        // Each timer falls linearly with speed. Example: timeMoveMinosEnemy is 0.75 - 9 * 0.055 =
        // 0.255 s at speed 10, and tankEnemyRateMoveTimer is 0.4 - 0.27 = 0.13 s.
        tankEnemyRateMoveTimer = 0.4f - (speed - 1) * 0.03f;                //for Tank
        bulletEnemyRateMoveTimer = 0.07f - (speed - 1) * 0.0039f;
        seperatorsMoveTimer = 0.28f - (speed - 1) * 0.0222f;                //for Racing
        racerEnemyMoveTimer = 0.18f - (speed - 1) * 0.015f;
        snakeRateMoveTimer = 1f - (speed - 1) * 0.089f;     //for Snake
        timeFallDownSupplementShooting = 3.5f - (speed - 1) * 0.2f;
        timeFallDownShootingPlayers = 1.85f - (speed - 1) * 0.125f;     //shooting two player
        timeMoveBall = 0.285f - (speed - 1) * 0.0272f;
        timeMoveCrocodile = 0.7f - (speed - 1) * 0.0222f;
        timeMoveMinosEnemy = 0.75f - (speed - 1) * 0.055f;
    }

    /// <summary>
    /// Rewrites the whole file on each call; File.WriteAllText creates or replaces it.
    /// </summary>
    public static void SaveFile() {
        string path = Application.persistentDataPath + "/playerInfo.dat";      //path = ...\AppData\LocalLow\<company>\<product>\playerInfo.dat

        PlayerData data = new PlayerData();
        data.highScoreTetris = SaveManager.highScoreTetris;
        data.highScoreTank = SaveManager.highScoreTank;
        data.highScoreRacing = SaveManager.highScoreRacing;
        data.highScoreSnake = SaveManager.highScoreSnake;
        data.highScoreSupplementShooting = SaveManager.highScoreSupplementShooting;
        data.highScoreShootingPlayers = SaveManager.highScoreShootingPlayers;
        data.highScoreBrickBreaker = SaveManager.highScoreBrickBreaker;
        data.highScoreFrog = SaveManager.highScoreFrog;
        data.highScoreMatchThree = SaveManager.highScoreMatchThree;
        data.highScoreTetrisTwo = SaveManager.highScoreTetrisTwo;
        data.highScoreTetrisThree = SaveManager.highScoreTetrisThree;
        data.highScoreTetrisFour = SaveManager.highScoreTetrisFour;
        data.audioEnabled = SaveManager.audioEnabled;
        data.playCounts = SaveManager.playCounts;
        data.skin = SaveManager.skin;

        // JsonUtility writes the public fields of the [Serializable] PlayerData, using field names
        // as keys.
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// On first run no file exists, so the current in-memory values are written first and then read
    /// back unchanged.
    /// </summary>
    public static void LoadFile() {
        if (!File.Exists(Application.persistentDataPath + "/playerInfo.dat")) {
            SaveFile();
        }
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat")) {
            string json = File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");
            PlayerData data = JsonUtility.FromJson<PlayerData>(json);

            SaveManager.highScoreTetris = data.highScoreTetris;
            SaveManager.highScoreTank = data.highScoreTank;
            SaveManager.highScoreRacing = data.highScoreRacing;
            SaveManager.highScoreSnake = data.highScoreSnake;
            SaveManager.highScoreSupplementShooting = data.highScoreSupplementShooting;
            SaveManager.highScoreShootingPlayers = data.highScoreShootingPlayers;
            SaveManager.highScoreBrickBreaker = data.highScoreBrickBreaker;
            SaveManager.highScoreFrog = data.highScoreFrog;
            SaveManager.highScoreMatchThree = data.highScoreMatchThree;
            SaveManager.highScoreTetrisTwo = data.highScoreTetrisTwo;
            SaveManager.highScoreTetrisThree = data.highScoreTetrisThree;
            SaveManager.highScoreTetrisFour = data.highScoreTetrisFour;
            SaveManager.audioEnabled = data.audioEnabled;
            SaveManager.playCounts = data.playCounts;
            SaveManager.skin = data.skin;
        }
    }

}

/// <summary>
/// Mirrors the saved fields one to one. The field names are the JSON keys, so renaming a field
/// stops that value loading from earlier files.
/// </summary>
[Serializable]
class PlayerData {
    public int highScoreTetris = 0;
    public int highScoreTank = 0;
    public int highScoreRacing = 0;
    public int highScoreSnake = 0;
    public int highScoreSupplementShooting = 0;
    public int highScoreShootingPlayers = 0;
    public int highScoreBrickBreaker = 0;
    public int highScoreFrog = 0;
    public int highScoreMatchThree = 0;
    public int highScoreTetrisTwo = 0;
    public int highScoreTetrisThree = 0;
    public int highScoreTetrisFour = 0;

    public int playCounts = 0;

    public int audioEnabled = 1;

    public int skin = 1;
}
