/*
 * Runs onClick once on the first contact with a collider tagged Button and reconnects the spring
 * to rbd; it stays pressed until ResetButton restores the original connected body.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonTriggerer : MonoBehaviour
{
	public Rigidbody2D rbd;
	public SpringJoint2D spring;
	public List<EventDelegate> onClick;

    private bool pressed = false;
    private Rigidbody2D initialRbd;
    private float initialSpringDistance;
	
	void Start ()
	{
        initialSpringDistance = spring.distance;
		initialRbd = spring.connectedBody;
	}

    void FixedUpdate ()
    {
        // The spring length captured in Start is restored every physics step, so any change to
        // distance lasts at most one step.
        spring.distance = initialSpringDistance;
    }
	
	void Update ()
	{
		spring.enabled = true;
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if (!pressed && col.tag == "Button") 
		{
			pressed = true;
			spring.connectedBody = rbd;   
			
			EventDelegate.Execute(onClick);
		}
	}
	
	public void ResetButton ()
	{
		this.pressed = false;
		spring.connectedBody = initialRbd;
	}
}
