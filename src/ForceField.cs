/*
 * Pushes the rigidbody of a collider entering the trigger along one of this object's local axes,
 * optionally reversed, with the set force and mode.
 */
using UnityEngine;

public class ForceField : ModTool.Interface.ModBehaviour
{
    public enum DIR
    {
        UP,
        FORWARD,
        RIGHT
    }

    private Collider last;
    public float force = 10f;
    public ForceMode forceMode = ForceMode.Impulse;
    public DIR direction = DIR.RIGHT;
    public bool invertDir = false;

    void OnTriggerEnter(Collider other)
    {
        // Only the latest collider is remembered, so one collider re-entering is ignored until
        // another has entered in between.
        if (other == last)
        {
            return;
        }

        last = other;

        Vector3 dir = Vector3.zero;
        switch (direction)
        {
            case DIR.UP:
                dir = transform.up;
                break;

            case DIR.FORWARD:
                dir = transform.forward;
                break;

            case DIR.RIGHT:
                dir = transform.right;
                break;

            default: break;
        }

        if (invertDir)
        {
            dir *= -1f;
        }

        other.attachedRigidbody.AddForce(dir * force, forceMode);
    }
}
