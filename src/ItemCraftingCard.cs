using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A workshop slot: a blueprint placed in it starts crafting, counted down by its CraftingTimer. When the time is up (or the
/// player pays to speed it up) a random interactable of the workshop's pool goes to the player's inventory and is shown on the card
/// </summary>
public class ItemCraftingCard : MonoBehaviour {

    public string id;
    public DateTime startingTime;

    [Header("References")]
    public CraftingTimer timer;
    public BlueprintsInventory blueprintsInventory;
    public Transform craftedItemContainer;
    public List<CraftingStatesVisualizations> states;

    private Workshop workshop;

    /// <summary>
    /// Restores the slot: a starting time after the workshop's beginning of times means crafting is under way
    /// </summary>
    public void Init (Workshop workshop, DateTime startingTime) {
        this.workshop     = workshop;
        this.startingTime = startingTime;

        if (startingTime > workshop.begginingOfTimes) {
            timer.Init(startingTime);
            ShowState(CraftingState.CRAFTING);
        } else {
            ShowState(CraftingState.IDLE);
        }
    }

    public void StartCrafting () {
        // Without a blueprint nothing changes: no state, time or notification.
        if (blueprintsInventory.inventory <= 0) {
            return;
        }

        blueprintsInventory.PlaceBlueprintInSlot();
        // This one UTC value goes to both the workshop and the timer, so the two agree on the
        // start.
        startingTime = DateTime.UtcNow;
        workshop.NotifyOnCraftingStarted(id, startingTime);
        timer.Init(startingTime);
        ShowState(CraftingState.CRAFTING);
    }

    public void SpeedUp () {
        // The workshop's configured currency value is cast to a Currency.NAME.
        Currency.NAME currency = (Currency.NAME)Workshop.CurrencyUsedToSpeedUp;
        Wallet wallet          = MainReferences.PresentationLayer.services.wallet;

        // A balance equal to the price is enough. Below it, a toast shows for 1.5 s and nothing is
        // charged.
        if (wallet.GetByName(currency).value < Workshop.SpeedingUpPrice) {
            ToastManager.Show(LabelLocalizationManager.GetLabelWithInsertion("error_not_enough_currency", LabelLocalizationManager.GetLabel(currency.ToString())), 1.5f);
            return;
        }

        wallet.DecreaseBy(currency, Workshop.SpeedingUpPrice);
        timer.SpeedUpCalled(workshop.begginingOfTimes);
    }

    public void CraftingCompleted () {
        // The item is saved before the slot is reset, so the reward is not lost when the reset is
        // persisted.
        INTERACTABLE_TYPE crafted = workshop.GetRandomInteractable();
        workshop.SaveNewInteractable(crafted);

        // Storing the beginning of times marks the slot idle. Init only resumes crafting for later
        // start times, so a reload shows IDLE.
        startingTime = workshop.begginingOfTimes;
        workshop.NotifyOnCraftingStarted(id, startingTime);

        ShowCraftedItem(workshop.GetSpriteFromInteractable(crafted));
        ShowState(CraftingState.COMPLETED);
    }

    public void HideAllStates () {
        foreach (CraftingStatesVisualizations visualization in states) {
            visualization.visualization.SetActive(false);
        }
    }

    /// <summary>
    /// Every state is hidden first. All entries sharing the state are then shown, and a state with
    /// no entry leaves the card blank.
    /// </summary>
    private void ShowState (CraftingState state) {
        HideAllStates();
        foreach (CraftingStatesVisualizations visualization in states) {
            if (visualization.state == state) {
                visualization.visualization.SetActive(true);
            }
        }
    }

    private void ShowCraftedItem (InteractablesPool item) {
        // Earlier crafted visuals are removed so only the newest item shows.
        Utilities.DestroyChildren(craftedItemContainer, new List<string>());

        GameObject visual = Instantiate(item.visualPrefab, craftedItemContainer);
        visual.transform.localScale    = item.customLocalScale;
        visual.transform.localPosition = item.deltaInLocalPosition;
        visual.SetActive(true);
    }

}
