/*
 * Demonstration handler: turns its sprite or mesh green when a touch starts on it, drags it in x
 * and y during the touch, turns it white on release, and logs each event.
 */
using UnityEngine;
using InputHandling;

public class InputManagerTestObject : MonoBehaviour, ITouch, ITouchStart, ITouchMove, ITouchEnd
{
	public InputManagerEvolution inputManager;

	private SpriteRenderer spriteRenderer;
	private MeshRenderer meshRenderer;

	void Start()
	{
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		meshRenderer = gameObject.GetComponent<MeshRenderer>();
	}

	public void TouchStart(InputHandling.Touch touch)
	{
		Debug.Log("Touch start " + gameObject.name + ", finger: " + touch.finger);
		SetSelected();
	}

	public void TouchMove(InputHandling.Touch touch)
	{
		Debug.Log("Touch move " + gameObject.name);
		// The object's own z is kept, so its depth, which decides which overlapping object is
		// frontmost at start, does not change while dragging.
		transform.position = new Vector3(touch.currentPosition.x, touch.currentPosition.y, transform.position.z);
	}

	public void TouchEnd(InputHandling.Touch touch)
	{
		SetUnselected();
		Debug.Log("Touch end " + gameObject.name);
	}

	/// <summary>
	/// LongTouch and DoubleTouch only log.
	/// </summary>
	public void LongTouch(InputHandling.Touch touch)
	{
		Debug.Log("Long touch " + gameObject.name);
	}

	public void DoubleTouch(InputHandling.Touch touch)
	{
		Debug.Log("Double touch " + gameObject.name);
	}

	void SetSelected()
	{
		if (spriteRenderer != null)
		{
			spriteRenderer.color = Color.green;
		}
		if (meshRenderer != null)
		{
			meshRenderer.material.color = Color.green;
		}
	}

	void SetUnselected()
	{
		if (spriteRenderer != null)
		{
			spriteRenderer.color = Color.white;
		}
		if (meshRenderer != null)
		{
			meshRenderer.material.color = Color.white;
		}
	}

}
