/*
 * Switches between shop tabs. Each tab whose currency matches the target has its buttons and
 * indicator shown, and every other tab has them hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopTabs : MonoBehaviour {

	public List<Tab> tabs = new List<Tab>();

	public void GoToTicketsStore() {
		GoTo(Currency.NAME.TICKET);
	}

	public void GoToCandyStore() {
		GoTo(Currency.NAME.CANDY);
	}

	private void GoTo(Currency.NAME targetShop) {
		foreach (Tab tab in tabs) {
			tab.shopButtonsContainer.SetActive(tab.name == targetShop);
			tab.tabIndicator.SetActive(tab.name == targetShop);
		}
	}
}

[System.Serializable]
public class Tab {
	public GameObject shopButtonsContainer;
	public Currency.NAME name;
	public GameObject tabIndicator;
}
