using UnityEngine;

// A wave played where the ball hit hard.
public class DisplacementWaveEffect : MonoBehaviour
{
    public ParticleSystem wave;

    public void PlayDisplacementWaveEffect(Transform target)
    {
        // Only x and y follow the target; the effect keeps its own z.
        transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
        wave.Play();
    }
}
