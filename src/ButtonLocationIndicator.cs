using UnityEngine;

public class ButtonLocationIndicator : MonoBehaviour 
{

    [ReadOnly]
    public bool inUIzone;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Set on every stay, not only on enter, so leaving one of two overlapping UIZones corrects
    /// itself on the next physics step.
    /// </summary>
    void OnTriggerStay(Collider coll)
    {
        if (coll.tag == "UIZone")
        {
            inUIzone = true;
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.tag == "UIZone")
        {
            inUIzone = false;
        }
    }

    

}
