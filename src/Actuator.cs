/*
 * Conductor endpoint that, instead of relaying a signal onward, turns its light green when
 * signalled.
 */
using UnityEngine;

public class Actuator : Conductor
{
    public SpriteRenderer light;

    protected override void ProcessSignal(Current source)
    {
        EnableBehavior();
    }

    protected virtual void EnableBehavior()
    {
        light.color = Color.green;
    }
}
