using UnityEngine;

public class FreemodeGizmo : MonoBehaviour {

    /// <summary>
    /// Exposes this area for other objects to use; the gizmo has no behaviour of its own.
    /// </summary>
    public Collider2D interactiveArea;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
