// Stand-in for UnityEngine.AudioSource and AudioClip: they hold what is set and play no sound;
// a source counts as playing for its clip's length after Play.
using System;

namespace UnityEngine
{
  public class AudioClip : Object
  {
    public float length { get; set; } = 1f;
  }

  public class AudioSource : Behaviour
  {
    [NonSerialized] private float startTime = float.NegativeInfinity;
    [NonSerialized] private float playLength;

    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public float pitch { get; set; } = 1f;

    public bool isPlaying { get { return startTime <= Time.time && Time.time - startTime < playLength; } }

    public void Play()
    {
      if (clip == null) return;
      startTime = Time.time;
      playLength = clip.length;
    }

    public void Stop() { startTime = float.NegativeInfinity; }
  }
}
