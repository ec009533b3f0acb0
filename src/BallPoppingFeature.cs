/*
 * Child collider of the ball that hands each Target it touches to the parent Ball's PopBalloon,
 * except in EDIT mode.
 */
using UnityEngine;

public class BallPoppingFeature : MonoBehaviour 
{	
	private Rigidbody2D rbd;
	private Ball ball;

	void Start()
	{
		rbd = transform.parent.GetComponent<Rigidbody2D>();
		ball = transform.parent.GetComponent<Ball>();
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if(MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.EDIT)
			return;

		if(col.tag == "Target")
			ball.PopBalloon(col.gameObject.GetComponent<Balloon>());
	}
}
