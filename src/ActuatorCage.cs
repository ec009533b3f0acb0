/*
 * Actuator that, on receiving a signal, turns its light green and then opens the Cage on the same
 * object.
 */
using UnityEngine;

public class ActuatorCage : Actuator
{
    private Cage cage;

    private void Awake()
    {
        cage = GetComponent<Cage>();
    }

    protected override void EnableBehavior()
    {
        base.EnableBehavior();
        cage.Open();
    }
}
