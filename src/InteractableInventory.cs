/*
 * Tracks how many of each interactable type the player holds. Each entry keeps a committed amount
 * plus a pending delta. Every accessor finds the entry by type with a linear search and appends a
 * zero entry when the type is missing, so even reads can grow the list. SaveAllTmpAmounts folds
 * each pending delta into its amount and clears it, while ResetAllTmpAmounts throws the deltas
 * away. GetAmount with includeTmpAmount true gives the provisional total, which is committed
 * amount plus delta.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class InteractableInventory {

	public List<InteractableAmount> amounts = new List<InteractableAmount>();

	public void SaveAllTmpAmounts() {
		// Walks every enum value, so after this loop each type has an entry, including types that
		// were never touched.
		foreach (INTERACTABLE_TYPE type in System.Enum.GetValues(typeof(INTERACTABLE_TYPE))) {
			SaveTmpAmounts(type);
		}
	}

	public void ResetAllTmpAmounts() {
		foreach (InteractableAmount amount in amounts) {
			amount.tmpAmountDelta = 0;
		}
	}

	void SaveTmpAmounts(INTERACTABLE_TYPE type) {
		InteractableAmount interactableAmount = amounts.FirstOrDefault(interactable => interactable.type == type);

		if (interactableAmount == null) {
			interactableAmount = new InteractableAmount(type, 0);
			amounts.Add(interactableAmount);
		}
		else {
			// The total must be read before the delta is zeroed. Example: amount 3 and delta -1
			// become amount 2 and delta 0.
			interactableAmount.amount = GetAmount(type, true);
			interactableAmount.tmpAmountDelta = 0;
		}
	}

	public int GetAmount(INTERACTABLE_TYPE type, bool includeTmpAmount) {
		InteractableAmount interactableAmount = amounts.FirstOrDefault(interactable => interactable.type == type);

		if (interactableAmount == null) {
			InteractableAmount ia = new InteractableAmount(type, 0);
			amounts.Add(ia);
			return 0;
		}
		if (includeTmpAmount) {
			return (interactableAmount.amount + interactableAmount.tmpAmountDelta);
		}
		return interactableAmount.amount;
	}

	public int GetTmpDelta(INTERACTABLE_TYPE type) {
		InteractableAmount interactableAmount = amounts.FirstOrDefault(interactable => interactable.type == type);

		if (interactableAmount == null) {
			InteractableAmount ia = new InteractableAmount(type, 0);
			amounts.Add(ia);
			return 0;
		}
		return interactableAmount.tmpAmountDelta;
	}

	public void SetAmount(INTERACTABLE_TYPE type, int newAmount) {
		InteractableAmount interactableAmount = amounts.FirstOrDefault(interactable => interactable.type == type);
		if (interactableAmount == null) {
			InteractableAmount ia = new InteractableAmount(type, newAmount);
			amounts.Add(ia);
		}
		else {
			interactableAmount.amount = newAmount;
		}
	}

	public void SetTmpDelta(INTERACTABLE_TYPE type, int newTmpDelta) {
		InteractableAmount interactableAmount = amounts.FirstOrDefault(interactable => interactable.type == type);
		if (interactableAmount == null) {
			InteractableAmount ia = new InteractableAmount(type, 0);
			// A new entry clamps a negative delta to zero, but an existing entry below takes the
			// value unchanged.
			ia.tmpAmountDelta = newTmpDelta > 0 ? newTmpDelta : 0;
			amounts.Add(ia);
		}
		else {
			interactableAmount.tmpAmountDelta = newTmpDelta;
		}
	}

	public void IncreaseByOne(INTERACTABLE_TYPE type) {
		InteractableAmount interactableAmount = amounts.FirstOrDefault(interactable => interactable.type == type);
		if (interactableAmount == null) {
			// A type seen for the first time starts at a count of 1.
			InteractableAmount ia = new InteractableAmount(type, 1);
			amounts.Add(ia);
		}
		else {
			interactableAmount.amount++;
		}
	}
}

[System.Serializable]
public class InteractableAmount {
	public INTERACTABLE_TYPE type;
	public int amount;
	/// <summary>
	/// Signed offset over amount that stays pending until a save folds it in or a reset clears it.
	/// </summary>
	public int tmpAmountDelta;

	public InteractableAmount() {}

	public InteractableAmount(INTERACTABLE_TYPE type, int amount) {
		this.type = type;
		this.amount = amount;
		this.tmpAmountDelta = 0;
	}
}
