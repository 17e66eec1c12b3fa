/*
 * Times the laser beam in scene 1: it is off through the first 50 frames, on by frame 65, then
 * goes off and comes on again at checks 120 frames apart.
 */
using UnityEngine;
using Xunit;

public class LaserTests
{
    [Fact]
    public void BeamSwitchesOnAfterTheStartDelayThenCycles()
    {
        Play.Load(1);
        GameObject beam = Play.Find("Laser/Beam");
        Play.Run("50");
        Assert.False(beam.activeSelf);
        Play.Run("15");
        Assert.True(beam.activeSelf);
        Play.Run("120");
        Assert.False(beam.activeSelf);
        Play.Run("120");
        Assert.True(beam.activeSelf);
    }
}
