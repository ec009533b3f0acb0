/*
 * Conductor whose two end Plugs, tip and tail, report plugging and unplugging to this wire through
 * handlers it subscribes in Start.
 */
using UnityEngine;

public class Wire : Conductor {

    public RopeCreator ropeCreator;
    public Plug tip;
    public Plug tail;

    // Use this for initialization
    void Start()
    {
        // Subscribing happens in Start, so tip and tail must be assigned beforehand.
        tip.OnPlugged += PlugPlugged;
        tip.OnUnplugged += PlugUnplugged;
    
        tail.OnPlugged += PlugPlugged;
        tail.OnUnplugged += PlugUnplugged;        
    }

    void PlugPlugged(Plug plugged)
    {
        
    }

    void PlugUnplugged(Plug plugged)
    {
        
    }

    protected virtual void PlayVisualEffect()
    {
        base.PlayVisualEffect();
    }
}
