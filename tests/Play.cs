// Test helpers: load the example's scenes from a clean start and drive them as the example does.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static bool registered;

    // Loads a scene with nothing saved and the game-wide statics as at launch, and runs its first frame.
    public static void Load(int scene)
    {
        if (!registered) Scenes.Register();
        registered = true;
        PlayerPrefs.DeleteAll();
        DataManager.versionReceived = DataManager.simplified = DataManager.thirdPerson = false;
        DataManager.GamePaused = DataManager.LoadingProgress = false;
        Engine.Release();
        Engine.LoadScene(scene);
        Engine.Frames(2);
    }

    public static GameObject Find(string path) { return Host.Find(path); }
    // Stands the player at (x, 1.6, z), where a job is not about walking there.
    public static void Put(float x, float z) { Host.Find("Player").transform.position = new Vector3(x, 1.6f, z); }
    public static T Get<T>(string path) { return Host.Find(path).GetComponent<T>(); }
    public static string Run(string command) { return Host.Run(command); }
}
