/*
 * Feeds simulated touches to the fixed and floating joysticks, the touch field and the masked
 * button. A touch=x,y token holds a finger there for the given frames, and a third number picks
 * the finger. A frame without a token lifts every finger.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TouchTests
{
    [Fact]
    public void FixedJoystickGivesADirectionAndMovesTheDrone()
    {
        Play.Load(1);
        Assert.NotNull(Play.Get<EventSystem>("EventSystem"));
        var stick = Play.Get<Joystick>("FixedJoystick");
        var handle = (RectTransform)Play.Find("FixedJoystick/Background/Handle").transform;
        Transform drone = Play.Find("Drone").transform;
        Play.Run("60 touch=250,200");
        // A handle offset of 50 for input 0.5 means a radius of 100, so the touch at (200, 400)
        // clamps to (0, 1) with the handle at (0, 100).
        Assert.Equal(new Vector2(0.5f, 0), stick.inputVector);
        Assert.Equal(new Vector2(50, 0), handle.anchoredPosition);
        Assert.Equal(32, drone.position.x, 1);
        Play.Run("1 touch=200,400");
        Assert.Equal(new Vector2(0, 1), stick.inputVector);
        Assert.Equal(new Vector2(0, 100), handle.anchoredPosition);
        Play.Run("1");
        // Lifting the finger returns both input and handle to zero.
        Assert.Equal(Vector2.zero, stick.inputVector);
        Assert.Equal(Vector2.zero, handle.anchoredPosition);
    }

    [Fact]
    public void FloatingJoystickAppearsUnderTheFinger()
    {
        Play.Load(1);
        var stick = Play.Get<Joystick>("FloatingJoystick");
        GameObject background = Play.Find("FloatingJoystick/Background");
        Assert.False(background.activeSelf);
        Play.Run("1 touch=1400,250");
        Assert.True(background.activeSelf);
        // The background centres under the first touch, so that touch alone gives zero input.
        Assert.Equal(new Vector3(1400, 250, 0), background.transform.position);
        Assert.Equal(Vector2.zero, stick.inputVector);
        Play.Run("1 touch=1430,290");
        // Offsets divide by 100: (30, 40) gives (0.3, 0.4), while (300, 400), of length 500, is
        // normalised to (0.6, 0.8).
        Assert.Equal(new Vector2(0.3f, 0.4f), stick.inputVector);
        Play.Run("1 touch=1700,650");
        Assert.Equal(new Vector2(0.6f, 0.8f), stick.inputVector);
        Play.Run("1");
        Assert.False(background.activeSelf);
        Assert.Equal(Vector2.zero, stick.inputVector);
    }

    [Fact]
    public void TouchFieldReportsMovementEachFrame()
    {
        Play.Load(1);
        var field = Play.Get<FixedTouchField>("TouchField");
        Play.Run("1 touch=960,800");
        Assert.True(field.Pressed);
        Play.Run("1 touch=980,810");
        // TouchDist is the movement since the last frame, so a second frame at the same spot gives
        // zero.
        Assert.Equal(new Vector2(20, 10), field.TouchDist);
        Play.Run("1 touch=980,810");
        Assert.Equal(Vector2.zero, field.TouchDist);
        Play.Run("1");
        Assert.Equal(Vector2.zero, field.TouchDist);
        Play.Run("1");
        // Pressed clears one frame after the finger lifts.
        Assert.False(field.Pressed);
        // Finger 1 drags on the field after finger 0, pressed first elsewhere, lifts.
        Play.Run("1 touch=100,900 touch=960,800 touch=1800,900");
        Play.Run("1 touch=980,810,1 touch=1800,900,2");
        // Only finger 1's drag of (20, 10) is reported, though other fingers are down.
        Assert.Equal(new Vector2(20, 10), field.TouchDist);
    }

    [Fact]
    public void MaskedImageTakesTouchesOnlyOnOpaquePixels()
    {
        Play.Load(1);
        var button = Play.Get<FixedTouchField>("MaskedButton");
        Play.Run("1 touch=910,300");
        // The touch at 910 falls on transparent pixels and is ignored; the empty frame lifts it
        // before the opaque touch at 1010.
        Assert.False(button.Pressed);
        Play.Run("1");
        Play.Run("1 touch=1010,300");
        Assert.True(button.Pressed);
    }
}
