/*
 * Keeps an editor water piece in step with dragging: its material is refitted to its scale at
 * start and after each drag, and the bubbles container follows the water's height, capped at -8.4.
 */
using UnityEngine;
using RavingBots.Water2D;

public class EditorComponentWater : EditorComponent
{
    public Transform bubblesContainer;

    protected EditorDraggable waterDraggable;
    protected Water2DMaterialScaler waterScaler;

    private void Start()
    {
        waterScaler = transform.GetChild(0).GetComponent<Water2DMaterialScaler>();
        waterDraggable = transform.GetComponent<EditorDraggable>();
        waterDraggable.OnDragEnd += OnTouchEnd;
        waterDraggable.OnDragMove += UpdateVisuals;
        OnScaleChange();
    }

    public override void Initialize()
    {
        // The count includes this object, so a second match means another water already exists and
        // this one destroys itself.
        int count = 0;
        foreach (Transform child in transform.parent)
        {
            if (child.name.Contains(this.gameObject.name))
            {
                count++;
            }
        }

        if (count > 1)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnScaleChange()
    {
        waterScaler.UpdateVisualsToFitNewScale();
    }

    private void OnTouchEnd(Vector3 position)
    {
        OnScaleChange();
        AdjustBubblesPosition();
    }

    private void UpdateVisuals(Vector3 currentPosition)
    {
        AdjustBubblesPosition();
    }

    private void AdjustBubblesPosition()
    {
        // Bubbles sit at the lower of the water's y and -8.4: water at -5 puts them at -8.4, water
        // at -10 at -10.
        if (transform.position.y > -8.4f)
        {
            bubblesContainer.position = new Vector3(bubblesContainer.position.x, -8.4f, bubblesContainer.position.z);
        }
        else
        {
            bubblesContainer.position = new Vector3(bubblesContainer.position.x, transform.position.y, bubblesContainer.position.z);
        }
    }

    private void OnDestroy()
    {
        waterDraggable.OnDragMove -= UpdateVisuals;
    }
}
