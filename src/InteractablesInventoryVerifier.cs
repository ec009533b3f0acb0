/*
 * Keeps an inventory button's counter label and enabled state in step with the player's inventory
 * for the instantiator's interactable type. When the instantiator creates an item of that type,
 * the session delta goes down by one; when the Hook deletor removes one, it goes up by one. After
 * each change the label and state are re-evaluated from GetAmount. Types in InfiniteInteractables
 * hide the counter and always stay enabled. Missing internal references are filled from this
 * object's components.
 */
using System;
using System.Linq;
using UnityEngine;

public class InteractablesInventoryVerifier : MonoBehaviour {

    
    #region fields


    [Header("External References")]
    public Hook deletor;
    
    [Header("Internal References")]
    public bool setInternalReferencesNow;
    public BoxCollider selfButtonCollider;
    public UIButton selfButton;
    public RadialInstantiatorButton instantiator;
    public UILabel number;
    public TweenVector3 tweener;


    /// <summary>
    /// These four types have no counted limit; UpdateState tests membership with LINQ Contains.
    /// </summary>
    public static INTERACTABLE_TYPE[] InfiniteInteractables = new INTERACTABLE_TYPE[4]{
        INTERACTABLE_TYPE.TERRAIN,
        INTERACTABLE_TYPE.NONE,
        INTERACTABLE_TYPE.WEIGHT,
        INTERACTABLE_TYPE.CRATE
    };
    #endregion
    #region methods

    void Start ()
    {
        SetInternalReferences();

        instantiator.OnInstantiateCalledEvents += UpdateNumberDownwards;
        deletor.OnDeletionCalledEvents += UpdateNumberUpwards;
	}

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so references must be filled here too before
        // UpdateState uses them.
        SetInternalReferences();

        UpdateState();
    }

    void UpdateState()
    {
        

        if (InfiniteInteractables.Contains(instantiator.type))
        {
            number.gameObject.SetActive(false);
            SetEnabledState();
            return;
        }

        int amountInSession = MainReferences.PresentationLayer.services.playerData.inventory.GetAmount(instantiator.type, true);
        number.text = amountInSession.ToString();

        // For example, an amount of 3 enables the button, while 0 or below disables it and its
        // collider.
        if (amountInSession > 0)
        {
            SetEnabledState();
        }
        else
        {
            SetDisabledState();
        }
    }

    private void SetEnabledState()
    {
        tweener.enabled = true;
        instantiator.intantiationFeatureEnabled = true;
        selfButtonCollider.enabled = true;
        // Turning the UIButton off and on again re-runs its disable and enable logic after the
        // collider change.
        selfButton.enabled = false;
        selfButton.enabled = true;
    }

    private void SetDisabledState()
    {
        tweener.enabled = false;
        instantiator.intantiationFeatureEnabled = false;
        selfButtonCollider.enabled = false;
        selfButton.enabled = false;
        selfButton.enabled = true;
    }

    private void UpdateNumberDownwards(INTERACTABLE_TYPE type)
    {
        if (instantiator.type == type)
        {
            // The inventory is created lazily if absent, before its delta is read.
            if (MainReferences.PresentationLayer.services.playerData.inventory == null)
            {
                MainReferences.PresentationLayer.services.playerData.inventory = new InteractableInventory();
            }



            int amountInSession = MainReferences.PresentationLayer.services.playerData.inventory.GetTmpDelta(type);
            // For example, a delta of 0 becomes -1 after one item is placed, and
            // UpdateNumberUpwards brings it back to 0.
            amountInSession--;
            MainReferences.PresentationLayer.services.playerData.inventory.SetTmpDelta(type, amountInSession);

            number.text = MainReferences.PresentationLayer.services.playerData.inventory.GetAmount( type, true ).ToString();
            // UpdateState rewrites the same label and switches the button off when the amount
            // reaches zero.
            UpdateState();
        }
    }

    private void UpdateNumberUpwards(INTERACTABLE_TYPE type)
    {
        if (instantiator.type == type)
        {
            if (MainReferences.PresentationLayer.services.playerData.inventory == null)
            {
                MainReferences.PresentationLayer.services.playerData.inventory = new InteractableInventory();
            }

            int amountInSession = MainReferences.PresentationLayer.services.playerData.inventory.GetTmpDelta(type);
            amountInSession++;
            MainReferences.PresentationLayer.services.playerData.inventory.SetTmpDelta(type, amountInSession);

            number.text = MainReferences.PresentationLayer.services.playerData.inventory.GetAmount( type, true ).ToString();
            UpdateState();
        }
    }

    /// <summary>
    /// In the editor, Unity calls this whenever an inspector value changes.
    /// </summary>
    private void OnValidate()
    {
        if( setInternalReferencesNow )
        {
            setInternalReferencesNow = false;

            SetInternalReferences();
        }
    }

    private void SetInternalReferences()
    {
       if( selfButtonCollider == null )
        {
            selfButtonCollider = GetComponent<BoxCollider>();
        }

        if( instantiator == null)
        {
            instantiator = GetComponent<RadialInstantiatorButton>();
        }

        if( selfButton==null)
        {
            selfButton = GetComponent<UIButton>();
        }

        if( number == null)
        {
            // The label is expected on the first child; GetChild(0) throws if there are no
            // children.
            number = this.transform.GetChild(0).GetComponent<UILabel>();
        }

        if( tweener == null )
        {
            tweener = GetComponent<TweenVector3>();
        }
    }


    #endregion

}
