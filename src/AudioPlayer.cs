/*
 * Plays clips through one shared AudioSource. Every public PlaySound overload ends in the private
 * float-pitch version, which does nothing while the static IsAudioEnabled flag is off.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public static bool IsAudioEnabled = true;

    public AudioSource source;

    public void PlaySound(AudioClip clip)
    {
        PlaySound(clip, 1f, false);
    }

    public void PlaySound(AudioClip clip, float volume, bool randomPitch)
    {
        // With randomPitch, the pitch is picked between 0.9 and 1.1 (for example 1.04); without
        // it, the pitch stays at the normal 1.
        PlaySound(clip, volume, randomPitch ? Random.Range(0.9f, 1.1f) : 1f);
    }

    public void PlaySound(AudioClip clip, float volume, int pitch)
    {
        PlaySound(clip, volume, (float)pitch);
    }

    private void PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (!IsAudioEnabled)
            return;

        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }
}
