/*
 * Checks enemies in scene 1 through the Play helpers. Each test loads the level fresh, places the
 * player with Play.Put where walking there is not the point, steps frames with held inputs through
 * Play.Run, and then reads component state. The tests cover the target dummy, the turret's health
 * regrowth, the turret's view and firing, the dark turret's ray and the timed explosion.
 * DataManager.EnemiesKilled is a static counter, so each count asserted here relies on the level
 * start resetting it, as LevelTests checks.
 */
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void DummyDiesOnTheThirdHitWithOneKillAndItsEffects()
    {
        Play.Load(1);
        var dummy = Play.Get<TargetDummy>("TargetDummy");
        var audio = Play.Get<AudioSource>("TargetDummy");
        ParticleSystem explosion = Play.Get<ParticleSystem>("TargetDummy/Explosion");
        // Eight frames of held fire leave the dummy alive at 10 health, and six more finish it, so
        // the kill lands between frames 8 and 14 of firing.
        Play.Run("8 Fire1");
        Assert.Equal(10, dummy.currentHealth);
        Assert.False(dummy.isDead);
        Play.Run("6 Fire1");
        Assert.True(dummy.isDead);
        Assert.Equal(1, DataManager.EnemiesKilled);
        Assert.Equal("Explosion", audio.lastPlayed.name);
        Assert.True(explosion.isPlaying);
        // Thirty more frames of fire on the dead dummy must not count a second kill or replay the
        // sound, so death is handled once; afterwards the Statue child is gone and the collider is
        // off.
        Play.Run("30 Fire1");
        Assert.Equal(1, DataManager.EnemiesKilled);
        Assert.Equal(1, audio.playCount);
        Assert.True(dummy.transform.Find("Statue") == null);
        Assert.False(dummy.GetComponent<Collider>().enabled);
    }

    [Fact]
    public void EnemyRegrowsOnlyAfterTheDelayAndDiesWithSmoke()
    {
        Play.Load(1);
        // At (30, 20) the player is in the turret's reach, and 14 frames of fire bring it from
        // full to 70 health.
        Play.Put(30, 20);
        var turret = Play.Get<Enemy>("Turret");
        Play.Run("14 Fire1");
        Assert.Equal(70, turret.currentHealth);
        // There is no regrowth during 270 idle frames but some within the next 60, so the delay
        // after the last hit ends between those marks; the 70.5 to 75 range caps how fast it
        // climbs.
        Play.Run("270");
        Assert.Equal(70, turret.currentHealth);
        Play.Run("60");
        Assert.InRange(turret.currentHealth, 70.5f, 75);
        // Sixty frames of fire from 70 health kill the turret; death starts the smoke and disables
        // both the view and the shooting components.
        Play.Run("60 Fire1");
        Assert.True(turret.isDead);
        Assert.Equal(1, DataManager.EnemiesKilled);
        Assert.True(Play.Get<ParticleSystem>("Turret/Smoke").isPlaying);
        Assert.False(Play.Get<FieldOfView>("Turret").enabled);
        Assert.False(Play.Get<EnemyShooting>("Turret").enabled);
    }

    [Fact]
    public void TurretSeesFiresAndStopsWhenTheViewIsLost()
    {
        Play.Load(1);
        var player = Play.Get<Player>("Player");
        var audio = Play.Get<AudioSource>("Turret");
        Animator pipes = Play.Get<Animator>("Turret/XRotator/YRotator/Head/RotatePipes");
        Transform dark = Play.Find("DarkTurret/XRotator").transform;
        Assert.True(Vector3.Angle(dark.forward, new Vector3(30, 0, -30)) < 1);
        // (20, 30) is the spot the field-of-view test shows the turret can see; the 15 frames let
        // it acquire the player before the shot count is taken.
        Play.Put(20, 30);
        Play.Run("15");
        int shots = audio.playCount;
        Play.Run("60");
        // Shots are counted by audio plays, so 8 to 10 plays in 60 frames bound the fire rate.
        Assert.InRange(audio.playCount - shots, 8, 10);
        Assert.True(player.currentHealth < 99);
        Assert.True(pipes.GetBool("Firing"));
        Assert.True(Play.Get<ParticleSystem>("Turret/XRotator/YRotator/Head/Firepoint/Muzzle").isPlaying);
        Assert.True(Vector3.Angle(Play.Find("Turret/XRotator").transform.forward, Vector3.left) < 1);
        Assert.NotEmpty(Play.Get<MeshFilter>("Turret/ViewVisualisation").mesh.vertices);
        // The dark turret has turned to face +x yet has fired nothing, so at this spot turning
        // toward the player does not bring a shot.
        Assert.True(Vector3.Angle(dark.forward, new Vector3(50, 0, 0)) < 1);
        Assert.Equal(0, Play.Get<AudioSource>("DarkTurret").playCount);
        // At (45, 30) the view is lost; the 20 frames let firing wind down before counting, then
        // 30 frames add no shots and the Firing flag is cleared.
        Play.Put(45, 30);
        Play.Run("20");
        shots = audio.playCount;
        Play.Run("30");
        Assert.Equal(shots, audio.playCount);
        Assert.False(pipes.GetBool("Firing"));
    }

    [Fact]
    public void TurretDoesNotSeeBehindAnObstacleOrOutsideItsAngleOrRadius()
    {
        Play.Load(1);
        var view = Play.Get<FieldOfView>("Turret");
        // Each spot gets 20 frames so the view has refreshed before visibleTargets is read, and
        // the list must be empty at all three.
        foreach (var place in new[] { new Vector2(20, 40), new Vector2(30, 40), new Vector2(14, 30) })
        {
            Play.Put(place.x, place.y);
            Play.Run("20");
            Assert.Empty(view.visibleTargets);
        }
        // The control spot shows that the same setup sees exactly one target.
        Play.Put(20, 30);
        Play.Run("20");
        Assert.Single(view.visibleTargets);
    }

    [Fact]
    public void DarkTurretFiresWhenItsRayReachesThePlayer()
    {
        Play.Load(1);
        // From (-20, 30), 40 frames are enough for the dark turret to fire at the player and hurt
        // them.
        Play.Put(-20, 30);
        Play.Run("40");
        Assert.True(Play.Get<AudioSource>("DarkTurret").playCount > 0);
        Assert.True(Play.Get<Player>("Player").currentHealth < 100);
        Assert.True(Play.Get<Animator>("DarkTurret/XRotator/YRotator/Head/RotatePipes").GetBool("Firing"));
    }

    [Fact]
    public void ExplosionStopsAndIsRemovedAfterItsTime()
    {
        // The test enters through the main menu, waiting 300 frames there and 70 after PlayGame,
        // instead of loading scene 1 directly.
        Play.Load(0);
        Play.Run("300");
        Play.Run("call MainMenu PlayGame");
        Play.Run("70");
        ParticleSystem explosion = Play.Get<ParticleSystem>("TargetDummy/Explosion");
        // As in the first test, 14 frames of fire kill the dummy and start the explosion; it stops
        // emitting within 186 frames and its object is destroyed within 120 more, which Unity's
        // overloaded == reports as null.
        Play.Run("14 Fire1");
        Assert.True(explosion.isEmitting);
        Play.Run("186");
        Assert.False(explosion.isEmitting);
        Play.Run("120");
        Assert.True(explosion == null);
    }
}
