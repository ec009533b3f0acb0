/// <summary>
/// The states of a workshop crafting slot: idle, crafting or completed.
/// </summary>
public enum CraftingState { IDLE, CRAFTING, COMPLETED }
