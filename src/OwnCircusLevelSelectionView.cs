/*
 * Lays out the player's own circus slots, with one button per child of the positions parent. The
 * first NumberOfLevels slots are open levels with a currency generator and an info popup. The next
 * slot, if any, is locked and can be bought. All slots after it are unavailable. For example, with
 * 7 positions and 3 levels, slots 0–2 are open, slot 3 is locked and slots 4–6 are unavailable.
 * Unlocking checks the player's experience level against the slot's requirement, shows a price
 * confirmation, then spends currency and asks for a new level to be created.
 */
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

public class OwnCircusLevelSelectionView : LevelSelectionViewOnMap {

    public OwnCircusMenu ownCircusMenu;
    public OwnCircusProgressionRestrictions progressionRestrictions;

    public Sprite unavailableCircus;
    public Sprite lockedCircus;

    public List<EventDelegate> tryToUnlockLevelActions;
    public List<EventDelegate> showUnavailableLocationMessage;

    [Header("Pop ups references")]
    public PopUpCaller callerToUnlockLocation;
    public PopUpCaller callerToMainOwnCircusMenu;

    protected override void Start () {

    }

    public override void Init(PlayerLevelsInterface playerLevelsInterface) {
        this.playerLevelsInterface = playerLevelsInterface;
        CreateButtons();
    }

    public override void Refresh () {
        ClearButtons();
        HideLoadingIndicator();
        CreateButtons();
    }

    protected override void ClearButtons () {
        foreach (MapButtons button in buttons) {
            Destroy(button.gameObject);
        }
        buttons.Clear();
    }

    protected override void CreateButtons () {

        // GetChild(i) in the loop needs at least as many position children as levels.
        int numberOfLevels = playerLevelsInterface.NumberOfLevels();
        int i = 0;

        for (i = 0; i < numberOfLevels; i++) {
            LevelData ld = playerLevelsInterface.LevelData(i);
            GameObject newButton = Instantiate(ButtonPrefab, ButtonsContainer) as GameObject;
            newButton.transform.localScale = Vector3.one;
            newButton.transform.position = circusPositionsParent.GetChild(i).position;

            SetCircusAsOpen (newButton, i, ld);
            
            MapButtons mapButton = newButton.GetComponent<MapButtons>();
            mapButton.mapButtonIndex          = i;
            mapButton.levelSelectionViewOnMap = this;

            buttons.Add(mapButton);
        }

        // Only one locked slot is added, and only if a free position remains after the open
        // levels.
        if (i < circusPositionsParent.childCount) {
            GameObject newButton = Instantiate(ButtonPrefab, ButtonsContainer) as GameObject;
            newButton.transform.localScale = Vector3.one;
            newButton.transform.position = circusPositionsParent.GetChild(i).position;

            SetCircusAsLocked (newButton, i);

            MapButtons mapButton = newButton.GetComponent<MapButtons>();
            mapButton.mapButtonIndex          = i;
            mapButton.levelSelectionViewOnMap = this;

            buttons.Add(mapButton);

            // Advancing i here makes the unavailable loop start after the locked slot instead of
            // overwriting it.
            i++;
        }

        for (; i < circusPositionsParent.childCount; i++) {
            GameObject newButton = Instantiate(ButtonPrefab, ButtonsContainer) as GameObject;
            newButton.transform.localScale = Vector3.one;
            newButton.transform.position = circusPositionsParent.GetChild(i).position;

            SetCircusAsUnavailable(newButton, i);

            MapButtons mapButton = newButton.GetComponent<MapButtons>();
            mapButton.mapButtonIndex          = i;
            mapButton.levelSelectionViewOnMap = this;

            buttons.Add(mapButton);
        }

    }

    private void SetCircusAsOpen (GameObject circusButton, int index, LevelData ld) {

        circusButton.name = ld.informationData.creatorName + " " + index;

        OwnCircusButton button = circusButton.GetComponent<OwnCircusButton>();
        button.levelDataToLoad = ld;
        button.levelToLoad                 = ld.identifier;
        button.desiredModeOnClick          = this.desiredModeOnClick;
        button.typeOfGame                  = this.typeOfGame;
        button.onClick                     = new List<EventDelegate>(this.onClickSharedActions);
        // Removing the handler before adding it keeps a single subscription even if this button is
        // configured more than once; removing a handler that is not subscribed does nothing.
        button.onClickEventFullInformation -= ownCircusMenu.ShowCircusInfo;
        button.onClickEventFullInformation += ownCircusMenu.ShowCircusInfo;

        CurrencyGenerator currencyGenerator = circusButton.GetComponent<CurrencyGenerator>();
        currencyGenerator.index                       = index;
        // The generator ID is built from the slot index alone, so slot 2 is "PFO_CG_C2" on every
        // rebuild.
        currencyGenerator.ID                          = "PFO_CG_C" + index;
        currencyGenerator.isCurrencyGenerationEnabled = true;
        currencyGenerator.isLevelOnline               = ld.informationData.isOnline;

        OwnCircusController ownCircusController = circusButton.GetComponent<OwnCircusController>();
        ownCircusController.isOnline          = ld.informationData.isOnline;
        ownCircusController.shouldIndicatorBeEnabled = true;
        ownCircusController.isLevelPromoted   = ld.informationData.levelVisibilityData.isLevelBeingPromoted;
        // Open slots hide the locked panel, while the OwnCircusController shows the indicator on
        // its next OnEnable because shouldIndicatorBeEnabled is now true.
        ownCircusController.lockedPanel.SetActive(false);

    }

    private void SetCircusAsLocked (GameObject circusButton, int index) {
        circusButton.GetComponent<SpriteRenderer>().sprite = lockedCircus;
        circusButton.name = "? " + index;

        MapButtons button = circusButton.GetComponent<MapButtons>();
        button.desiredModeOnClick          = GameModeSelector.MODE.MAP_LEVEL_SELECTION;
        button.typeOfGame                  = TypeOfGame.LOCAL;
        // A click on the locked slot runs the unlock actions instead of opening a level.
        button.onClick                     = new List<EventDelegate>(this.tryToUnlockLevelActions);

        CurrencyGenerator currencyGenerator = circusButton.GetComponent<CurrencyGenerator>();
        currencyGenerator.index                       = index;
        currencyGenerator.ID                          = "PFO_CG_C" + index;
        // Locked and unavailable slots keep their generator's ID but have currency generation
        // turned off.
        currencyGenerator.isCurrencyGenerationEnabled = false;

        OwnCircusController ownCircusController = circusButton.GetComponent<OwnCircusController>();
        ownCircusController.lockedPanel.SetActive(true);
        ownCircusController.shouldIndicatorBeEnabled = false;
        // This needs a levelUnlocking entry at this slot index; the autofill method creates one
        // entry per position child.
        ownCircusController.SetLockedValues (progressionRestrictions.levelUnlocking[index].experience, progressionRestrictions.levelUnlocking[index].price);
    }

    private void SetCircusAsUnavailable (GameObject circusButton, int index) {
        circusButton.GetComponent<SpriteRenderer>().sprite = unavailableCircus;
        circusButton.name = "- " + index;

        MapButtons button = circusButton.GetComponent<MapButtons>();
        button.desiredModeOnClick          = GameModeSelector.MODE.MAP_LEVEL_SELECTION;
        button.typeOfGame                  = TypeOfGame.LOCAL;
        // A click on an unavailable slot runs the actions meant for the unavailable-location
        // message.
        button.onClick                     = new List<EventDelegate>(this.showUnavailableLocationMessage);

        CurrencyGenerator currencyGenerator = circusButton.GetComponent<CurrencyGenerator>();
        currencyGenerator.index                       = index;
        currencyGenerator.ID                          = "PFO_CG_C" + index;
        currencyGenerator.isCurrencyGenerationEnabled = false;

        OwnCircusController ownCircusController = circusButton.GetComponent<OwnCircusController>();
        ownCircusController.shouldIndicatorBeEnabled = false;
        ownCircusController.lockedPanel.SetActive(false);
    }

    public void ShowUnavailableLocationMessage () {
        ToastManager.Show (LabelLocalizationManager.GetLabel("error_location_unavailable"), ToastManager.DefaultDuration);
    }

    public void OpenOwnCircusMenu () {
        callerToMainOwnCircusMenu.Initialize();
    }

    /// <summary>
    /// mapButtonIndexSelected picks the slot's requirements. The popup with the price confirmation
    /// opens only when the player's experience level reaches the required value; otherwise a toast
    /// shows the required experience.
    /// </summary>
    public void TryToUnlockLocation () {
        Debug.Log("MainReferences.PresentationLayer.services.experience.level: " + MainReferences.PresentationLayer.services.experience.level);
        Debug.Log("progressionRestrictions.levelUnlocking[mapButtonIndexSelected].experience: " + progressionRestrictions.levelUnlocking[mapButtonIndexSelected].experience);
        if (MainReferences.PresentationLayer.services.experience.level >= progressionRestrictions.levelUnlocking[mapButtonIndexSelected].experience) {
            callerToUnlockLocation.messageString = GetPriceConfirmationString(mapButtonIndexSelected);
            callerToUnlockLocation.Initialize();
        } else {
            string message = LabelLocalizationManager.GetLabelWithInsertion("error_not_minimum_experience", progressionRestrictions.levelUnlocking[mapButtonIndexSelected].experience.ToString());
            ToastManager.Show(message, ToastManager.DefaultDuration);
        }
    }

    public void UnlockLocationAndOpenNewCircus () {
        Currency.NAME typeOfCurrency    = progressionRestrictions.levelUnlocking[mapButtonIndexSelected].typeOfCurrency;
        Currency currency               = MainReferences.PresentationLayer.services.wallet.GetByName(typeOfCurrency);
        int price                       = progressionRestrictions.levelUnlocking[mapButtonIndexSelected].price;

        // Currency is deducted before the level is created and the editor's current level data is
        // saved and uploaded. Without enough currency, only the toast is shown and nothing
        // changes.
        if (currency.value >= price) {
            MainReferences.PresentationLayer.services.wallet.DecreaseBy(typeOfCurrency, price);
            CreateNewLevel();
            MainReferences.PresentationLayer.editor.SaveAndUploadLevelWithData(MainReferences.PresentationLayer.editor.currentLevelData);
        } else {
            ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", currency.name.ToString()), 1.5f);
        }
    }

    private string GetPriceConfirmationString (int index) {

        string price        = this.progressionRestrictions.levelUnlocking[index].price.ToString();
        string typeCurrency = this.progressionRestrictions.levelUnlocking[index].typeOfCurrency.ToString();

        // Fills the localized confirmation text with the price and the currency enum's name, in
        // that order.
        return LabelLocalizationManager.GetLabelWithInsertion("confirmation_unlock_own_circus_location", price, typeCurrency);
    }

    public override int GetNumberOfLevels() {
        return playerLevelsInterface.NumberOfLevels();
    }

}
