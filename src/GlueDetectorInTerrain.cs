/*
 * Tracks whether this object is overlapping a trigger tagged Glue.
 */
using UnityEngine;

public class GlueDetectorInTerrain : MonoBehaviour
{
    public bool isTouchingGlue;
    public Transform followTransform;

    private int framesSinceTriggerStay;
    private int maxFramesBeforeChangingToFalse = 3;

    void Update()
    {

        // OnTriggerStay2D resets the counter while glue overlaps; after 3 Updates without that
        // callback, isTouchingGlue falls back to false, bridging frames where the physics callback
        // does not run.
        if (framesSinceTriggerStay < maxFramesBeforeChangingToFalse)
        {
            framesSinceTriggerStay++;
        }
        else
        {
            isTouchingGlue = false;
        }

    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if(coll.tag == "Glue")
        {                       
            framesSinceTriggerStay = 0;
            isTouchingGlue = true;
        }
    }
}
