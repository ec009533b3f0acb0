/*
 * Popup for one of the player's circuses. ShowCircusInfo must be called first because it stores
 * the level, mode, game type and ticket machine that every other method reads. It switches between
 * online and offline visuals and shows the ticket machine and collect button only when tickets are
 * stored. OpenCircus passes the stored level on to the selection view as a user selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class OwnCircusMenu : MonoBehaviour {

    [Header("Functional references")]
    public OwnCircusLevelSelectionView ownCircusLevelSelectionView;
    public UILabel ticketsAccumulatedLabel;
    public UILabel indicatorLabel;

    public Color onlineColor;
    public Color offlineColor;

    public Color onlineOutline;
    public Color offlineOutline;

    public UISprite indicatorIcon;

    [Header("Promotor objects")]
    public GameObject promotorGuyGameObject;
    public GameObject receiveTicketsButton;
    public GameObject tooltip;
    public GameObject promotePanel;

    [Header("Ticket Machine objects")]
    public GameObject ticketMachineGameObject;
    public GameObject collectButton;

    public List<GameObject> disablersWhenOffline;

    public TweenVector3 scalerAnimation;

    [Header("Circus dependant variables")]
    public LevelData levelData;
    public GameModeSelector.MODE mode;
    public TypeOfGame typeOfGame;
    public CurrencyGenerator ticketMachine;

    /// <summary>
    /// Whether the level is online picks which state method runs; both refresh the ticket label and
    /// collect button before the ticket source is shown or hidden.
    /// </summary>
    public void ShowCircusInfo (LevelData levelData, GameModeSelector.MODE mode, TypeOfGame typeOfGame, CurrencyGenerator ticketMachine) {

        this.levelData      = levelData;
        this.mode           = mode;
        this.typeOfGame     = typeOfGame;
        this.ticketMachine  = ticketMachine;

        if (levelData.informationData.isOnline) {
            SetOnlineState();
        } else {
            SetOfflineState();
        }

        EnableTicketSource();
        EnableCollectButtonIfNeeded();

    }

    public void OpenCircus () {
        // This relies on ShowCircusInfo having stored levelData, mode and typeOfGame beforehand.
        ownCircusLevelSelectionView.NotifyUserSelectedLevel(levelData.identifier, mode, typeOfGame);
    }

    public void CollectCurrencyFromTicketMachine () {

        Debug.Log("CollectCurrencyFromTicketMachine will be called here");

        // Re-checks the stored count so that the button hides once the machine reports zero.
        EnableCollectButtonIfNeeded();

    }

    public void PromoteCircus () {
        Debug.Log("PromoteCircus will be called here");
    }

    private void SetRandomTooltip () {
        promotePanel.SetActive(false);
        tooltip.SetActive(true);
    }

    private bool IsLevelBeingPromoted () {
        // Always returns false, so the online state always shows the promote panel and never the
        // tooltip.
        return false;
    }

    private void EnableTicketSource () {
        if (ticketMachine.stored > 0) {
            ticketMachineGameObject.SetActive(true);
        } else {
            ticketMachineGameObject.SetActive(false);
        }
    }

    private void EnableCollectButtonIfNeeded () {

        if (ticketMachine.stored > 0) {
            collectButton.SetActive(true);
        } else {
            collectButton.SetActive(false);
        }

    }

    private void SetOnlineState () {

        indicatorIcon.color             = onlineColor;
        indicatorLabel.text             = LabelLocalizationManager.GetLabel ("online");
        indicatorLabel.color            = onlineColor;
        indicatorLabel.effectColor      = onlineOutline;

        UpdateTicketMachineLabels();

        // Online turns every object in this list on, offline turns them all off, and the scale
        // animation plays or stops to match.
        foreach (GameObject go in disablersWhenOffline) {
            go.SetActive(true);
        }

        scalerAnimation.Play(true);

        if (IsLevelBeingPromoted ()) {
            SetRandomTooltip();
        } else {
            SetPromotePanel();
        }

    }

    private void SetOfflineState () {

        indicatorIcon.color             = offlineColor;
        indicatorLabel.text             = LabelLocalizationManager.GetLabel ("offline");
        indicatorLabel.color            = offlineColor;
        indicatorLabel.effectColor      = offlineOutline;

        UpdateTicketMachineLabels();

        foreach (GameObject go in disablersWhenOffline) {
            go.SetActive(false);
        }

        scalerAnimation.Stop();
        SetRandomTooltip();
    }

    private void SetPromotePanel () {
        promotePanel.SetActive(true);
        tooltip.SetActive(false);
    }

    private void UpdateTicketMachineLabels () {
        // Shows stored over capacity, for example "12 / 50".
        ticketsAccumulatedLabel.text = ticketMachine.stored.ToString() + " / " + ticketMachine.capacity.ToString();

        EnableCollectButtonIfNeeded();

    }

}
