/*
 * Overlay that holds a level until the player taps it. A touch is accepted only if no pop-up or
 * dialog was active when it began, and only taps on the overlay itself count. In remote PLAY mode
 * a tap copies the level's access price into the purchase arguments and runs the onTap delegates.
 * In any other mode the tap calls Init, which hides the overlay and starts the LevelPlayer. Init
 * charges the wallet only in remote PLAY mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class TapToPlay : MonoBehaviour {
    public GameObject       visualObject;
 
    public Currency.NAME currencyUsedToUnlock;
    public PurchaseArguments arguments;

    public List<EventDelegate> onTap;
    
    [Header("Inner References")]
    public Collider2D        selfCollider;
    public PopUpCaller       popUpCaller;
    public TextMesh          priceLabel;

    InputManager inputManager;
    bool validTap;

    void Awake() {
        // The input manager is cached in Awake so it exists before Start subscribes to its events.
        inputManager = MainReferences.InputManager;
    }

    void Start() {
        inputManager.OnTouchStart   += this.OnTouchStart;
        inputManager.OnTap          += this.OnTap;
    }

    void OnEnable() {
        // The overlay shows at once but its collider stays off until SetInWaitingForTapState
        // enables it.
        selfCollider.enabled = false;
        visualObject.SetActive(true);
        SetPriceIfNeeded();
    }

    public void SetPriceIfNeeded() {
        if(MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.REMOTE) {
            priceLabel.gameObject.SetActive(true);
            int price = MainReferences.PresentationLayer.player.levelData.informationData.accessPrice;
            // A price of 0 shows the localized "free" label instead of the number.
            string priceString = price == 0 ? LabelLocalizationManager.GetLabel("free") : price.ToString();
            priceLabel.text = priceString;
        } else {
            priceLabel.gameObject.SetActive(false);
        }
    }

    void OnTouchStart(Vector3 touchPosition) {
        // Validity is fixed when the touch starts, so a touch that began over a pop-up or dialog
        // is ignored even if it closes before release.
        if(MainReferences.PopUpManager.hasPopUpActive) {
            validTap = false;
        } else  if (MainReferences.PresentationLayer.dialogSystem.isDialogActive) {
            validTap = false;
        } else {
            validTap = true;
        }
    }

    void OnTap(Vector3 touchPosition) {
        if(!validTap) {
            return;
        }

        if(inputManager.IsInteractingWithSelf(touchPosition, this.transform)) {
            if(MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.PLAY && MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.REMOTE) {
                // The current level's price is copied into the arguments on every tap, before the
                // pop-up caller receives them.
                this.arguments.purchasePrice = MainReferences.PresentationLayer.player.levelData.informationData.accessPrice;
                this.popUpCaller.arguments = arguments;
                EventDelegate.Execute(this.onTap);
            } else {
                this.Init();
            }
        }
    }

    public void SetInWaitingForTapState() {
        // Returns early once the player is initialized, as it is during RestartLevel's delayed
        // start, so the overlay is not re-armed.
        if(MainReferences.PresentationLayer.player.initialized) {
            return;
        }
        selfCollider.enabled = true;
        visualObject.SetActive(true);
    }

    public void DisableColliderAndVisualObject() {
        this.selfCollider.enabled = false;
        this.visualObject.SetActive(false);
    }

    public void Init() {
        Wallet wallet = MainReferences.PresentationLayer.services.wallet;
        Currency currency = wallet.GetByName(this.currencyUsedToUnlock);
        int levelPrice = MainReferences.PresentationLayer.player.levelData.informationData.accessPrice;

        if(MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.PLAY && MainReferences.GameModeSelector.currentTypeOfGame == TypeOfGame.REMOTE) {
            // With 5 tickets and a price of 3, 3 are deducted, the overlay hides, the purchase is
            // reported and play starts. With a price of 8, only a toast appears and the overlay
            // stays.
            if(currency.value >= levelPrice) {
                wallet.DecreaseBy(this.currencyUsedToUnlock, levelPrice);
                DisableColliderAndVisualObject();
                MainReferences.PresentationLayer.CircusAccessPurchased();
                MainReferences.PresentationLayer.player.Init();
            } else {
                ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency",  LabelLocalizationManager.GetLabel("tickets")), ToastManager.DefaultDuration);
            }
        } else {
            // Outside remote PLAY mode, play starts with no currency check.
            DisableColliderAndVisualObject();
            MainReferences.PresentationLayer.player.Init();
        }
    }
}
