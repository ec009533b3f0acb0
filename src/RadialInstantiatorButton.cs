using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Radial menu entry that clones its prefabs at the position stored on the parent RadialMenu, then
/// closes the menu.
/// </summary>
public class RadialInstantiatorButton : MonoBehaviour
{

    [Header("Particular objects")]
    public bool intantiationFeatureEnabled = true;


    public delegate void OnInstantiateCalled( INTERACTABLE_TYPE type );
    public OnInstantiateCalled OnInstantiateCalledEvents;

    #region fields

    public INTERACTABLE_TYPE type;

    public Transform instantiatedElementsContainer;
    public Transform guiInstantiatedElementsContainer;

    public Transform radialMenuParent;

    public List<EventDelegate> onClick;
    public List<GameObject> prefabsToBeInstantiated;

    /// <summary>
    /// To make the terrain clonery a public field has been preferred to an automatic search (once would be enough)
    /// because the object by itself will not suscribe to being moves/halted. Thus it will be the engine responsability
    /// the connection of the two. It's also because we don't trust this will always be a UI button and parent script will
    /// always be EditorComponentsInstantiatorButton 
    /// </summary>
    private EditorComponentTerrain terrainEditor;

    /// <summary>
    /// A single drag must only be processed once. Or at least, unless we develop a new game feature
    /// where users need to drag 100 Sweets on top of each other inside the puzzle...
    /// </summary>
    private bool instantiated = false;
    /// <summary>
    /// Store the last position of the touch for clonery used in FollowForShortPeriodOfTime routine
    /// </summary>
    private Vector3 globalTouchPosition;


    #endregion


    void Start()
    {

    }

    #region methods

    void OnClick()
    {
        // When disabled, the onClick delegates do not run and the menu stays open.
        if (!intantiationFeatureEnabled)
        {
            return;
        }

        EventDelegate.Execute(this.onClick);
        // radialMenuParent must carry a RadialMenu. The position used is whatever was last set
        // there, Vector3.zero by default.
        ClonePrefabs(radialMenuParent.GetComponent<RadialMenu>().positionToInstantiateObject);

        CloseRadialMenu();
    }

    public void CloseRadialMenu()
    {
        MainReferences.PresentationLayer.editor.CloseRadialMenu();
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

            // Prefabs on the UI or Effects layer go under the GUI container, all others under the
            // world container.
            if (prefabToBeInstantiated.layer == LayerMask.NameToLayer("UI") || prefabToBeInstantiated.layer == LayerMask.NameToLayer("Effects"))
            {
                mainNewInstance.transform.SetParent(guiInstantiatedElementsContainer);
            }
            else
            {
                mainNewInstance.transform.SetParent(instantiatedElementsContainer);
            }
            
            lastMainInstance = mainNewInstance;

            // Every prefab must carry an EditorComponent. Initialize runs before the instance is
            // activated and before listeners are notified.
            EditorComponent component = mainNewInstance.GetComponent<EditorComponent>();
            component.Initialize();

            mainNewInstance.SetActive(true);

            // Listeners fire once per prefab, with the type reported by the new instance's
            // component, not this button's type field.
            if( OnInstantiateCalledEvents != null )
            {
                OnInstantiateCalledEvents(component.interactableType);
            }
            
        }

        // With several prefabs only the last instance is returned. With an empty list the result
        // is null.
        return lastMainInstance;

    }

    #endregion
}
