/*
 * When a tap lands on this object, moves the dialog system to its next message; it subscribes to
 * taps in Start and unsubscribes when destroyed.
 */
using UnityEngine;

public class NextDialogCaller : MonoBehaviour 
{
	void Start ()
	{
		MainReferences.InputManager.OnTap += OnTap;
	}

	void OnDestroy ()
	{
		if (MainReferences.InputManager != null)
			MainReferences.InputManager.OnTap -= OnTap;
	}

	void OnTap (Vector3 touchPosition)
	{
		if(MainReferences.InputManager.IsInteractingWithSelf (touchPosition,transform))
			MainReferences.PresentationLayer.dialogSystem.ShowNextMessage ();
	}
}
