/*
 * Runs rounds of a tile-drop game over the TileDrop children of this object: a start countdown,
 * play while tiles fall, and a reset countdown once one tile stands. Tiles report through TileUp,
 * TileDown, StartedDropping and StoppedDropping, which keep the standing and falling sets. Each
 * change in the standing count runs TileCountChanged to switch phase. Update drives the countdowns
 * and, if players trigger nothing for a while, drops random tiles at a shrinking interval.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileController : ModTool.Interface.ModBehaviour
{
    [Tooltip("Target to move to winner tile")]
    public Transform target;
    public TextMesh[] statusLabel;
    public TextMesh[] tileCounter;

    private Vector3 targetDefaultPos;

    /// <summary>
    /// Seconds left in the current countdown; counter_last holds the whole-second value last shown,
    /// so the text is only rewritten when it changes.
    /// </summary>
    private float counter;
    private int counter_last;
    [Tooltip("Wait before resetting the tiles")]
    public float resetAfter = 5f;
    [Tooltip("Drops a random tile if nothing happened for this time")]
    public float lastTileDownMax = 5f;
    [Tooltip("Wait time increases with each randomly dropped tile, this is the min wait time")]
    public float lastTileDownMaxMin = 1f;
    [Tooltip("Decrease wait time before random drop by this rate")]
    public float decreaseTileDownRate = 1f;
    [Tooltip("How long until a randomly selected tile drops after being selected")]
    public float randomDropHoldTime = 2f;
    [Tooltip("How long to wait after all but last tile dropped")]
    public uint resetCountdown = 10;

    [Header("Wait before reset")]
    public float resetWaitMin = 1f;
    public float resetWaitMax = 2f;

    [Tooltip("How long to wait until round start")]
    public uint startCountdown = 5;

    [Tooltip("Basic drop color")]
    public Color baseDropColor = Color.red;

    [Space]
    public List<TileDrop> tiles = new List<TileDrop>();
    /// <summary>
    /// Tiles resting at the top, including those whose drop has started but not finished;
    /// tilesDropping is the subset already triggered.
    /// </summary>
    private HashSet<TileDrop> tilesUp = new HashSet<TileDrop>();
    private HashSet<TileDrop> tilesDropping = new HashSet<TileDrop>();
    private Dictionary<Collider, Color> colColor = new Dictionary<Collider, Color>();

    private bool canTilesDrop = false;
    /// <summary>
    /// dropNextTileWait counts down to the next random drop; dropNextWaitTime is the interval it is
    /// refilled with, which shrinks after each random drop.
    /// </summary>
    private float dropNextTileWait = 0f;
    private float dropNextWaitTime = 0f;

    /// <summary>
    /// resetMode covers the reset countdown and the tiles rising again; resetting is set once the
    /// tiles were told to reset.
    /// </summary>
    private bool resetMode = false;
    private bool resetting = false;
    private bool startNewRound = true;

    void Start()
    {
        if (!target)
        {
            Debug.LogError("Missing target!");
        }
        else
        {
            targetDefaultPos = target.position;
        }

        // Only direct children carrying a TileDrop are collected; those already at the top go
        // straight into tilesUp, and the set ignores later duplicate TileUp calls.
        foreach (Transform tr in transform)
        {
            TileDrop tile = tr.GetComponent<TileDrop>();
            if (tr != transform && tile)
            {
                tiles.Add(tile);

                if (tile.IsTop())
                {
                    tilesUp.Add(tile);
                }
            }
        }

        canTilesDrop = false;
        startNewRound = true;
        resetMode = resetting = false;
        counter = startCountdown;
        dropNextWaitTime = lastTileDownMax;
        dropNextTileWait = dropNextWaitTime;

        ChangeStatusLabel("Start in:");
    }

    void Update()
    {
        // The counter drops by the frame time and clamps at zero, and its ceiling is shown:
        // startCountdown 5 shows 5 at once, then 4 after a second, and 0 opens play.
        if (startNewRound)
        {
            if (counter - Time.deltaTime > 0f)
            {
                counter -= Time.deltaTime;
            }
            else
            if (counter != 0f)
            {
                counter = 0f;
            }

            int cc = Mathf.CeilToInt(counter);
            if (cc != counter_last)
            {
                counter_last = cc;

                ChangeCounterText(cc.ToString());

                if (cc <= 0)
                {
                    ChangeStatusLabel("Tiles left:");
                    startNewRound = false;
                    canTilesDrop = true;
                    TileCountChanged();
                }
            }
        }
        else
        if (resetMode)
        {
            if (resetting)
            {
                return;
            }

            if (counter - Time.deltaTime > 0f)
            {
                counter -= Time.deltaTime;
            }
            else
            if (counter != 0f)
            {
                counter = 0f;
            }

            int cc = Mathf.CeilToInt(counter);
            if (cc != counter_last)
            {
                counter_last = cc;

                ChangeCounterText(cc.ToString());

                if (cc <= 0)
                {
                    Debug.Log("Resetting tiles...");
                    target.transform.position = targetDefaultPos;
                    ChangeStatusLabel("Resetting...");
                    ChangeCounterText("");

                    // Each tile rises after its own random delay between resetWaitMin and
                    // resetWaitMax; the winning tile only loses its winner state and color.
                    foreach (TileDrop tile in tiles)
                    {
                        float wait = Random.Range(resetWaitMin, resetWaitMax);
                        tile.StartReset(wait);
                        tile.ResetProperties();
                    }

                    dropNextWaitTime = lastTileDownMax;
                    resetting = true;
                }
            }
        }
        else
        if (canTilesDrop && tilesUp.Count > 0 && tilesUp.Count != tiles.Count)
        {
            // Random drops run only in play, and only after at least one tile has left the top.
            if (dropNextTileWait > 0f)
            {
                dropNextTileWait -= Time.deltaTime;
            }

            if (dropNextTileWait <= 0f)
            {
                dropNextTileWait = dropNextWaitTime;

                DropRandomTile();
            }
        }
    }

    private void TileCountChanged()
    {
        // Ignored during the start countdown, which calls this once itself when play opens.
        if (startNewRound)
        {
            return;
        }

        if (resetMode)
        {
            if (resetting)
            {
                if (tilesUp.Count == tiles.Count)
                {
                    resetMode = resetting = false;
                    Debug.Log("Tile reset finished!");
                    ChangeStatusLabel("Start in:");
                    startNewRound = true;
                    counter = startCountdown;
                    Debug.Log("Starting new round...");
                }
            }
        }
        else
        if (tilesUp.Count == 1)
        {
            // One tile left: drops stop, it is marked winner, the target moves onto it and the
            // reset countdown starts with counter_last primed.
            canTilesDrop = false;
            foreach (TileDrop tile in tilesUp)
            {
                tile.SetIsWinningTile(true);
            }
            MoveTargetToWinner(true);
            ChangeStatusLabel("Reset in:");
            counter = resetCountdown;
            counter_last = (int)resetCountdown;
            resetMode = true;
            ChangeCounterText(resetCountdown.ToString());
        }
        else
        {
            ChangeCounterText(tilesUp.Count + "/" + tiles.Count);
        }
    }

    private void ChangeCounterText(string text)
    {
        foreach (TextMesh tm in tileCounter)
        {
            tm.text = text;
        }
    }

    private void ChangeStatusLabel(string text)
    {
        foreach (TextMesh tm in statusLabel)
        {
            tm.text = text;
        }
    }

    private void DropRandomTile()
    {
        // At least two standing tiles must be free of a drop, so a random drop never takes the
        // last one.
        if ((tilesUp.Count - tilesDropping.Count) < 2)
        {
            return;
        }

        int rand = Random.Range(0, tilesUp.Count);

        TileDrop tile = null;
        int index = 0;
        foreach (TileDrop _tile in tilesUp)
        {
            if (index != rand)
            {
                index++;
                continue;
            }

            tile = _tile;
            break;
        }

        // If the pick is already falling, nothing drops this time and the interval is not
        // shortened, though the wait is still refilled.
        bool isDropping = tilesDropping.Contains(tile);

        if (tile != null && !isDropping)
        {
            // The hold is the shorter of the tile's own holdTime and randomDropHoldTime, and just
            // 1 s once the interval has shrunk to its minimum.
            float holdT = tile.holdTime;
            if (randomDropHoldTime < holdT)
            {
                holdT = randomDropHoldTime;
            }

            if (dropNextWaitTime == lastTileDownMaxMin)
            {
                holdT = 1f;
            }

            tile.StartDrop(true, holdT);
        }

        if (!isDropping)
        {
            // With lastTileDownMax 5, decreaseTileDownRate 1 and lastTileDownMaxMin 1, random
            // drops come after 5, 4, 3 and 2 seconds, then every second.
            float next = dropNextWaitTime - decreaseTileDownRate;

            if (next >= lastTileDownMaxMin)
            {
                dropNextWaitTime = next;
            }
            else
            {
                dropNextWaitTime = lastTileDownMaxMin;
            }
        }

        dropNextTileWait = dropNextWaitTime;
    }

    private bool MoveTargetToWinner(bool scaleXZ = true)
    {
        if (!target) { return false; }

        foreach (TileDrop tile in tilesUp)
        {
            if (scaleXZ)
            {
                Vector3 scale = tile.transform.localScale;
                Transform targetScale = null;
                foreach (Transform t in target)
                {
                    if (t == target)
                    {
                        continue;
                    }

                    // A child tagged Finishline takes the tile's X and Z scale while keeping its
                    // own height.
                    if (t.tag == "Finishline")
                    {
                        targetScale = t;
                        break;
                    }
                }

                if (targetScale)
                {
                    scale.y = targetScale.localScale.y;
                    targetScale.localScale = scale;
                }
            }

            target.transform.position = tile.transform.position;

            AudioSource tmpAudio = target.GetComponent<AudioSource>();
            if (tmpAudio)
            {
                if (tmpAudio.isPlaying)
                {
                    tmpAudio.Stop();
                }
                tmpAudio.Play();
            }

            ParticleSystem tmpSystem = target.GetComponent<ParticleSystem>();
            if (tmpSystem)
            {
                if (tmpSystem.isPlaying)
                {
                    tmpSystem.Stop();
                }
                tmpSystem.Play();
            }

            break;
        }

        return true;
    }

    public bool CanDrop(TileDrop tile)
    {
        bool ret = true;

        // Skipped when every tile stands and none is falling, so even a single tile can be
        // triggered; otherwise two free standing tiles are needed, keeping the last one up.
        if (tilesUp.Count != tiles.Count ||
            tilesDropping.Count > 0)
        {
            if ((tilesUp.Count - tilesDropping.Count) < 2)
            {
                ret = false;
            }
        }

        return ret && canTilesDrop;
    }

    private void ResetRandomDropTimer()
    {
        dropNextWaitTime = lastTileDownMax;
        dropNextTileWait = dropNextWaitTime;
    }

    public bool CanTilesDrop()
    {
        return canTilesDrop;
    }

    public void TileDown(TileDrop tile)
    {
        // The tile leaves the falling set first; TileCountChanged runs only if it was standing, so
        // repeated reports count once.
        tilesDropping.Remove(tile);

        if (!tilesUp.Remove(tile)) { return; }

        TileCountChanged();
    }

    public void TileUp(TileDrop tile)
    {
        if (!tilesUp.Add(tile)) { return; }

        TileCountChanged();
    }

    public void StartedDropping(TileDrop tile)
    {
        // Tiles not standing are ignored; a player-triggered drop puts the random timer back to
        // its full lastTileDownMax.
        if (!tilesUp.Contains(tile))
        {
            return;
        }

        tilesDropping.Add(tile);

        if (!tile.IsRandomlyDropped())
        {
            ResetRandomDropTimer();
        }
    }

    public void StoppedDropping(TileDrop tile)
    {
        tilesDropping.Remove(tile);
    }

    public Color GetDropColor(Collider col)
    {
        // A null collider gets baseDropColor; any other gets one random color that stays the same
        // on later calls.
        if (col == null)
        {
            return baseDropColor;
        }

        if (!colColor.ContainsKey(col))
        {
            colColor.Add(col, GenerateRandomColor());
        }

        return colColor[col];
    }

    private Color GenerateRandomColor()
    {
        // Channels start between 50/255 and 199/255; a strictly largest red or green becomes 1,
        // otherwise blue does, and the rest are scaled by 0.9. For 120, 80, 60 this gives about 1,
        // 0.28, 0.21.
        float[] v = new float[] { Random.Range(50, 200) / 255f, Random.Range(50, 200) / 255f, Random.Range(50, 200) / 255f };

        if (v[0] > v[1] && v[0] > v[2])
        {
            v[0] = 1f;
            v[1] *= 0.9f;
            v[2] *= 0.9f;
        }
        else
        if (v[1] > v[0] && v[1] > v[2])
        {
            v[1] = 1f;
            v[0] *= 0.9f;
            v[2] *= 0.9f;
        }
        else
        {
            v[2] = 1f;
            v[0] *= 0.9f;
            v[1] *= 0.9f;
        }

        return new Color(v[0], v[1], v[2]);
    }
}
