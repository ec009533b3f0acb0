/*
 * Describes one store product by its currency and number, optionally with its button and the
 * amounts it grants. storeSpecificId builds the store identifier from the currency and number.
 */
using UnityEngine;

[System.Serializable]
public class ShopProduct {

	public Currency.NAME name;

	public int numericId;

	[ReadOnly]
	public int amountToBeGiven;
	[ReadOnly]
	public int bonusAmount;

	public ProductButton button;

	public ShopProduct(int numericId, Currency.NAME name) {
		this.numericId = numericId;
		this.name = name;
	}

	public ShopProduct(int numericId, Currency.NAME name, ProductButton button) {
		this.numericId = numericId;
		this.name = name;
		this.button = button;
	}

	public ShopProduct(int numericId, Currency.NAME name, ProductButton button, int amountToBeGiven, int bonusAmount) {
		this.numericId = numericId;
		this.name = name;
		this.button = button;
		this.amountToBeGiven = amountToBeGiven;
		this.bonusAmount = bonusAmount;
	}

	public string storeSpecificId {
		get {
			// Example: TICKET with numericId 3 gives "ticket_3". Every currency other than TICKET
			// gets the "candy_" prefix.
			switch (name) {
			case Currency.NAME.TICKET:
				return "ticket_" + numericId;
			case Currency.NAME.CANDY:
				return "candy_" + numericId;
			default:
				return "candy_" + numericId;  
			}
		}
	}
}
