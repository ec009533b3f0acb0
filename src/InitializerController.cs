using UnityEngine;


public class InitializerController : MonoBehaviour 
{
    public Rigidbody2D targetRigidbody2D;
    private RigidbodyType2D initialBodyType;

    // Use this for initialization
    void Start ()
    {
        // Remembers the configured body type for InitNow. Until then the body is kinematic with no
        // gravity and stays where spawned.
        initialBodyType = targetRigidbody2D.bodyType;
        targetRigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        targetRigidbody2D.gravityScale = 0;
    }

    /// <summary>
    /// Deferred method. Must be executed at engines level, when the caller does a Destroy of whatever blocks the creation of this controller
    /// </summary>
    public void InitNow()
    {
        targetRigidbody2D.bodyType = initialBodyType;
        // Gravity is set to Balloon.BalloonGravityScale, not to the value the body had before
        // Start.
        targetRigidbody2D.gravityScale = Balloon.BalloonGravityScale;
    }
       
}
