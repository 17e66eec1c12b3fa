/*
 * Exercises the player in scene 1: walking, sprinting and looking, pause, jumping, zoom and
 * sensitivity, flashlight levels, simplified controls, and switching between first- and
 * third-person cameras. Inputs are held for a number of frames through Play.Run, and results are
 * read from the transform, cameras, lights and PlayerController. Look sensitivity shows up at
 * three values here: 0.6 normally, 0.3 while zoomed, and 0.02 in simplified mode while it fires at
 * the dummy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class PlayerTests
{
    static PlayerController Controller => Setup.Of<PlayerController>();
    static Camera First => Play.Get<Camera>("Player/Camera");
    static Camera Third => Play.Get<Camera>("Player/Camera/ThirdPersonCamera");

    [Fact]
    public void WalkSprintLook()
    {
        Play.Load(1);
        Transform p = Setup.Player, cam = Play.Find("Player/Camera").transform, cross = Play.Find("UI/Crosshair0").transform;
        // Thirty frames of walking cover 4 to 5.5 units, and after 60 idle frames 30 frames of
        // sprinting cover 7 to 8.5; the crosshair spreads past -25 while moving and closes inside
        // -22 at rest.
        Play.Run("30 Vertical=1");
        Assert.InRange(p.position.z, 4, 5.5f);
        Assert.True(cross.localPosition.x < -25);
        Play.Run("60");
        float z = p.position.z;
        Assert.True(cross.localPosition.x > -22);
        Play.Run("30 Vertical=1 Sprint");
        Assert.InRange(p.position.z - z, 7, 8.5f);
        // Mouse X at 0.5 for 30 frames turns the player about 90 degrees, and pitch is clamped: 60
        // frames up stop at 275, which is -85, and 60 down stop at 85.
        Play.Run("30 Mouse_X=0.5");
        Assert.InRange(p.eulerAngles.y, 84, 96);
        Play.Run("60 Mouse_Y=1");
        Assert.Equal(275, cam.localEulerAngles.x, 1);
        Play.Run("60 Mouse_Y=-1");
        Assert.Equal(85, cam.localEulerAngles.x, 1);
    }

    [Fact]
    public void PausedFreezesAndFreesCursor()
    {
        Play.Load(1);
        Transform p = Setup.Player;
        Play.Run("1 Escape");
        Play.Run("30 Vertical=1 Mouse_X=1 Fire1");
        // Input while paused leaves position, yaw and heat untouched and frees the cursor;
        // unpausing locks and hides it again.
        Assert.Equal(new Vector3(0, 1.6f, 0), p.position);
        Assert.Equal(0, p.eulerAngles.y);
        Assert.Equal(0, Setup.Of<PlayerShooting>().weapons.CurrentHeat);
        Assert.True(Cursor.lockState == CursorLockMode.None && Cursor.visible);
        Play.Run("1 Escape");
        Play.Run("30 Vertical=1");
        Assert.True(Cursor.lockState == CursorLockMode.Locked && !Cursor.visible);
        Assert.True(p.position.z > 3);
    }

    [Fact]
    public void NoSprintInTheAir()
    {
        Play.Load(1);
        // A jump with Sprint held gains more than 3 in height yet covers only the walking 4 to
        // 5.5, so sprint does not apply in the air.
        Play.Run("30 Jump Vertical=1 Sprint");
        Assert.True(Setup.Player.position.y > 3);
        Assert.InRange(Setup.Player.position.z, 4, 5.5f);
    }

    [Fact]
    public void Fire2Zooms()
    {
        Play.Load(1);
        Play.Run("5 Fire2");
        Assert.True(Setup.On("UI/CrosshairZoomed") && !Setup.On("UI/Crosshair0"));
        // Zoom halves the field of view from 60 to 30 and the sensitivity from 0.6 to 0.3; a
        // one-frame scroll of 0.2 then narrows it to 27, and the label reads 0.292.
        Assert.Equal((30f, 0.3f), (First.fieldOfView, Controller.lookSensitivity));
        Play.Run("1 Fire2 Mouse_ScrollWheel=0.2");
        Assert.Equal(27, First.fieldOfView, 3);
        Assert.Equal("Sens. 0.292", Play.Get<TMP_Text>("UI/CrosshairZoomed/SensText").text);
        Play.Run("1");
        Assert.True(!Setup.On("UI/CrosshairZoomed") && Setup.On("UI/Crosshair0"));
        Assert.Equal((60f, 0.6f), (First.fieldOfView, Controller.lookSensitivity));
    }

    [Fact]
    public void ZoomLimits()
    {
        Play.Load(1);
        // Scrolling in floors the view at 3 with sensitivity 0.001, and scrolling out caps it at
        // 30 and 0.3. With Sprint held, the wheel leaves the view at 30 and lowers the sensitivity
        // to 0.29 instead, while the flashlight stays off.
        Play.Run("10 Fire2 Mouse_ScrollWheel=1");
        Assert.Equal((3f, 0.001f), (First.fieldOfView, Controller.lookSensitivity));
        Play.Run("10 Fire2 Mouse_ScrollWheel=-1");
        Assert.Equal((30f, 0.3f), (First.fieldOfView, Controller.lookSensitivity));
        Play.Run("1 Fire2 Sprint Mouse_ScrollWheel=0.7");
        Assert.Equal(30f, First.fieldOfView);
        Assert.Equal(0.29f, Controller.lookSensitivity, 4);
        Assert.Equal(0, Play.Get<Light>("Player/Camera/Lights/Light0").range);
    }

    [Fact]
    public void WheelSetsFlashlight()
    {
        Play.Load(1);
        Light l0 = Play.Get<Light>("Player/Camera/Lights/Light0"), l1 = Play.Get<Light>("Player/Camera/Lights/Light1");
        AudioSource audio = Setup.Of<AudioSource>();
        // Without zoom, the wheel steps the lights: the first step sets both ranges to 30 with a
        // click, the second raises light 1 to 45 with no new click, and three steps down turn both
        // off with one more click, 2 in all.
        Play.Run("1 Mouse_ScrollWheel=1");
        Assert.Equal((30f, 30f, 1, "Click"), (l0.range, l1.range, audio.playCount, audio.lastPlayed.name));
        Play.Run("1 Mouse_ScrollWheel=1");
        Assert.Equal((45f, 1), (l1.range, audio.playCount));
        Play.Run("3 Mouse_ScrollWheel=-1");
        Assert.Equal((0f, 0f, 2), (l0.range, l1.range, audio.playCount));
    }

    [Fact] // simplified mode: Alt axes, Flashlight button, AltJump, auto-fire
    public void SimplifiedModeControls()
    {
        // Simplified mode fires at the dummy from the first frame with sensitivity 0.02 and
        // returns to 0.6 once it is dead. Vertical and Jump do nothing here, while AltVertical and
        // AltJump move and jump.
        Setup.Level(1, g => g.simplified = true);
        TargetDummy dummy = Play.Get<TargetDummy>("TargetDummy");
        Play.Run("1");
        Assert.Equal(0.02f, Controller.lookSensitivity);
        Assert.True(dummy.currentHealth < 30);
        Play.Run("30");
        Assert.True(dummy.isDead);
        Assert.Equal(0.6f, Controller.lookSensitivity);
        GameObject lights = Play.Find("Player/Camera/Lights");
        Assert.False(lights.activeSelf);
        Play.Run("1 Flashlight");
        Assert.True(lights.activeSelf);
        Assert.Equal("Click", Setup.Of<AudioSource>().lastPlayed.name);
        Play.Run("1 Mouse_ScrollWheel=1");
        Assert.Equal(30, Play.Get<Light>("Light0").range);
        Play.Run("30 Vertical=1 Jump");
        Assert.Equal(new Vector3(0, 1.6f, 0), Setup.Player.position);
        Play.Run("30 AltVertical=1");
        Assert.True(Setup.Player.position.z > 4);
        Play.Run("20 AltJump");
        Assert.True(Setup.Player.position.y > 3);
    }

    [Fact]
    public void ThirdPersonCamera()
    {
        Play.Load(1);
        Transform gun = Play.Find("Player/Camera/Gun").transform, p = Setup.Player;
        Assert.False(Third.enabled || Third.GetComponent<PostProcessingBehaviour>().enabled);
        // G switches to the third-person camera with post-processing, routes shooting through it
        // and saves ThirdPerson as 1. The gun is unparented and follows behind the player. While H
        // is held, turning leaves the gun's rotation at identity; afterwards it swings 20 to 80
        // degrees within 60 frames.
        Play.Run("1 G");
        Assert.True(Third.enabled && Third.GetComponent<PostProcessingBehaviour>().enabled && Controller.thirdPerson);
        Assert.False(First.enabled || First.GetComponent<PostProcessingBehaviour>().enabled);
        Assert.Same(Third, Setup.Of<PlayerShooting>().cam);
        Assert.Equal(1, PlayerPrefs.GetInt("ThirdPerson"));
        Play.Run("30 Vertical=1");
        Assert.Null(gun.parent);
        Assert.InRange(gun.position.z, 1.5f, p.position.z);
        Play.Run("30 H Mouse_X=0.5");
        Assert.InRange(p.eulerAngles.y, 84, 96);
        Assert.True(Quaternion.Angle(Quaternion.identity, gun.rotation) < 0.5f);
        Play.Run("60");
        Assert.InRange(Quaternion.Angle(Quaternion.identity, gun.rotation), 20, 80);
        Play.Run("1 G");
        Assert.True(First.enabled && !Third.enabled && !Controller.thirdPerson);
        Assert.Same(First.transform, gun.parent);
        Assert.Equal(0, PlayerPrefs.GetInt("ThirdPerson"));
    }

    [Fact]
    public void MenuThirdPersonWallsAndZoom()
    {
        Play.Load(0);
        Play.Run("call MainMenu SetThirdPerson true");
        Play.Run("call MainMenu PlayGame");
        // After entering through the menu with third person saved, the collision distance starts
        // at 2 to 2.2 and reaches 6.5 after 60 frames of walking. Holding Fire2 switches to the
        // first-person camera, and one frame after release the third-person camera is back.
        Play.Run("90");
        CameraCollision collision = Third.GetComponent<CameraCollision>();
        Assert.True(Third.enabled && !First.enabled && Controller.thirdPerson);
        Assert.InRange(collision.distance, 2, 2.2f);
        Assert.True(Third.transform.localPosition.magnitude < 2.5f);
        Play.Run("60 Vertical=1");
        Assert.Equal(6.5f, collision.distance);
        Play.Run("5 Fire2");
        Assert.True(First.enabled && !Third.enabled);
        Play.Run("1");
        Assert.True(Third.enabled && !First.enabled && Controller.thirdPerson);
    }

    [Fact]
    public void JumpAndFastFall()
    {
        Play.Load(1);
        Transform p = Setup.Player;
        Assert.True(Setup.Of<JumpController>().isGrounded);
        // Holding Jump for 40 frames reaches a height above 4.5 before the player lands back at
        // 1.6; a single jump frame ends more than 2 below that height after 39 frames, so
        // releasing early cuts the jump short.
        Play.Run("40 Jump");
        float held = p.position.y;
        Play.Run("120");
        Assert.Equal(1.6f, p.position.y, 2);
        Play.Run("1 Jump");
        Play.Run("39");
        Assert.True(held > 4.5f && p.position.y < held - 2);
    }
}
