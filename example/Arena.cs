// The host's part, which the game does for the mod: builds the arena as the mod's prefab holds it and runs the engine's loop.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a scene of plain GameObjects and drives it by sending the engine's message names to every
/// object it made, so the mod's components run without a real engine.
/// </summary>
public class Arena
{
    /// <summary>
    /// Every object made through Create, in creation order: Send messages them in this order, so
    /// the tiles get Awake, Start and each frame's messages before the target, labels, player and
    /// pads. Objects made elsewhere, such as a test's extra collider, are not listed and get no
    /// engine messages.
    /// </summary>
    public readonly List<GameObject> objects = new List<GameObject>();
    public readonly List<TileDrop> tiles = new List<TileDrop>();
    public readonly TileController controller;
    public readonly Transform finishline;
    public readonly TextMesh status;
    public readonly TextMesh counter;
    public readonly Collider player;
    public readonly ForceField forceField;
    public readonly SoundPlay soundPad;
    /// <summary>
    /// Seconds since construction, grown by deltaTime once per Frame; RunUntil measures its
    /// deadline against it.
    /// </summary>
    public float time;

    public Arena(int tileCount)
    {
        // Time is static and shared by every Arena, so each new Arena resets the clock. At 0.02 s
        // a frame, one second takes 50 frames.
        Time.deltaTime = Time.fixedDeltaTime = 0.02f;

        controller = Add<TileController>("Tiles");
        controller.startCountdown = 3;
        controller.resetCountdown = 3;
        for (int i = 0; i < tileCount; i++)
        {
            // Tiles stand 2 units apart along x and are 2 units wide, so neighbours touch: with 4
            // tiles, they sit at x 0, 2, 4 and 6.
            GameObject tile = Create("Tile " + i);
            tile.transform.parent = controller.transform;
            tile.transform.position = new Vector3(i * 2f, 0f, 0f);
            tile.transform.localScale = new Vector3(2f, 0.2f, 2f);
            tile.AddComponent<Collider>();
            tile.AddComponent<Renderer>();
            // Only tile 0 gets a DiscoTile, with a gradient from blue at 0 to green at 1; the tile
            // tests read its green channel.
            if (i == 0)
            {
                Gradient gradient = new Gradient();
                gradient.colorKeys = new[] { new GradientColorKey(new Color(0f, 0f, 1f), 0f), new GradientColorKey(new Color(0f, 1f, 0f), 1f) };
                tile.AddComponent<DiscoTile>().colorGradient = gradient;
            }
            // The TileDrop at index i belongs to "Tile i", which is how Step(i) finds it. The
            // round test waits 0.9 s, just under this 1 s hold time, and expects the tile still
            // level.
            tiles.Add(tile.AddComponent<TileDrop>());
            tiles[i].holdTime = 1f;
        }

        // The target starts at z -4, off the tiles. The Finishline is its child, so it moves with
        // the target.
        controller.target = Add<AudioSource>("Target").transform;
        controller.target.position = new Vector3(0f, 0f, -4f);
        controller.target.gameObject.AddComponent<ParticleSystem>();
        finishline = Create("Finishline").transform;
        finishline.gameObject.tag = "Finishline";
        finishline.parent = controller.target;

        status = Add<TextMesh>("Status label");
        counter = Add<TextMesh>("Tile counter");
        controller.statusLabel = new[] { status };
        controller.tileCounter = new[] { counter };

        // The Rigidbody must be on the same object as the Collider, because
        // Collider.attachedRigidbody here looks only at its own object.
        player = Add<Collider>("Player");
        player.gameObject.AddComponent<Rigidbody>();
        forceField = Add<ForceField>("Force field");
        GameObject soundPadObject = Create("Sound pad");
        soundPadObject.AddComponent<AudioSource>();
        soundPad = soundPadObject.AddComponent<SoundPlay>();
    }

    // Awake on every object, then Start on every object, as the engine does.
    public void Start()
    {
        Send("Awake");
        Send("Start");
    }

    // One frame: FixedUpdate, then Update, on every object.
    public void Frame()
    {
        Send("FixedUpdate");
        Send("Update");
        // Time advances after both messages, so code running during a frame still sees the time at
        // the start of that frame.
        time += Time.deltaTime;
    }

    // Runs frames until done holds or the seconds have passed, and says whether it holds.
    public bool RunUntil(Func<bool> done, float seconds)
    {
        float end = time + seconds;
        // done is checked before every frame, so if it already holds, no frame runs. A 4 s limit
        // allows about 200 frames, give or take one from float sums.
        while (!done() && time < end)
        {
            Frame();
        }

        // done is checked again here, so the result is true if the condition held when the loop
        // stopped, even when time ran out on that same frame.
        return done();
    }

    // The player steps on a tile.
    public void Step(int tile)
    {
        Enter(tiles[tile]);
    }

    public void Enter(Component trigger)
    {
        // Every component on the trigger's object that has an OnTriggerEnter method receives the
        // player's Collider.
        trigger.gameObject.SendMessage("OnTriggerEnter", player);
    }

    private void Send(string message)
    {
        foreach (GameObject obj in objects)
        {
            obj.SendMessage(message);
        }
    }

    private GameObject Create(string name)
    {
        GameObject obj = new GameObject(name);
        objects.Add(obj);
        return obj;
    }

    /// <summary>
    /// The new() constraint is required because GameObject.AddComponent builds the component with
    /// new T().
    /// </summary>
    private T Add<T>(string name) where T : Component, new()
    {
        return Create(name).AddComponent<T>();
    }
}
