/*
 * Destroys its own object once selfDestroy is set and none of the tracked particle systems is
 * still playing, checking every frame. Start collects either every particle system in the children
 * or only the one on this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelfDestroy : MonoBehaviour {
    public bool selfDestroy;
    public bool considerChildrenParticles;

    private List<ParticleSystem> selfParticleSystems = new List<ParticleSystem>();

    void Start() {
        if (considerChildrenParticles) {
            selfParticleSystems = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());
        } else {
            selfParticleSystems.Add(GetComponent<ParticleSystem>());
        }
    }

    void Update() {
        if (selfDestroy && !IsAnyParticleSystemPlaying()) {
            Destroy(gameObject);
        }
    }

    bool IsAnyParticleSystemPlaying() {
        foreach (ParticleSystem ps in selfParticleSystems) {
            if (ps.isPlaying) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The next Update destroys the object once playback ends. With an empty list nothing counts as
    /// playing, so it is destroyed at once.
    /// </summary>
    public void DelayedDestroyCall() {
        selfDestroy = true;
    }
}
