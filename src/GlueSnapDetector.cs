using UnityEngine;

public class GlueSnapDetector : MonoBehaviour
{
    public bool isTouchingTerrain;
    public Transform terrain;

    // Update is called once per frame
    void Update()
    {
        // A destroyed terrain compares equal to null, so the flag clears even without an exit
        // event.
        if (terrain == null)
        {
            isTouchingTerrain = false;
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        // UI colliders are ignored so editor controls never change the terrain state.
        if (coll.tag == "InteractableUI")
            return;

        if (coll.tag == "Ground")
        {
            //Keep track of colliding objects so when the EditorDraggable object moves away from the terrain 
            //it automatically resets it's attribute that indicates that it's touching the terrain
            isTouchingTerrain = true;
            terrain = coll.transform;
        }
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.tag == "InteractableUI")
            return;

        // Stay events reassert contact, restoring it after leaving one ground piece while another
        // still overlaps.
        if (coll.tag == "Ground")
        {
            //Keep track of colliding objects so when the EditorDraggable object moves away from the terrain 
            //it automatically resets it's attribute that indicates that it's touching the terrain
            isTouchingTerrain = true;
            terrain = coll.transform;
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.tag == "InteractableUI")
            return;

        if (coll.tag == "Ground")
        {
            //Keep track of colliding objects so when the EditorDraggable object moves away from the terrain 
            //it automatically resets it's attribute that indicates that it's touching the terrain
            isTouchingTerrain = false;
            // Only one terrain is tracked, so leaving any ground clears it until a stay event
            // restores it.
            terrain = null;
        }
    }
}
