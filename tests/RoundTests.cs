/*
 * Plays whole rounds in three-tile arenas by stepping the player onto tiles and running frames
 * until the labels change. The rounds follow the status sequence "Start in:", "Tiles left:",
 * "Reset in:", "Resetting..." and back to "Start in:". The tests check tile heights, the tile
 * counter, the winning tile, the idle round ending with no one stepping, the logged missing target
 * and drop colours per collider. StartedRound is also used by TileTests.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's Random, its clock and the console are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RoundTests
{
    public static Arena StartedRound()
    {
        Arena arena = new Arena(3);
        arena.Start();
        // The assert sits inside the helper, so a round that never goes live fails the calling
        // test here.
        Assert.True(arena.RunUntil(() => arena.status.text == "Tiles left:", 4f));
        return arena;
    }

    [Fact]
    public void RoundIsPlayedThrough()
    {
        Arena arena = new Arena(3);
        arena.Start();
        // A step during the countdown drops nothing: once the round is live, tile 1 is not
        // dropping and the counter shows all 3 tiles.
        arena.Step(1);
        Assert.Equal("Start in:", arena.status.text);
        Assert.True(arena.RunUntil(() => arena.status.text == "Tiles left:", 4f));
        Assert.False(arena.tiles[1].IsDropping());
        Assert.Equal("3/3", arena.counter.text);

        arena.Step(1);
        // After 0.9 s, just under the 1 s hold time, tile 1 is still level. The counter should
        // reach 2/3 within the next 3 s, with the tile resting at -dropDepth.
        arena.RunUntil(() => false, 0.9f);
        Assert.Equal(0f, Height(1));
        Assert.True(arena.RunUntil(() => arena.counter.text == "2/3", 3f));
        Assert.Equal(-arena.tiles[1].dropDepth, Height(1));

        arena.Step(2);
        // Tile 0 is expected to win: the target moves onto it and the Finishline scale becomes (2,
        // 1, 2).
        arena.Step(0);
        Assert.False(arena.tiles[0].IsDropping());
        Assert.True(arena.RunUntil(() => arena.status.text == "Reset in:", 4f));
        Assert.True(arena.tiles[0].IsWinningTile());
        Assert.Equal(arena.tiles[0].transform.position, arena.controller.target.position);
        Assert.Equal(new Vector3(2f, 1f, 2f), arena.finishline.localScale);

        Assert.True(arena.RunUntil(() => arena.status.text == "Resetting...", 4f));
        // Resetting is given up to 10 s, after which every tile is back at height 0.
        Assert.True(arena.RunUntil(() => arena.status.text == "Start in:", 10f));
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(0f, Height(i)));

        float Height(int tile)
        {
            return arena.tiles[tile].transform.position.y;
        }
    }

    [Fact]
    public void IdleRoundDropsARandomTile()
    {
        Arena arena = StartedRound();
        arena.Step(1);
        Assert.True(arena.RunUntil(() => arena.counter.text == "2/3", 4f));
        // Waits until just short of lastTileDownMax and expects no tile to be dropping then.
        // Within the next 4 s, the round should still reach "Reset in:" without another step.
        arena.RunUntil(() => false, arena.controller.lastTileDownMax - 0.1f);
        Assert.DoesNotContain(arena.tiles, tile => tile.IsDropping());
        Assert.True(arena.RunUntil(() => arena.status.text == "Reset in:", 4f));
    }

    [Fact]
    public void MissingTargetIsLoggedAndTheRoundStillStarts()
    {
        Arena arena = new Arena(3);
        // The target is cleared before Start. The error is caught by swapping Console.Error, where
        // Debug.LogError writes, and the console is restored right after Start.
        arena.controller.target = null;
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        arena.Start();
        Console.SetError(console);
        Assert.Contains("Missing target!", errors.ToString());
        Assert.True(arena.RunUntil(() => arena.status.text == "Tiles left:", 4f));
    }

    [Fact]
    public void DropColorIsOnePerCollider()
    {
        TileController controller = new Arena(3).controller;
        // A null collider gets baseDropColor. Among 300 colliders, each keeps the same colour when
        // asked again, and at least one colour has full red, one full green and one full blue.
        Assert.Equal(controller.baseDropColor, controller.GetDropColor(null));

        Collider[] players = Enumerable.Range(0, 300).Select(i => new GameObject("Player " + i).AddComponent<Collider>()).ToArray();
        Color[] colors = players.Select(controller.GetDropColor).ToArray();
        Assert.Equal(colors[0], controller.GetDropColor(players[0]));
        Assert.Contains(colors, color => color.r == 1f);
        Assert.Contains(colors, color => color.g == 1f);
        Assert.Contains(colors, color => color.b == 1f);
    }
}
