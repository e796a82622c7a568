/*
 * Sweeps a gradient position each physics step and paints the material with it, bouncing or
 * restarting at the ends. It pauses while this object's tile is down or resetting.
 */
using UnityEngine;

public class DiscoTile : ModTool.Interface.ModBehaviour
{
    public Gradient colorGradient;

    private TileDrop tile;
    public float changeSpeed = 2f;
    public bool loop = true;

    private float pos = 0f;
    private bool move_right = true;
    private bool prev_end = false;

    void Awake()
    {
        tile = GetComponent<TileDrop>();
    }

    void FixedUpdate()
    {
        if (tile && (tile.IsBottom() || tile.IsResetting()))
        {
            return;
        }

        bool end = false;
        if (pos > 1f)
        {
            pos = 1f;
            end = true;
        }
        else
        if (pos < 0f)
        {
            pos = 0f;
            end = true;
        }

        GetComponent<Renderer>().material.color = colorGradient.Evaluate(pos);

        // With a 0.02 s step and changeSpeed 2, pos moves 0.004 per step, so one sweep takes 250
        // steps.
        pos += Time.fixedDeltaTime * changeSpeed * 0.1f * (!move_right ? -1 : 1);

        // After flipping at 1, pos is already 1.004 on the next step and hits the end again; the
        // previous-step flag stops that second hit from flipping the direction back.
        if (end && prev_end)
        {
            end = false;
        }
        if (end && loop)
        {
            move_right = !move_right;
        }
        else
        if (end)
        {
            pos = 0f;
        }
        
        prev_end = end;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + Vector3.up * 2f, 1f);
    }
}
