/*
 * Tests the two pads in a three-tile arena by entering their triggers directly after Start, with
 * no frames run. The tests check the force field's push on the player's Rigidbody for each axis,
 * inversion and force mode, its refusal to push the same collider twice in a row, and the sound
 * pad starting the AudioSource on its own object.
 */
using UnityEngine;
using Xunit;

public class PadTests
{
    /// <summary>
    /// With mass 2, the Impulse rows expect 5 along the axis and the VelocityChange row expects 10,
    /// which fits a push of 10: Impulse divides by mass and VelocityChange ignores it. Inverting
    /// FORWARD gives -10 on z.
    /// </summary>
    [Theory]
    [InlineData(ForceField.DIR.UP, false, ForceMode.Impulse, 0f, 5f, 0f)]
    [InlineData(ForceField.DIR.FORWARD, true, ForceMode.VelocityChange, 0f, 0f, -10f)]
    [InlineData(ForceField.DIR.RIGHT, false, ForceMode.Impulse, 5f, 0f, 0f)]
    public void ForceFieldPushesAlongItsAxis(ForceField.DIR direction, bool invertDir, ForceMode forceMode, float x, float y, float z)
    {
        Arena arena = new Arena(3);
        arena.forceField.direction = direction;
        arena.forceField.invertDir = invertDir;
        arena.forceField.forceMode = forceMode;
        arena.player.attachedRigidbody.mass = 2f;
        arena.Start();
        arena.Enter(arena.forceField);
        Assert.Equal(new Vector3(x, y, z), arena.player.attachedRigidbody.velocity);
    }

    [Fact]
    public void ForceFieldPushesTheSameColliderOnceInARow()
    {
        Arena arena = new Arena(3);
        arena.Start();
        arena.Enter(arena.forceField);
        // The second entry in a row adds nothing, so velocity stays at one push.
        arena.Enter(arena.forceField);
        Assert.Equal(new Vector3(10f, 0f, 0f), arena.player.attachedRigidbody.velocity);

        Collider ball = new GameObject("Ball").AddComponent<Collider>();
        ball.gameObject.AddComponent<Rigidbody>();
        // A different collider entering in between lets the player be pushed again, so its
        // velocity reaches 20.
        arena.forceField.gameObject.SendMessage("OnTriggerEnter", ball);
        arena.Enter(arena.forceField);
        Assert.Equal(new Vector3(20f, 0f, 0f), arena.player.attachedRigidbody.velocity);
    }

    [Fact]
    public void SoundPadPlaysTheSourceOnItsObject()
    {
        Arena arena = new Arena(3);
        arena.Start();
        arena.Enter(arena.soundPad);
        Assert.True(arena.soundPad.GetComponent<AudioSource>().isPlaying);
    }
}
