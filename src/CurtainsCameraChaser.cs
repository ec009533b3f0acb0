/*
 * Keeps this object at a fixed x/y offset from a camera and leaves its own z unchanged.
 */
using UnityEngine;

public class CurtainsCameraChaser : MonoBehaviour
{
	public Transform cameraToChase;
	public bool enableCameraChase = false;

	Vector3 initialDifference;
	
	// Use this for initialization
	void Start ()
	{
		// The offset is measured only here, so if the chase is switched on after Start the offset
		// stays zero and the object sits on the camera's x and y.
		if (enableCameraChase && cameraToChase != null) {
			initialDifference = this.transform.position - cameraToChase.position;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (enableCameraChase && cameraToChase != null) {
			Vector3 newPosition = new Vector3 (cameraToChase.position.x, cameraToChase.position.y, this.transform.position.z);
			newPosition += new Vector3 (this.initialDifference.x, this.initialDifference.y, 0);
			
			this.transform.position = newPosition;
		}
	}
}
