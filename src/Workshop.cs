/*
 * Keeps the crafting cards' start times in step with the player's saved crafting string.
 * UpdateWithLastCraftingData parses playerData.craftingInformation, building it from the current
 * cards when it is empty, and initialises the card matching each stored slot.
 * NotifyOnCraftingStarted updates one slot's time and raises OnCraftingInfoChanged.
 * LastCraftingJSON serializes the cards' current times back into a string. Times are written and
 * parsed with the invariant culture, so they read back the same under any device locale.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class Workshop : MonoBehaviour {

	public static int MinutesToCraftItem = 240;
	public static int SpeedingUpPrice = 2;

	// ---------
	// Callbacks
	// ---------
	public delegate void InteractableAdded();
	public InteractableAdded OnInteractableAdded;
	public delegate void CraftingStarted();
	public CraftingStarted OnCraftingInfoChanged;

	/// <summary>
	/// Start time reported when there is no crafting record or no slot with the id.
	/// </summary>
	public DateTime begginingOfTimes = new DateTime(2001, 1, 1);
	public static Currency.TYPE CurrencyUsedToSpeedUp;

	public LastCraftingInformation lastCraftingInformation;
	public List<ItemCraftingCard> cards;
	public List<InteractablesPool> interactablesPool; 

	public void UpdateWithLastCraftingData(PlayerData playerData) {
		string crafting = playerData.craftingInformation;
		if (crafting == string.Empty) {
			// The generated JSON is written back to playerData so later reads and saves see it.
			crafting = InitCraftingInformationEmpty();
			playerData.craftingInformation = crafting;
		}
		lastCraftingInformation = JsonUtility.FromJson<LastCraftingInformation>(crafting);
		if (lastCraftingInformation == null) {
			return;
		}

		foreach (CraftingPerSlotInformation slot in lastCraftingInformation.craftingMoments) {
			// First throws when a stored slot id matches no card.
			ItemCraftingCard iwc = cards.First(g => g.id == slot.id);

			iwc.Init(this, DateTime.Parse(slot.startingTime, System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	private string InitCraftingInformationEmpty() {
		return LastCraftingJSON();
	}

	public void NotifyOnCraftingStarted(string id, DateTime startingTime) {
		// Only existing slots change; an unknown id changes nothing, yet the callback below still
		// fires.
		foreach (CraftingPerSlotInformation info in lastCraftingInformation.craftingMoments) {
			if (info.id == id) {
				info.startingTime = startingTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		if (OnCraftingInfoChanged != null) {
			OnCraftingInfoChanged();
		}
	}

	public string LastCraftingJSON() {
		LastCraftingInformation newInformation = new LastCraftingInformation();
		foreach (ItemCraftingCard card in cards) {
			CraftingPerSlotInformation slotInformation = new CraftingPerSlotInformation();
			slotInformation.id = card.id;
			// Invariant-culture formatting here matches the invariant-culture parsing in
			// UpdateWithLastCraftingData and GetStartingTime.
			slotInformation.startingTime = Convert.ToString(card.startingTime, System.Globalization.CultureInfo.InvariantCulture);
			newInformation.craftingMoments.Add(slotInformation);
		}
		return JsonUtility.ToJson(newInformation);
	}
		
	public DateTime GetStartingTime(string id) {
		if (lastCraftingInformation == null) {
			return begginingOfTimes;
		}

		foreach (CraftingPerSlotInformation slot in lastCraftingInformation.craftingMoments) {
			if (slot.id == id) {
				return DateTime.Parse(slot.startingTime, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		return begginingOfTimes;
	}

	public void SaveNewInteractable(INTERACTABLE_TYPE interactableCreated) {
		MainReferences.PresentationLayer.services.playerData.inventory.IncreaseByOne(interactableCreated);
		if (OnInteractableAdded != null) {
			OnInteractableAdded();
		}
	}

	public INTERACTABLE_TYPE GetRandomInteractable() {
		// The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
		// Count - 1.
		return interactablesPool[UnityEngine.Random.Range(0, interactablesPool.Count)].type;
	}

	public InteractablesPool GetSpriteFromInteractable(INTERACTABLE_TYPE type) {
		// Returns null for a type with no pool entry.
		return interactablesPool.FirstOrDefault(i => i.type == type);
	}

	public void HideAllStates() {
		foreach (ItemCraftingCard card in cards) {
			card.HideAllStates();
		}
	}
}

[System.Serializable]
public class InteractablesPool 
{
	public INTERACTABLE_TYPE type;
	public GameObject visualPrefab;
	public int decorableId;
	/// <summary>
	/// Defaults to unscaled, and the offset below defaults to no shift.
	/// </summary>
	public Vector3 customLocalScale = new Vector3(1, 1, 1);
	public Vector3 deltaInLocalPosition = Vector3.zero;
}
