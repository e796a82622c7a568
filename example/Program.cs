// Runs one round of TileDrop on the stand-in engine: dotnet run --project example -- TILES STEP...
using System;
using System.Linq;
using UnityEngine;

// With no arguments, the game uses 4 tiles and steps 0 and 1. With any argument, the steps are
// only the arguments after the first, so "5" alone gives 5 tiles and no steps. Text that is not a
// number makes int.Parse throw.
int tileCount = args.Length > 0 ? int.Parse(args[0]) : 4;
int[] steps = args.Length > 0 ? args.Skip(1).Select(int.Parse).ToArray() : new[] { 0, 1 };

Arena arena = new Arena(tileCount);
arena.Start();

arena.Enter(arena.forceField);
arena.Enter(arena.soundPad);
Console.WriteLine("Force field: player velocity " + FormatVector(arena.player.attachedRigidbody.velocity));
Console.WriteLine("Sound pad: playing " + arena.soundPad.source.isPlaying);

string status = null;
string counter = null;
float roundStart = -1f;
int stepped = 0;
int starts = 0;
while (true)
{
    // Status starts as null, so the first label text is always printed. After that, a line prints
    // only when the text changes.
    if (status != arena.status.text)
    {
        status = arena.status.text;
        Console.WriteLine($"{arena.time,6:0.00} s  status: {status}");
        // starts goes up only when the status is "Start in:". The second such change means a full
        // round and its reset have finished, so the loop ends.
        if (status == "Start in:" && ++starts == 2)
        {
            break;
        }

        if (status == "Tiles left:")
        {
            roundStart = arena.time;
        }

        if (status == "Reset in:")
        {
            foreach (TileDrop tile in arena.tiles)
            {
                Color color = tile.GetComponent<Renderer>().material.color;
                Console.WriteLine($"  {tile.gameObject.name}: height {tile.transform.position.y:0.00}, colour {Format(color.r, color.g, color.b)}{(tile.IsWinningTile() ? ", winner" : "")}");
            }
            Console.WriteLine($"  target at {FormatVector(arena.controller.target.position)}, Finishline scale {FormatVector(arena.finishline.localScale)}");
        }
    }

    if (counter != arena.counter.text)
    {
        counter = arena.counter.text;
        Console.WriteLine($"{arena.time,6:0.00} s  counter: {counter}");
    }

    // Step k is sent at roundStart plus k seconds, and at most one step is sent per frame. With
    // steps "2 0", tile 2 is stepped on when the round goes live and tile 0 one second later.
    if (roundStart >= 0f && stepped < steps.Length && arena.time >= roundStart + stepped)
    {
        arena.Step(steps[stepped++]);
    }

    arena.Frame();
}

static string Format(float x, float y, float z)
{
    return $"({x:0.00}, {y:0.00}, {z:0.00})";
}

static string FormatVector(Vector3 v)
{
    return Format(v.x, v.y, v.z);
}
