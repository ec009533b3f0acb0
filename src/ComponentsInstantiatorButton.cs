using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Editor palette button. A click clones its prefabs at the origin. A drag out of the UI zone
/// clones them once under the touch, and they follow it for up to a second.
/// </summary>
public class ComponentsInstantiatorButton : UIDragDropItem 
{

    [Header("Particular objects")]

	public Transform instantiatedElementsContainer;
	public Transform guiInstantiatedElementsContainer;
	public List<EventDelegate> onClick;

    public List<GameObject> prefabsToBeInstantiated;

    [Header("References")]
    public ButtonLocationIndicator locator;
    public UIScrollView scroll;
    public UIPlayTween hideMenuTweener;



    private InputManager inputManager;
    /// <summary>
    /// To make the terrain clonery a public field has been preferred to an automatic search (once would be enough)
    /// because the object by itself will not suscribe to being moves/halted. Thus it will be the engine responsability
    /// the connection of the two. It's also because we don't trust this will always be a UI button and parent script will
    /// always be EditorComponentsInstantiatorButton 
    /// </summary>
    private EditorComponentTerrain terrainEditor;

    private bool dragging = false;
    /// <summary>
    /// A single drag must only be processed once. Or at least, unless we develop a new game feature
    /// where users need to drag 100 Sweets on top of each other inside the puzzle...
    /// </summary>
    private bool instantiated = false;
    /// <summary>
    /// Store the last position of the touch for clonery used in FollowForShortPeriodOfTime routine
    /// </summary>
    private Vector3 globalTouchPosition;

	/// <summary>
	/// Used when a copy of a prefab must be reallocated. For example if there are now many copies of hills for the level and 
	/// the user tries to create a new one. This describes the delta among them in a diagonal way
	/// </summary>
	private float diagonalDeltaBetweenInstances = 0.4f;

    // Use this for initialization
    void Start () 
    {
        inputManager = MainReferences.InputManager;

        // Global touch events. OnDestroy unsubscribes so the input manager keeps no destroyed
        // button.
        inputManager.OnTouch += OnTouch;
        inputManager.OnTouchEnd += OnTouchEnd;
    }

    void OnDestroy()
    {
        if (inputManager != null)
        {
            inputManager.OnTouch -= OnTouch;
            inputManager.OnTouchEnd -= OnTouchEnd;
        }
    }

    void Update()
    {
        // Forces the scroll view back to vertical whenever something changes it.
        if (scroll != null && scroll.movement != UIScrollView.Movement.Vertical) 
        {
            scroll.movement = UIScrollView.Movement.Vertical;
        }
    }

    /// <summary>
    /// Clones the prefabs once when a drag leaves the UI zone and stores the touch position
    /// </summary>
    /// <param name="touchPosition"></param>
    private void OnTouch(Vector3 touchPosition)
    {
        // Clones once per drag, only after leaving the UI zone. instantiated resets in OnDragEnd.
        if (!locator.inUIzone && dragging && !instantiated)
        {
            instantiated = true;
            GameObject mainNewInstance = ClonePrefabs(touchPosition);

            HideMenu();

            StartCoroutine("FollowForShortPeriodOfTime", mainNewInstance );
        }

        // Updated on every touch, clone or not, so the follow routine reads the latest position.
        globalTouchPosition = touchPosition;
    }

    /// <summary>
    /// Invoked when touch finishes. Stops the follow routine
    /// </summary>
    /// <param name="touchPosition"></param>
    private void OnTouchEnd(Vector3 touchPosition)
    {
        // Stopped by name, matching the string used to start it.
        StopCoroutine("FollowForShortPeriodOfTime");
    }


    protected override void OnDragStart()
    {
        base.OnDragStart();

        // Another object is already being dragged. dragging stays false, so this drag never
        // clones.
        if (inputManager.isDraggingObject != null)
        {
            return;
        }

        inputManager.SetDraggingObject(gameObject); 

        dragging = true;
    }

    protected override void OnDrag(Vector2 delta)
    {
        base.OnDrag(delta);        
    }

    protected override void OnDragEnd()
    {
        base.OnDragEnd();

        dragging = false;
        instantiated = false;
    }

    /// <summary>
    /// Makes the new instance follow the touch for a short period of time
    /// </summary>
    /// <returns></returns>
    private IEnumerator FollowForShortPeriodOfTime(GameObject mainNewInstance)
    {
        float maxTimeToFollow = 1f;
        float timeAcum = 0.0f;

        // Dragging goes to the part that moves: an EditorDraggable's moveTransform, else a
        // terrain's first child, else the instance itself.
        GameObject draggableTarget = GetDraggableTarget(mainNewInstance);

        inputManager.ForceDraggingObject(draggableTarget);

        // Follows for one second of game time, or until the touch ends, and keeps the instance's
        // z.
        while (timeAcum < maxTimeToFollow)
        {
            mainNewInstance.transform.position = new Vector3( globalTouchPosition.x, globalTouchPosition.y, mainNewInstance.transform.position.z);
            timeAcum += Time.deltaTime;
            yield return null;
        }
    }

    private GameObject GetDraggableTarget(GameObject targetObject)
    {
        EditorDraggable draggableChild = targetObject.GetComponentInChildren<EditorDraggable>();
        EditorComponentTerrain terrainChild = targetObject.GetComponentInChildren<EditorComponentTerrain>();

        if (draggableChild != null)
        {
            return draggableChild.moveTransform.gameObject;
        }

        if (terrainChild != null)
        {
            return terrainChild.terrainObject.transform.GetChild(0).gameObject;
        }

        return targetObject;
    }

    /// <summary>
    /// The collider must never stay off, so the drag system keeps knowing when the user released the touch
    /// </summary>
    void FixedUpdate()
    {
        mCollider.enabled = true;
    }

    void OnClick()
    {
        EventDelegate.Execute(this.onClick);
        // A click clones at the world origin, shifted by the container offset.
        ClonePrefabs(Vector3.zero);
    }

	/// <summary>
	/// Tweening animation needed
	/// </summary>
    public void HideMenu()
    {
        hideMenuTweener.Play(true);
    }


    /// <summary>
    /// Button main functionality. Used by the logic invoked by the call button and the drag to viewport
    /// </summary>
    /// <param name="positionOfNewObject"></param>
    private GameObject ClonePrefabs(Vector3 positionOfNewObject)
    {
        GameObject lastMainInstance = null;

        foreach (GameObject prefabToBeInstantiated in prefabsToBeInstantiated)
        {
            GameObject mainNewInstance = (GameObject)UnityEngine.Object.Instantiate(prefabToBeInstantiated, positionOfNewObject, Quaternion.identity);

			int instancesInContainer = 0;

            // UI and Effects prefabs go under the GUI container and others under the scene
            // container. The offset counts children of that container.
            if (prefabToBeInstantiated.layer == LayerMask.NameToLayer("UI") || prefabToBeInstantiated.layer == LayerMask.NameToLayer("Effects"))
            {
                mainNewInstance.transform.SetParent(guiInstantiatedElementsContainer);
				instancesInContainer = guiInstantiatedElementsContainer.childCount;
            }
            else
            {
                mainNewInstance.transform.SetParent(instantiatedElementsContainer);
				instancesInContainer =  instantiatedElementsContainer.childCount;
            }

			/// if there are many copies of the instantiated element, do not assign the same position as previously created objects. instead, create a diagonal delta
			float positionDelta = (diagonalDeltaBetweenInstances * instancesInContainer );
			// The count includes the new instance, so a third child lands 1.2 right and 1.2 up. z
			// comes from the prefab.
			mainNewInstance.transform.position = new Vector3 (positionDelta + mainNewInstance.transform.position.x, positionDelta + mainNewInstance.transform.position.y, prefabToBeInstantiated.transform.position.z);

            lastMainInstance = mainNewInstance;

            // Every prefab needs an EditorComponent on its root. Initialize runs before
            // activation.
            EditorComponent component = mainNewInstance.GetComponent<EditorComponent>();
            component.Initialize();

            mainNewInstance.SetActive(true);
        }

        // Only the last prefab's instance is returned and followed. The result is null when the
        // list is empty.
        return lastMainInstance;

    }




}
