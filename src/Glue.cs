using UnityEngine;

// A glue pad: the ball that touches it gets stuck (Ball.TouchedGlue) until it is thrown again.
public class Glue : MonoBehaviour
{
    private Ball connectedBall;
    private HingeJoint2D hold;

    void OnTriggerEnter2D(Collider2D collider)
    {
        Ball ball = collider.GetComponent<Ball>();

        // Holds one ball at a time. Any other ball entering is ignored until DisconnectBall
        // empties the slot.
        if (ball != null && connectedBall == null)
        {
            connectedBall = ball;
            ball.TouchedGlue(this);
            // Held where it touched: a hinge with no connected body pins it to that world point.
            if (ball.state == Ball.BALL_STATE.GLUE)
                hold = ball.gameObject.AddComponent<HingeJoint2D>();
        }
    }

    /// <summary>
    /// When the ball never reached the GLUE state there is no hinge, so only the slot is cleared.
    /// </summary>
    public void DisconnectBall()
    {
        connectedBall = null;
        if (hold != null)
            Destroy(hold);
    }
}
