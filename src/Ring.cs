using UnityEngine;

// A ring the ball passes through: the ball takes the ring's effect, fire or electricity, from its decoration.
public class Ring : MonoBehaviour
{
    public Decorable selfDecorable;

    void OnTriggerEnter2D(Collider2D collider)
    {
        Ball ball = collider.GetComponent<Ball>();

        if (ball != null)
            ball.state = selfDecorable.activeDecorationIndex == 0 ? Ball.BALL_STATE.FIRE : Ball.BALL_STATE.ELECTRIC;
    }
}
