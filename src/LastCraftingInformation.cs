/*
 * Serializable shapes for crafting state: a list holding one id and one starting-time string per
 * slot, used for JSON.
 */
using System.Collections.Generic;

[System.Serializable]
public class CraftingPerSlotInformation {
	public string id = string.Empty;
	public string startingTime = string.Empty;
}

[System.Serializable]
public class LastCraftingInformation {
	public List<CraftingPerSlotInformation> craftingMoments = new List<CraftingPerSlotInformation>();
}
