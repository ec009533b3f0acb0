/*
 * Keeps a marker at the top edge of the viewport, lined up horizontally with a balloon, and moves
 * it there every frame. Init must be called first, because nothing happens while chasing is false.
 * The marker destroys itself once the balloon pops, escapes or is destroyed.
 */
using UnityEngine;

public class BalloonChaser : MonoBehaviour {

    [Header("Debug")]
    public bool chasing = false;
    public Transform balloon;

    public void Init(Balloon balloon)
    {
        chasing = true;
        this.balloon = balloon.transform;

        // Both events end the marker, so it never outlives a popped or escaped balloon.
        balloon.OnBalloonPopped += SelfDestroy;
        balloon.OnBalloonEscaped += SelfDestroy;

        LocateInChasingPosition();

        this.gameObject.SetActive(true);

    }

    void Update()
    {
        if (chasing)
        {
            // This runs before the move, so a destroyed balloon ends the marker instead of being
            // positioned.
            SelfDestroyIfNeeded();
            LocateInChasingPosition();
        }
    }


    private void LocateInChasingPosition()
    {
        if( this.balloon == null )
        {
            return;
        }

        this.transform.position = new Vector3(balloon.position.x, MainReferences.PresentationLayer.balloonsOutOfViewport.viewportHighestY, -1);
    }

    private void SelfDestroyIfNeeded()
    {
        if (balloon == null)
        {
            SelfDestroy();
        }
    }

    private void SelfDestroy()
    {
        Destroy(this.gameObject);
    }

}
