/*
 * Cycles a terrain's decoration on tap by calling LoadNextDecoration. In Start it registers with
 * InputManagerEvolution for either double touch or touch end, depending on triggererType, so only
 * the matching callback ever fires.
 */
using UnityEngine;

public class TerrainEditorDecorable : TerrainDecorable, InputHandling.ITouchDouble, InputHandling.ITouchEnd 
{

    public enum TypeOfTriggerer { DoubleTap, SingleTap };
    public TypeOfTriggerer triggererType = TypeOfTriggerer.DoubleTap;
	public bool enableDebugTap = false;

    /// <summary>
    /// Init member variables
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // init debug var with correct value
		enableDebugTap = false;
    }

    /// <summary>
    /// Register for listeners
    /// </summary>
    void Start()
    {
        // triggererType is read only here, so changing it after Start does not change the
        // registration.
        switch (triggererType)
        {
            case TypeOfTriggerer.DoubleTap:
                MainReferences.InputManagerEvolution.RegisterForDoubleTouch(this.transform, this);
                break;
            case TypeOfTriggerer.SingleTap:
                MainReferences.InputManagerEvolution.RegisterForTouchEnd(this.transform, this);
                break;
        }
    }

    public void TouchEnd( InputHandling.Touch touch )
	{
        LoadNextDecoration();
	}

    public void DoubleTouch( InputHandling.Touch touch )
	{
        LoadNextDecoration();
	}
}
