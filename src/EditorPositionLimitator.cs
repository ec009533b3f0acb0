/*
 * Clamps a transform's y between minYPosition and maxYPosition on Start and in every LateUpdate,
 * using this object's transform when none is assigned.
 */
using UnityEngine;

public class EditorPositionLimitator : MonoBehaviour {
	
	public float minYPosition;
	public float maxYPosition = 10;
	int maxframesDelay = 2;
	int framesDelayCounter;
	public Transform moveTransform;
	
	protected void Start()
	{
		if(moveTransform == null)
		{
			moveTransform = transform;
		}
		RestrictPosition();
	}
	
	void LateUpdate () 
	{
		RestrictPosition();
		
	}
	
	void RestrictPosition()
	{
		float _y = moveTransform.position.y;
		if(_y > maxYPosition) _y = maxYPosition;
		else if(_y < minYPosition) _y = minYPosition;

		// x is also forced to 0, pinning the object to the vertical axis, while z is kept.
		moveTransform.position= new Vector3(0, _y, moveTransform.position.z);
	}

}
