/*
 * Holds the shared Setup helpers and the level tests for spawning, death and respawn, health
 * regrowth, trigger zones, level completion, death cameras and the dissolve material. Setup.Level
 * loads the level itself so GameManager fields can be set between scene load and Start, which
 * Play.Load cannot do. The other Setup members are shorthands over Play.Find and Play.Get used
 * across the test classes. Spawn positions are checked within half a unit through Near.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public static class Setup
{
    // A level as at launch, its GameManager set as in the inspector before Start runs.
    public static void Level(int scene, System.Action<GameManager> inspector)
    {
        Play.Load(0);
        // This flag is cleared again after Load(0) has run the main menu's frames, so the level
        // starts with it as at launch.
        DataManager.versionReceived = false;
        Engine.LoadScene(scene);
        // The callback runs after LoadScene but before the two frames, so its values are in place
        // when Start runs.
        inspector(GameManager.instance);
        Engine.Frames(2);
    }

    public static Transform Player => Play.Find("Player").transform;
    public static T Of<T>() => Play.Get<T>("Player");
    public static bool On(string path) => Play.Find(path).activeSelf;
    public static string Text => Play.Get<TMP_Text>("UI/UIText").text;
}

public class LevelTests
{
    /// <summary>
    /// These are the positions for spawn points 1 and 2, both at the height 1.6 that Play.Put also
    /// uses.
    /// </summary>
    static readonly Vector3 Spawn1 = new Vector3(0, 1.6f, 0), Spawn2 = new Vector3(0, 1.6f, 50);

    /// <summary>
    /// The actual position is passed as the message, so a failure shows where the player ended up.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.5f, actual.ToString()); }

    [Fact]
    public void StartSpawnsAtFirstSpawnPoint()
    {
        // The counter is set beforehand to show that the level start resets it to 0.
        DataManager.EnemiesKilled = 3;
        Play.Load(1);
        GameManager gm = GameManager.instance;
        GameObject view0 = Play.Find("SceneCamera0/View");
        Assert.Equal(new[] { view0, Play.Find("SceneCamera1/View") }, gm.sceneCameras);
        Assert.False(view0.activeSelf);
        Assert.Equal(0, DataManager.EnemiesKilled);
        Assert.Equal("SpawnPoint (1)", DataManager.SpawnLocation);
        Assert.Same(Play.Find("Player"), gm.playerInstance);
        Near(Spawn1, Setup.Player.position);
    }

    [Fact]
    public void AltSpawnAndVersionTakenOnce()
    {
        // With alt spawning and spawn point 2, the player starts near z 50 and simplified mode
        // turns the camera lights off. After quitting and playing again from the menu, the player
        // is back at spawn 1 while simplified stays on, so the inspector spawn values are not
        // taken a second time.
        Setup.Level(1, g => { g.enabledAltSpawning = true; g.spawnPoint = 2; g.simplified = true; });
        Near(Spawn2, Setup.Player.position);
        Assert.True(DataManager.simplified);
        Assert.False(Setup.On("Player/Camera/Lights"));
        Play.Run("call UI Quit");
        Play.Run("2");
        Play.Run("call MainMenu PlayGame");
        Play.Run("65");
        Assert.True(GameManager.instance.simplified);
        Near(Spawn1, Setup.Player.position);
    }

    [Fact]
    public void DeathAndRespawn()
    {
        Play.Load(1);
        Player player = Setup.Of<Player>();
        GameObject view = Play.Find("SceneCamera0/View"), gun = Play.Find("Player/Camera/Gun"), ui = Play.Find("UI");
        Play.Run("20 Vertical=1");
        Play.Run("call Player TakeDamage 40");
        Play.Run("1");
        Assert.InRange(player.currentHealth, 59.9f, 60.1f);
        // K kills the player: the death explosion, its sound and the scene camera come on, while
        // control, the gun and the UI go off.
        Play.Run("1 K");
        Assert.True(player.isDead && Setup.On("Player/Explosion") && view.activeSelf);
        Assert.False(Setup.Of<PlayerController>().enabled || gun.activeSelf || ui.activeSelf);
        Assert.Equal("Explosion", Setup.Of<AudioSource>().lastPlayed.name);
        // The player is still dead after 170 frames and alive after 15 more, so respawn falls in
        // that window and restores 100 health at spawn 1.
        Play.Run("170");
        Assert.True(player.isDead);
        Play.Run("15");
        Assert.False(player.isDead || view.activeSelf || Setup.On("Player/Explosion"));
        Assert.True(Setup.Of<PlayerController>().enabled && gun.activeSelf && ui.activeSelf);
        Assert.Equal(100f, player.currentHealth, 0);
        Near(Spawn1, Setup.Player.position);
    }

    [Fact]
    public void HealthRegrowsAfterDelay()
    {
        Play.Load(1);
        Player player = Setup.Of<Player>();
        // With a one-unit delay, health reads 50 (100 - 40 - 10) 55 frames after the second hit
        // and has risen 10 frames later.
        player.healthReplenishmentTime = 1;
        Play.Run("call Player TakeDamage 40");
        Play.Run("40");
        Play.Run("call Player TakeDamage 10");
        Play.Run("55");
        Assert.InRange(player.currentHealth, 49.9f, 50.1f);
        Play.Run("10");
        Assert.True(player.currentHealth > 50.2f);
    }

    [Fact]
    public void SpeechSpawnPointAndWaterTriggers()
    {
        Play.Load(1);
        // Respawn time is shortened to 0.5 so the 40 frames after drowning cover it.
        GameManager.instance.respawnTime = 0.5f;
        Player player = Setup.Of<Player>();
        Play.Run("18 Horizontal=1");
        Play.Run("24 Vertical=1 Sprint");
        Assert.Equal("Shoot the dummy ahead.", Setup.Text);
        Play.Run("170 Vertical=1 Sprint");
        Assert.Equal("SpawnPoint (1)", DataManager.SpawnLocation);
        // Stepping left after the first spawn trigger reaches the second one, which becomes the
        // respawn point; the walk then ends in water, and respawn puts the player at Spawn2.
        Play.Run("18 Horizontal=-1");
        Assert.Equal("SpawnPoint (2)", DataManager.SpawnLocation);
        Play.Run("45 Horizontal=-1 Vertical=1 Sprint");
        Assert.True(player.isDead);
        Play.Run("40");
        Assert.False(player.isDead);
        Near(Spawn2, Setup.Player.position);
    }

    [Fact]
    public void SpeechShownOnceClearedAfter2s()
    {
        Play.Load(1);
        // The text persists through 100 idle frames and is gone 25 frames later; walking back over
        // the trigger, with z landing between 5 and 7, does not show it again.
        Play.Run("40 Vertical=1");
        Assert.Equal("Shoot the dummy ahead.", Setup.Text);
        Play.Run("8 Vertical=1");
        Play.Run("100");
        Assert.Equal("Shoot the dummy ahead.", Setup.Text);
        Play.Run("25");
        Assert.True(string.IsNullOrEmpty(Setup.Text));
        Play.Run("10 Vertical=-1");
        Assert.InRange(Setup.Player.position.z, 5, 7);
        Assert.True(string.IsNullOrEmpty(Setup.Text));
    }

    [Fact]
    public void LaserHurtsOnlyWhileOn()
    {
        Play.Load(1);
        Player player = Setup.Of<Player>();
        GameObject beam = Play.Find("Laser/Beam");
        Play.Run("24 Horizontal=-1");
        Play.Run("150 Vertical=1 Sprint");
        Play.Run("24 Horizontal=-1");
        // The loops step one frame at a time, at most 240, to line up with the beam's edges: first
        // the moment it turns off, later the moment it turns on.
        for (int i = 0; i < 240 && beam.activeSelf; i++) Play.Run("1");
        float health = player.currentHealth;
        Play.Run("30");
        Assert.False(beam.activeSelf);
        // While the beam is off, health may only stay or rise; 10 frames inside the beam take more
        // than 10.
        Assert.True(player.currentHealth >= health);
        for (int i = 0; i < 240 && !beam.activeSelf; i++) Play.Run("1");
        Play.Run("10");
        Assert.True(player.currentHealth < health - 10);
    }

    [Fact]
    public void LevelCompleteLoadsNextLevel()
    {
        // From spawn point 2 the sprint reaches the level end; the scene is still Map1 after 180
        // frames and Map5 60 frames later.
        Setup.Level(1, g => { g.enabledAltSpawning = true; g.spawnPoint = 2; });
        Play.Run("180 Vertical=1 Sprint");
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        Play.Run("60");
        Assert.Equal("Map5", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CameraChangerSetsDeathCamera()
    {
        Play.Load(1);
        // Walking 80 frames sets SceneCamera1 as the death camera, which stays off until K kills
        // the player.
        Play.Run("80 Vertical=1");
        GameObject view1 = Play.Find("SceneCamera1/View");
        Assert.Same(view1, GameManager.instance.sceneCamera);
        Assert.False(view1.activeSelf);
        Play.Run("1 K");
        Assert.True(view1.activeSelf);
        Assert.False(Setup.On("SceneCamera0/View"));
    }

    [Fact]
    public void DissolverFollowsPlayer()
    {
        // Scenes 1 and 2 use different dissolve materials, and in each the material's _Position
        // equals the player's position with w 0, compared exactly.
        foreach (int scene in new[] { 1, 2 })
        {
            Play.Load(scene);
            Play.Run("30 Vertical=1 Horizontal=1");
            Material mat = Setup.Of<SetPosition>().mat;
            Assert.Equal(scene == 1 ? "Dissolver" : "LastLevelDissolver", mat.name);
            Vector3 p = Setup.Player.position;
            Assert.Equal(new Vector4(p.x, p.y, p.z, 0), mat.GetVector("_Position"));
        }
    }
}
