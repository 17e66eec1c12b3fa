/*
 * Checks the player's gun in scene 1: a Fire1 shot damages the dummy, plays sound, muzzle flashes
 * and a hit effect and adds heat, overheat blocks fire until cooling, and a key combination opens
 * the blast door. PlayerShooting is fetched through Setup on each access, and tests tune its
 * fields first so timing is predictable.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShootingTests
{
    static PlayerShooting Shooting => Setup.Of<PlayerShooting>();

    [Fact]
    public void Fire1ShootsEnemyAhead()
    {
        Play.Load(1);
        Shooting.hitTargetCrosshairSpeed = 2;
        TargetDummy dummy = Play.Get<TargetDummy>("TargetDummy");
        Image marker = Play.Get<Image>("UI/HitMarker3");
        Play.Run("1 Fire1");
        Assert.Equal(20, dummy.currentHealth);
        Assert.Equal("Shot", Setup.Of<AudioSource>().lastPlayed.name);
        Assert.True(new[] { 0, 1, 2, 3 }.All(i => Play.Get<ParticleSystem>("MuzzleFlash" + i).isPlaying));
        Assert.Equal(new Vector3(0, 2.2f, 19.5f), Play.Find("HitEffect(Clone)").transform.position);
        Assert.True(Shooting.weapons.CurrentHeat > 0);
        Play.Run("5 Fire1");
        // Five more frames of firing add no damage, so the next shot lands only later, during the
        // 10-frame burst that kills the dummy.
        Assert.Equal(20, dummy.currentHealth);
        Play.Run("10 Fire1");
        Assert.True(dummy.isDead);
        Assert.Equal(1, DataManager.EnemiesKilled);
        float top = 0;
        // Alpha is sampled each frame for 80 frames: the marker peaks at full alpha 1 and has
        // faded to 0 by the end.
        for (int i = 0; i < 80; i++, top = Mathf.Max(top, marker.color.a)) Play.Run("1");
        Assert.Equal((1f, 0f), (top, marker.color.a));
    }

    [Fact]
    public void HeatStopsFireAndCools()
    {
        Play.Load(1);
        Shooting.weapons.HeatUpSpeed = 1;
        AudioSource audio = Setup.Of<AudioSource>();
        // With HeatUpSpeed 1, 70 frames of fire push heat past 0.99, and the next 30 frames of
        // firing play no sound.
        Play.Run("70 Fire1");
        int shots = audio.playCount;
        Assert.True(shots > 5 && Shooting.weapons.CurrentHeat > 0.99f);
        Play.Run("30 Fire1");
        Assert.Equal(shots, audio.playCount);
        Play.Run("30");
        // 30 idle frames cool heat to 0.85–0.95, enough for firing to resume.
        Assert.InRange(Shooting.weapons.CurrentHeat, 0.85f, 0.95f);
        Play.Run("10 Fire1");
        Assert.True(audio.playCount > shots);
    }

    [Fact]
    public void OPageUpOpensBlastDoor()
    {
        Play.Load(1);
        Play.Run("30 Mouse_X=0.5");
        // O and PageUp on separate frames leave the door shut; only together on one frame do they
        // open it.
        Play.Run("1 O");
        Play.Run("1 PageUp");
        Animator door = Play.Get<Animator>("BlastDoor");
        Assert.False(door.GetBool("Open"));
        Play.Run("1 O PageUp");
        Assert.True(door.GetBool("Open"));
    }
}
