using UnityEngine;

// A glue pad: the ball that touches it gets stuck (Ball.TouchedGlue) until it is thrown again.
public class Glue : MonoBehaviour
{
  private Ball connectedBall;

  void OnTriggerEnter2D(Collider2D collider)
  {
    Ball ball = collider.GetComponent<Ball>();

    if (ball != null && connectedBall == null)
    {
      connectedBall = ball;
      ball.TouchedGlue(this);
    }
  }

  public void DisconnectBall()
  {
    connectedBall = null;
  }
}
