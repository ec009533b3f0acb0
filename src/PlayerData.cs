/*
 * Serializable player profile. It holds currency counts, account fields, and raw strings for
 * collections and crafting state, plus level statistics, progression and inventory objects, each
 * created with a default. The display-name-only constructor also unlocks one starting
 * interactable, which the archive relies on for a fresh profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PlayerData {

	public int tickets;
	public int candies;
	public string userId = string.Empty;
	public string username = string.Empty;
	public string password = string.Empty;
	public string displayName = string.Empty;
	
	[TextArea(10, 10)]
	public string lastCollections = string.Empty;

	// crafting
	public string craftingInformation = string.Empty;

	// levelStatistics
	public LevelStatistics levelStatistics = new LevelStatistics();

	// progression
	public Progression progression = new Progression();

	public InteractableInventory inventory = new InteractableInventory();

	public PlayerData(string username, string password, string displayName) {
		this.username = username;
		this.password = password;
		this.displayName = displayName;
	}

	public PlayerData(string displayName) {
		this.displayName = displayName;
		// Seeds WEIGHT as the starting unlocked interactable, stored as its enum name string.
		this.progression.unlockedInteractables.Add(INTERACTABLE_TYPE.WEIGHT.ToString());
	}
}

[Serializable]
public class LevelStatistics {

	public List<LevelResult> results = new List<LevelResult>();

	public LevelResult Result(string identifier) {
		// Returns null when no result has that identifier; with duplicates, the first match wins.
		return results.FirstOrDefault(lr => lr.levelIdentifier == identifier);
	}

	/// <summary>
	/// Counts a level as passed whenever any result with that identifier exists, whatever its
	/// isCompleted or score.
	/// </summary>
	public bool IsThisLevelPassed(string newLevelIdentifier) {
		foreach (LevelResult lr in results) {
			if (lr.levelIdentifier == newLevelIdentifier) {
				return true;
			}
		}
		return false;
	}
}

[Serializable]
public class LevelResult {
	public string levelIdentifier = string.Empty;
	public int score;
	public int trials;
	public bool isCompleted;

	public LevelResult(string levelIdentifier, int score) {
		this.levelIdentifier = levelIdentifier;
		this.score = score;
		// isCompleted is left at its default of false.
		this.trials = 0;
	}
}

[Serializable]
public class Progression {
	public int experiencePoints;
	public int trophies;
	/// <summary>
	/// Holds enum names produced by ToString, so membership checks compare strings rather than enum
	/// values.
	/// </summary>
	public List<string> unlockedInteractables = new List<string>();

	public void Add(INTERACTABLE_TYPE interactableUnlocked) {
		unlockedInteractables.Add(interactableUnlocked.ToString());
	}
}
