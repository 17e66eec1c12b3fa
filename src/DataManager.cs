/*
 * Holds game-wide state in static fields, so every script in every scene of the session reads the
 * same values; an instance's Start resets only GameOver.
 */
using UnityEngine;

public class DataManager : MonoBehaviour
{
    void Start()
    {
        GameOver = false;
    }

    /// <summary>
    /// Wraps the public isPaused field, so writing either one changes the same flag.
    /// </summary>
    public static bool GamePaused
    {
        get { return isPaused; }

        set { isPaused = value; }
    }

    public static string SpawnLocation
    {
        set { spawnPoint = value; }

        get { return spawnPoint; }
    }

    public static bool GameOver
    {
        set { gameOver = value; }
        get { return gameOver; }
    }

    public static bool LoadingProgress
    {
        set { loadingProgress = value; }
        get { return loadingProgress; }
    }

    public static int EnemiesKilled
    {
        set { enemiesKilled = value; }
        get { return enemiesKilled; }
    }

    static string spawnPoint = "SpawnPoint (1)";

    public static bool isPaused, versionReceived, simplified, thirdPerson;

	static int enemiesKilled;

    static bool gameOver, loadingProgress;

}
