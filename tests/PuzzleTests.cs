/*
 * Checks the cube puzzle in scene 1: carrying the cube, riding the patrol platform, returning from
 * terminators and water, doors driven by the button and kill count, and spawn points. The helpers
 * read scene objects by name on each call and script common moves. CarryCubeTo picks the cube up
 * at the table (8, 1) and releases it elsewhere, and CubeOnButton releases it over the button. A
 * returned cube is expected at (8, 2.2, 5) under Pickups, and a carried one under
 * PickupPlaceholder.
 */
using UnityEngine;
using Xunit;

public class PuzzleTests
{
    static Transform Cube { get { return Play.Find("Cube").transform; } }
    static float PlatformZ { get { return Play.Find("Platform").transform.position.z; } }
    static bool Open(string door) { return Play.Get<Animator>(door).GetBool("Open"); }
    /// <summary>
    /// Lamp state is read as a material name, compared with ButtonActive or ButtonInactive.
    /// </summary>
    static string Lamp(string lamp) { return Play.Get<MeshRenderer>(lamp).material.name; }

    // Presses a carry control, lets two frames pass and checks what holds the cube.
    static void Press(string command, string holder)
    {
        Play.Run(command);
        Play.Run("2");
        Assert.Equal(holder, Cube.parent.name);
    }

    // Picks the cube up from its table and drops it where the player stands at (x, 1.6, z).
    static void CarryCubeTo(float x, float z)
    {
        Play.Put(8, 1);
        Play.Run("1 Use");
        Play.Put(x, z);
        // The two frames let the carried cube reach the new spot before the second Use releases
        // it.
        Play.Run("2");
        Play.Run("1 Use");
    }

    // Drops the cube onto the pressure button.
    static void CubeOnButton()
    {
        CarryCubeTo(8, 12);
        // The 40 frames let the released cube fall and settle on the button.
        Play.Run("40");
    }

    [Fact]
    public void CubeRidingThePlatformIntoTheTerminatorGoesBack()
    {
        Play.Load(1);
        CarryCubeTo(13, 0);
        Play.Run("150");
        // The terminator is moved onto the riding cube, so the test does not depend on the
        // platform's route.
        Play.Find("CubeTerminator").transform.position = Cube.position;
        Play.Run("40");
        Assert.True(Vector3.Distance(new Vector3(8, 2.2f, 5), Cube.position) < 0.05f);
        Assert.Equal("Pickups", Cube.parent.name);
    }

    [Fact]
    public void UsePicksUpTheCubeInReachAndDropsItBack()
    {
        Play.Load(1);
        Transform cube = Cube, holder = Play.Find("Player/Camera/PickupPlaceholder").transform;
        var body = cube.GetComponent<Rigidbody>();
        // 48 frames walking right bring the cube in reach, and 60 frames walking back show it
        // follows the holder.
        Play.Run("48 Horizontal=1");
        Play.Run("1 Use");
        Play.Run("60 Horizontal=-1");
        Assert.Equal(holder, cube.parent);
        Assert.Equal(holder.position, cube.position);
        Assert.False(body.useGravity);
        Play.Run("1 Use");
        Play.Run("30");
        Assert.Equal("Pickups", cube.parent.name);
        Assert.True(body.useGravity);
        // On release gravity is restored and the cube falls below y 1.
        Assert.True(cube.position.y < 1);
    }

    [Fact]
    public void PickUpButtonTogglesOnlyWithAPickupInReach()
    {
        Play.Load(1);
        // Away from the cube, neither Use nor the UI button picks anything up.
        Play.Run("1 Use");
        Play.Run("call UI PickUpItem");
        Play.Run("2");
        Assert.False(Play.Get<Psychokinesis>("Player").targetPickedUp);
        Assert.Equal("Pickups", Cube.parent.name);
        Play.Put(8, 1);
        Play.Run("2");
        // In reach, the UI button toggles: the first call picks up, the second drops.
        Press("call UI PickUpItem", "PickupPlaceholder");
        Press("call UI PickUpItem", "Pickups");
    }

    [Fact]
    public void SimplifiedModeCarriesWithAltUseOnly()
    {
        Play.Load(0);
        // Simplification must be set before PlayGame, and the 70 frames let Map1 load.
        Play.Run("call MainMenu SetSimplification true");
        Play.Run("call MainMenu PlayGame");
        Play.Run("70");
        Play.Put(8, 1);
        // In simplified mode Use no longer picks up; only AltUse toggles the carry.
        Press("1 Use", "Pickups");
        Press("1 AltUse", "PickupPlaceholder");
        Press("1 AltUse", "Pickups");
    }

    [Fact]
    public void CarriedCubeTouchingTheTerminatorGoesBackAndIsLetGo()
    {
        Play.Load(1);
        Play.Put(8, 1);
        Play.Run("1 Use");
        // Carrying the cube onto the terminator at (15, 37) returns it within 3 frames and clears
        // targetPickedUp.
        Play.Put(15, 37);
        Play.Run("3");
        Assert.Equal(new Vector3(8, 2.2f, 5), Cube.position);
        Assert.Equal("Pickups", Cube.parent.name);
        Assert.False(Play.Get<Psychokinesis>("Player").targetPickedUp);
    }

    [Fact]
    public void DroppedCubeTouchingWaterGoesBack()
    {
        Play.Load(1);
        CarryCubeTo(-15, 47.5f);
        Play.Run("40");
        Assert.Equal(new Vector3(8, 2.2f, 5), Cube.position);
        Assert.Equal("Pickups", Cube.parent.name);
    }

    [Fact]
    public void CubeRidesThePlatformAndLeavesItsHolderWhenCarriedOff()
    {
        Play.Load(1);
        CarryCubeTo(13, 0);
        Play.Run("150");
        // Once on the platform the cube is parented to Holder and tracks its z within 0.01.
        Assert.Equal("Holder", Cube.parent.name);
        Assert.InRange(Cube.position.z, PlatformZ - 0.01f, PlatformZ + 0.01f);
        Assert.True(PlatformZ > 3.5f);
        Play.Put(13, PlatformZ - 2.5f);
        // Looking down for 12 frames brings the riding cube into reach before Use takes it.
        Play.Run("12 Mouse_Y=-0.5");
        Play.Run("1 Use");
        Play.Put(8, 0);
        Play.Run("2");
        Play.Run("1 Use");
        Play.Run("40");
        // Released away from the platform, the cube goes back under Pickups instead of Holder.
        Assert.Equal("Pickups", Cube.parent.name);
        Assert.True(Cube.position.x < 9);
    }

    [Fact]
    public void CubeOnTheButtonOpensTheDoorOnceKillsAreMet()
    {
        Play.Load(1);
        // 14 frames of Fire1 kill the dummy first, so the kill requirement is already met when the
        // cube lands.
        Play.Run("14 Fire1");
        CubeOnButton();
        Assert.True(Open("Door"));
        Assert.Equal("DoorOpen", Play.Get<AudioSource>("Door").lastPlayed.name);
        Assert.Equal("ButtonActive", Lamp("LampA"));
        Assert.Equal("ButtonActive", Lamp("LampB"));
        Assert.True(Play.Get<Enemy>("DarkTurret").isDead);
    }

    [Fact]
    public void ButtonDoorWaitsForKillsAndClosesWhenThePickupLeaves()
    {
        Play.Load(1);
        Assert.True(Open("Gate"));
        CubeOnButton();
        Assert.True(Play.Get<Animator>("Button").GetBool("ButtonDown"));
        // The button is down, yet the door stays closed and its lamp inactive until the kill.
        Assert.False(Open("Door"));
        Assert.Equal("ButtonInactive", Lamp("LampA"));
        Play.Put(0, 0);
        // Killing the dummy from (0, 0) opens the door without touching the cube.
        Play.Run("16 Fire1");
        Assert.True(Open("Door"));
        Assert.Equal("ButtonActive", Lamp("LampA"));
        Play.Put(8, 12.5f);
        Play.Run("12 Mouse_Y=-0.5");
        // Taking the cube off the button closes the door, plays DoorClose at pitch 1.3 and turns
        // the lamp off.
        Play.Run("1 Use");
        Play.Put(8, 3);
        Play.Run("2");
        var door = Play.Get<AudioSource>("Door");
        Assert.False(Open("Door"));
        Assert.Equal("DoorClose", door.lastPlayed.name);
        Assert.Equal(1.3f, door.pitch);
        Assert.Equal("ButtonInactive", Lamp("LampA"));
    }

    [Fact]
    public void KillsOnlyDoorOpensByItselfWhenKillsAreMet()
    {
        Play.Load(1);
        Play.Run("14 Fire1");
        Assert.False(Open("KillsDoor"));
        Play.Put(30, 20);
        // A second kill from (30, 20) brings the count to 2, and the door opens by itself within
        // 10 frames with one sound played.
        Play.Run("70 Fire1");
        Assert.Equal(2, DataManager.EnemiesKilled);
        Play.Run("10");
        Assert.True(Open("KillsDoor"));
        Assert.Equal(1, Play.Get<AudioSource>("KillsDoor").playCount);
        Assert.Equal("ButtonActive", Lamp("KillsLamp"));
    }

    [Fact]
    public void SpawnPointClearsUpAndPropResetsWhileDead()
    {
        Play.Load(1);
        Transform barrel = Play.Find("Barrel").transform;
        GameObject barrier = Play.Find("Barrier");
        Play.Put(-8, 1);
        // The barrel is carried off its start at (-8, 1) and dropped to the right.
        Play.Run("1 Use");
        Play.Run("20 Horizontal=1");
        Play.Run("1 Use");
        Play.Run("40");
        Assert.True(barrel.position.x > -5 && barrel.position.y < 1);
        Assert.True(barrier != null && Open("Gate"));
        Play.Put(0, 47);
        // Walking into the spawn point destroys the barrier, closes the gate and removes its
        // SPDestroyGameobjects component.
        Play.Run("20 Vertical=1");
        Assert.True(barrier == null);
        Assert.False(Open("Gate"));
        Assert.Equal("DoorClose", Play.Get<AudioSource>("Gate").lastPlayed.name);
        Assert.Null(Play.Get<SPDestroyGameobjects>("SpawnPoint (2)"));
        Assert.True(barrel.position.x > -5);
        // The moved barrel stays put until after the K frames, when it is back at (-8, 2.2, 5).
        Play.Run("2 K");
        Assert.Equal(new Vector3(-8, 2.2f, 5), barrel.position);
    }

    [Fact]
    public void PatrolWaitsThenWalksAndStandsStillWhilePaused()
    {
        Play.Load(1);
        Play.Run("100");
        // The platform stays at z 3 for the first 100 frames, then has moved to 3.5–3.9 after 60
        // more.
        Assert.Equal(3, PlatformZ);
        Play.Run("60");
        Assert.InRange(PlatformZ, 3.5f, 3.9f);
        Play.Run("1 Escape");
        // While Escape has paused the game, 60 frames leave the platform exactly where it was.
        float z = PlatformZ;
        Play.Run("60");
        Assert.True(DataManager.GamePaused);
        Assert.Equal(z, PlatformZ);
        Play.Run("1 Escape");
        Play.Run("30");
        Assert.True(PlatformZ > z + 0.4f);
    }

    [Fact]
    public void PatrolWaitsIdleTimeAtEachWaypointAndGoesRound()
    {
        Play.Load(1);
        Play.Get<BasicPathfinding>("Patrol").speed = 3;
        // At speed 3 the platform reaches z 8 within 230 frames, stays there 88 frames more, then
        // heads back below 7.5.
        Play.Run("230");
        Assert.Equal(8, PlatformZ);
        Play.Run("88");
        Assert.Equal(8, PlatformZ);
        Play.Run("30");
        Assert.True(PlatformZ < 7.5f);
    }
}
