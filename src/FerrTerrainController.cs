/*
 * Destroys its own game object once it has no children left, or on demand through Destroy().
 */
using UnityEngine;

public class FerrTerrainController : MonoBehaviour
{

    void Update()
    {
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
