/*
 * A platform tile that, once touched or picked by its parent's TileController, waits a hold time
 * while tinting toward its drop color, then sinks by dropDepth. It rises back when told to reset.
 * Its height is kept between its start height and dropDepth below it. Reaching either end reports
 * TileUp or TileDown to the controller, which decides when touches may start a drop.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TileDrop : ModTool.Interface.ModBehaviour
{
    private float startPos;
    private float posOffset;
    private float waitTime_start;
    private float waitTime;
    private float dropSpeed;
    private float resetSpeed;

    private Color defColor;
    private Color startColor;
    private Color dropColor;

    private TileController controller;

    [Tooltip("How long to wait before tile drops after being touched")]
    public float holdTime = 5f;
    [Tooltip("Min and max dropspeed range")]
    public Vector2 dropSpeedFromTo = new Vector2(2f, 3f);
    [Tooltip("Range for how long it takes to reset the tile (move up)")]
    public Vector2 resetSpeedFromTo = new Vector2(1f, 2f);
    [Tooltip("How deep to move=")]
    public float dropDepth = 5f;
    [Tooltip("Color to change to after triggered for falling")]
    public Color dropColorTo = Color.red;

    private bool drop = false;
    private bool reset = false;
    private bool top = false;
    private bool bottom = false;

    private bool isWinningTile = false;
    private bool randomlyDropped = false;

    void Start()
    {
        controller = transform.parent.GetComponent<TileController>();
        if (!controller)
        {
            Debug.LogError("Missing controller!", this);
        }

        // The height at Start is the top; posOffset runs from 0 down to -dropDepth relative to it.
        startPos = transform.position.y;
        defColor = GetComponent<Renderer>().material.color;
        startColor = defColor;
        dropColor = dropColorTo;
        CropPos();
    }

    void FixedUpdate()
    {
        if (drop)
        {
            // The hold only runs while the controller lets tiles drop; the tint fraction is 1
            // minus remaining over initial, so with a 5 s hold the color is 40% along after 2 s.
            if (waitTime > 0 && controller.CanTilesDrop())
            {
                if (waitTime - Time.fixedDeltaTime > 0f)
                {
                    waitTime -= Time.fixedDeltaTime;
                }
                else
                if (waitTime != 0f)
                {
                    waitTime = 0f;
                }

                float p = 1f - (waitTime / waitTime_start);

                SetColor(Color.Lerp(startColor, dropColor, p), true);
            }

            // Sinking starts only once the hold has run out, at this drop's random dropSpeed units
            // per second.
            if (!bottom && waitTime <= 0f)
            {
                posOffset -= Time.fixedDeltaTime * dropSpeed;
                SetPos(posOffset);
            }
        }
        else
        if (reset)
        {
            if (waitTime > 0)
            {
                if (waitTime - Time.fixedDeltaTime > 0f)
                {
                    waitTime -= Time.fixedDeltaTime;
                }
                else
                if (waitTime != 0f)
                {
                    waitTime = 0f;
                }

                float p = 1f - (waitTime / waitTime_start);

                SetColor(Color.Lerp(startColor, defColor, p), false);
            }

            // Rising likewise waits for the reset delay, then moves at the random resetSpeed.
            if (!top && waitTime <= 0f)
            {
                posOffset += Time.fixedDeltaTime * resetSpeed;
                SetPos(posOffset);
            }
        }

        // Clamping every step also sets the end flags and sends the reports on arrival.
        CropPos();
    }

    private float GetRandomInRange(Vector2 range)
    {
        return Random.Range(range.x, range.y);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        // A touch is ignored while the tile is still sinking or rising; OnTriggerStay repeats
        // this, so a player already standing on an idle tile also triggers it.
        if ((drop && !bottom) || (reset && !top))
        {
            return;
        }

        if (!controller.CanDrop(this))
        {
            return;
        }

        StartDrop(false, holdTime);
    }

    void OnTriggerStay(Collider other)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        if ((drop && !bottom) || (reset && !top))
        {
            return;
        }

        if (!controller.CanDrop(this))
        {
            return;
        }

        StartDrop(false, holdTime);
    }

    public void CropPos()
    {
        // At or above the start height the tile snaps to the top and, on first arrival, leaves
        // reset and reports TileUp; the flags keep each arrival reported once.
        if ((transform.position.y) >= startPos)
        {
            posOffset = 0;
            SetPos(posOffset);

            if (!top)
            {
                top = true;
                bottom = false;
                reset = false;
                controller.TileUp(this);
            }
        }
        else
        if ((transform.position.y) <= (startPos - dropDepth))
        {
            // At or below dropDepth under the start it snaps to the bottom, ends the drop and
            // reports TileDown once.
            posOffset = -dropDepth;
            SetPos(posOffset);

            if (!bottom)
            {
                bottom = true;
                top = false;
                drop = false;
                controller.TileDown(this);
            }
        }
        else
        if (top || bottom)
        {
            // In between, neither end flag holds.
            top = bottom = false;
        }
    }

    public void StartDrop(bool randomDrop = false, float timeWait = -1f)
    {
        // A negative wait means the tile's own holdTime; the tint starts from the current color.
        waitTime = (timeWait < 0f ? holdTime : timeWait);
        waitTime_start = waitTime;
        startColor = GetComponent<Renderer>().material.color;
        drop = true;
        reset = false;
        randomlyDropped = randomDrop;
        dropSpeed = GetRandomInRange(dropSpeedFromTo);
        controller.StartedDropping(this);
    }

    public void StartReset(float waitBefore = 0f)
    {
        if (reset)
        {
            return;
        }

        // The winning tile never fell, so a reset only clears its winner state and restores its
        // default color.
        if (isWinningTile)
        {
            isWinningTile = false;
            SetColor(defColor);
            return;
        }

        waitTime = waitBefore;
        waitTime_start = waitTime;
        startColor = GetComponent<Renderer>().material.color;
        reset = true;
        drop = false;
        resetSpeed = GetRandomInRange(resetSpeedFromTo);
        controller.StoppedDropping(this);
    }

    public void SetPos(float start, float offset)
    {
        Vector3 pos = transform.position;
        pos.y = start + offset;
        transform.position = pos;
    }

    public void SetPos(float offset)
    {
        SetPos(startPos, offset);
    }

    public void SetColor(Color col, bool discoCheck = false)
    {
        // With discoCheck, a DiscoTile on the object keeps its own color so drop tinting does not
        // fight it; reset tinting passes false and always applies.
        if (discoCheck && GetComponent<DiscoTile>())
        {
            return;
        }

        Renderer renderer = GetComponent<Renderer>();

        if (!renderer)
        {
            return;
        }

        renderer.material.color = col;
    }

    public void ResetProperties()
    {
        // Clears the per-round state; dropColor returns to dropColorTo.
        isWinningTile = false;
        randomlyDropped = false;
        dropColor = dropColorTo;
    }

    public bool IsTop()
    {
        return top;
    }

    public bool IsBottom()
    {
        return bottom;
    }

    public bool IsDropping()
    {
        return drop;
    }

    public bool IsResetting()
    {
        return reset;
    }

    public void SetIsWinningTile(bool state)
    {
        isWinningTile = state;
    }

    public bool IsWinningTile()
    {
        return isWinningTile;
    }

    public bool IsRandomlyDropped()
    {
        return randomlyDropped;
    }
}
