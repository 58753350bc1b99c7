/*
 * Serializable pairing of an audio clip with its playback volume.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundInfor
{
    public AudioClip Clip;

    [Range(0, 1)]
    public float Volume = 1;
}
