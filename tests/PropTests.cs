/*
 * Drives scene 1 (Map1) frame by frame through Play and checks its props: the extinguisher and
 * fire, a bullet and its decal, the water sound, the arrow-driven wheel and the reset control.
 * Each test loads the scene again, runs a counted number of frames with optional input tokens,
 * then reads positions, component state or the static DataManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PropTests
{
    /// <summary>
    /// Compares by distance, not equality, so small physics drift within 0.1 units passes; the
    /// message shows the actual position on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.1f, "at " + actual); }

    [Fact]
    public void ExtinguisherSprayPutsOutTheFire()
    {
        Play.Load(1);
        var fire = Play.Get<ParticleSystem>("Fire");
        // The fire must start stopped so the final check shows it being put out rather than never
        // running.
        Assert.False(fire.isPlaying);
        fire.Play();
        Play.Run("2");
        Assert.False(fire.isPlaying);
    }

    [Fact]
    public void BulletFliesUntilTheObstacleAndDecalGoesAfterItsLifetime()
    {
        Play.Load(1);
        GameObject bullet = Play.Find("Bullet"), decal = Play.Find("Decal");
        Play.Run("13");
        Near(new Vector3(20, 3, 65), bullet.transform.position);
        Play.Run("20");
        // A destroyed Unity object compares equal to null through its overloaded ==, so the held
        // references still detect destruction.
        Assert.True(bullet == null);
        // The decal is still there 250 frames after the bullet is gone and gone 20 frames later,
        // which brackets its lifetime.
        Play.Run("250");
        Assert.True(decal != null);
        Play.Run("20");
        Assert.True(decal == null);
    }

    [Fact]
    public void BulletMissingEveryObstacleIsGoneAfterItsLife()
    {
        Play.Load(1);
        // With the board disabled nothing stops the bullet, so only its lifetime can remove it.
        Play.Find("TargetBoard").SetActive(false);
        GameObject bullet = Play.Find("Bullet");
        Play.Run("110");
        Assert.True(bullet != null && bullet.transform.position.z > 90);
        Play.Run("10");
        Assert.True(bullet == null);
    }

    [Fact]
    public void WaterSoundFollowsThePlayerAlongTheNearestStretch()
    {
        Play.Load(1);
        Transform sound = Play.Find("WaterSound/Sound").transform;
        Play.Run("150");
        // The sound takes the nearest point of its stretch: the start gives (-10, 0, 50), the
        // player at (-15, 40) gives (-15, 0, 50) and at (-5, 60) gives (-10, 0, 60).
        Near(new Vector3(-10, 0, 50), sound.position);
        Play.Put(-15, 40);
        Play.Run("150");
        Near(new Vector3(-15, 0, 50), sound.position);
        Play.Put(-5, 60);
        Play.Run("150");
        Near(new Vector3(-10, 0, 60), sound.position);
    }

    [Fact]
    public void ArrowsSpinTheWheelEitherWayWithClampedMotion()
    {
        Play.Load(1);
        var wheel = Play.Get<Rigidbody>("Wheel");
        Material m = Play.Get<MeshRenderer>("Wheel").material;
        Play.Run("30 UpArrow");
        Assert.True(wheel.angularVelocity.x < 0);
        // The motion amount is the spin divided by 100 with its sign flipped, so an angular x of
        // -12 gives 0.12.
        Assert.Equal(-wheel.angularVelocity.x / 100, m.GetFloat("_MotionAmount"), 3);
        Play.Run("40 UpArrow");
        // Longer spinning clamps the amount at 0.25, and reversing the spin clamps it at -0.25.
        Assert.Equal(0.25f, m.GetFloat("_MotionAmount"));
        Play.Run("140 DownArrow");
        Assert.True(wheel.angularVelocity.x > 0);
        Assert.Equal(-0.25f, m.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void ResetButtonReloadsTheScene()
    {
        Play.Load(1);
        GameObject dummy = Play.Find("TargetDummy");
        Play.Run("14 Fire1");
        Play.Run("30 Vertical=1");
        Play.Run("1 ResetObject");
        Play.Run("2");
        Assert.Equal("Map1", SceneManager.GetActiveScene().name);
        // The reload replaces every scene object, so the old dummy reads as destroyed while the
        // new one is alive and the kill count is back to 0.
        Assert.True(dummy == null);
        Assert.False(Play.Get<TargetDummy>("TargetDummy").isDead);
        Assert.Equal(0, DataManager.EnemiesKilled);
        Assert.Equal(new Vector3(0, 1.6f, 0), Play.Find("Player").transform.position);
    }
}
