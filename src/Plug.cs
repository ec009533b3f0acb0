/*
 * Conductor that tracks one mating Plug it overlaps and raises OnPlugged and OnUnplugged events.
 * Trigger enter and exit still update the neighbour list through the base class before plugging in
 * or unplugging the other Plug.
 */
using UnityEngine;

public class Plug : Conductor {

    public delegate void Plugged(Plug plug);
    public delegate void Unplugged(Plug plug);

    public Plugged OnPlugged;
    public Unplugged OnUnplugged;

    protected Plug plugged;

    public Plug()
        : base()
    {
        // The relay is faster here: the effect shows for 0.1 s and the next hop fires after 0.07
        // s.
        conductionSpeed = 0.1f;
    }

    protected virtual void PlayVisualEffect()
    {
        base.PlayVisualEffect();
    }

    public override void OnTriggerEnter2D(Collider2D collider)
    {
        base.OnTriggerEnter2D(collider);
        Plug plug = collider.gameObject.GetComponent<Plug>();
        if(plug != null)
        {
            Plugin(plug);
        }
    }

    protected void Plugin(Plug plugged)
    {
        // Plugging in while already connected first unplugs the previous partner and raises its
        // unplugged event.
        if(this.plugged != null)
        {
            Unplug(this.plugged);
        }

        this.plugged = plugged;

        if (OnPlugged != null)
            OnPlugged(plugged);
    }

    public override void OnTriggerExit2D(Collider2D collider)
    {
        base.OnTriggerExit2D(collider);
        Plug plug = collider.gameObject.GetComponent<Plug>();
        if (plug != null)
        {
            Unplug(plug); 
        }
    }

    protected void Unplug(Plug plug)
    {
        // Only the current partner can be unplugged; leaving a different Plug keeps the connection
        // and raises no event.
        if (plugged != null && plugged.GetHashCode() == plug.GetHashCode())
        {
            plugged = null;

            if (OnUnplugged != null)
                OnUnplugged(plug);
        }
    }
}
