/*
 * Relays an electric signal through a network of touching objects. Each conductor keeps a list of
 * Current components it touches, added on collision or trigger enter and removed on exit. Signal
 * shows the effect object for conductionSpeed seconds and, unless a subclass overrides
 * ProcessSignal, waits 70% of that time and signals every neighbour except the sender, so a pulse
 * spreads hop by hop. An electric Ball starts the chain on collision, and the SimulateSignal flag
 * fires a signal by hand from Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Conductor : MonoBehaviour, Current {

    public GameObject effect;
    protected List<Current> conductors = new List<Current>();
    public bool SimulateSignal = false;
    /// <summary>
    /// Seconds the effect stays visible; the hop to neighbours waits 0.7 of this.
    /// </summary>
    public float conductionSpeed = 0.5f;

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Ball")
        {
            Ball ball = collision.gameObject.GetComponent<Ball>();
            // Actuators are excluded here, so a ball hitting one does not fire it directly; they
            // react only to signals relayed by other conductors.
            if((ball.state == Ball.BALL_STATE.ELECTRIC) && !(this is Actuator))
            {
                // Passing the ball's Conductor as the source stops the relay from sending the
                // pulse straight back to the ball.
                Signal(ball.GetComponent<Conductor>());
            }
        }

        // Any object with a Current component joins the neighbour list, ball or not; AddCurrent
        // ignores nulls and duplicates.
        Current current = collision.gameObject.GetComponent<Current>();
        AddCurrent(current);
    }

    public void AddCurrent(Current current)
    {
        if (current != null && !conductors.Contains(current))
        {
            conductors.Add(current);
        }
    }

    public void OnCollisionExit2D(Collision2D collision)
    {   
        Current current = collision.gameObject.GetComponent<Current>();        
        RemoveCurrent(current);
    }

    private void RemoveCurrent(Current current)
    {
        if (current != null && conductors.Contains(current))
        {
            conductors.Remove(current);
        }
    }


    public virtual void OnTriggerEnter2D(Collider2D collider)
    {
        Current current = collider.gameObject.GetComponent<Current>();
        AddCurrent(current);
    }


    public virtual void OnTriggerExit2D(Collider2D collider)
    {
        Current current = collider.gameObject.GetComponent<Current>();
        RemoveCurrent(current);
    }

    public void Signal(Current source)
    {
        // A disabled component drops the signal with no effect, which is how FSMCrate makes wooden
        // crates stop relaying.
        if (!enabled)
            return;

        PlayVisualEffect();

        StartCoroutine(WaitAndStopVisualSignalEffect(conductionSpeed));
        ProcessSignal(source);
    }

    protected virtual void ProcessSignal(Current source)
    {
        // Example: with conductionSpeed 0.5 the next hop fires after 0.35 s, while this effect
        // stays on until 0.5 s, so neighbouring effects overlap briefly.
        StartCoroutine(WaitAndPropagateSignal(source, conductionSpeed*0.7f));
    }

    protected virtual void PlayVisualEffect()
    {
        effect.SetActive(true);
    }

    IEnumerator WaitAndStopVisualSignalEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
        effect.SetActive(false);
    }

    IEnumerator WaitAndPropagateSignal(Current source, float delay)
    {
        yield return new  WaitForSeconds(delay);

        foreach (var conductor in conductors)
        {
            // Only the immediate sender is skipped, compared by GetHashCode, and the list is read
            // after the delay, so it reflects contacts at that moment.
            if(conductor.GetHashCode() != source.GetHashCode())
                conductor.Signal(this);
        }
    }

    private void Update()
    {
        // One signal is fired with this conductor as its own source, so every neighbour is
        // reached; the flag then clears.
        if (SimulateSignal)
        {
            Signal(this);
            SimulateSignal = false;
        }
    }
}
