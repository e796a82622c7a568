/*
 * Plays the audio source, taken from this object when unset, whenever a collider enters the
 * trigger and the source is not already playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundPlay : ModTool.Interface.ModBehaviour
{
    [Tooltip("Auto assigned from this object if not set")]
    public AudioSource source;

    void Awake()
    {
        if (!source)
        {
            source = GetComponent<AudioSource>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (source.isPlaying)
        {
            return;
        }

        source.Play();
    }
}
