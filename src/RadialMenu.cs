/*
 * Holds the world point where radial menu buttons place new objects, set through
 * SetPositionToInstantiateObject.
 */
using UnityEngine;

public class RadialMenu : MonoBehaviour {

    public float radiusOfVisualRadialMenu = 3.7f;
    [HideInInspector]
    public Vector3 positionToInstantiateObject = Vector3.zero;
    

    public void SetPositionToInstantiateObject( Vector3 positionToInstantiateObject )
    {
        this.positionToInstantiateObject = positionToInstantiateObject;
    }
}
