/*
 * Tests tile colours during rounds. A stepped plain tile blends toward its drop colour and is
 * white again by the next round. The disco tile's renderer follows its blue-to-green gradient,
 * with or without looping, and keeps its colour once the tile is down.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TileTests
{
    [Fact]
    public void SteppedTileTurnsToDropColorAndBack()
    {
        Arena arena = RoundTests.StartedRound();
        Renderer plain = arena.tiles[1].GetComponent<Renderer>();
        Renderer disco = arena.tiles[0].GetComponent<Renderer>();
        arena.Step(1);
        arena.Step(0);

        // Half a second in, the plain tile's green should be mid-blend, between 0.3 and 0.7, and
        // the stepped disco tile's red should still be 0. After a full second, the plain tile
        // should show exactly dropColorTo.
        arena.RunUntil(() => false, 0.5f);
        Assert.InRange(plain.material.color.g, 0.3f, 0.7f);
        Assert.Equal(0f, disco.material.color.r);
        arena.RunUntil(() => false, 0.5f);
        Assert.Equal(arena.tiles[1].dropColorTo, plain.material.color);

        Assert.True(arena.RunUntil(() => arena.status.text == "Start in:", 20f));
        Assert.Equal(Color.white, plain.material.color);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DiscoTileRunsAlongTheGradient(bool loop)
    {
        Arena arena = new Arena(3);
        DiscoTile disco = arena.tiles[0].GetComponent<DiscoTile>();
        disco.changeSpeed = 50f;
        disco.loop = loop;
        arena.Start();

        List<float> green = new List<float>();
        for (int i = 0; i < 20; i++)
        {
            arena.Frame();
            green.Add(disco.GetComponent<Renderer>().material.color.g);
        }

        // Green is expected at 0.1 after the second frame.
        Assert.Equal(0.1f, green[1], 3);
        // end is the first frame where green is exactly 1. If that never happens, IndexOf gives
        // -1, GetRange throws and the test fails. With looping, the four values from end on should
        // all stay above 0.5; without it, at least one should drop to 0.5 or below.
        int end = green.IndexOf(1f);
        Assert.Equal(loop, green.GetRange(end, 4).Min() > 0.5f);
    }

    [Fact]
    public void DiscoTileStandsStillWhileDown()
    {
        Arena arena = RoundTests.StartedRound();
        Renderer renderer = arena.tiles[0].GetComponent<Renderer>();
        arena.Step(0);
        // Once the tile is at the bottom, its colour is read and must not change over the next
        // second.
        Assert.True(arena.RunUntil(() => arena.tiles[0].IsBottom(), 4f));
        Color color = renderer.material.color;
        arena.RunUntil(() => false, 1f);
        Assert.Equal(color, renderer.material.color);
    }
}
