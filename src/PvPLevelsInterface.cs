/*
 * Holds levels in memory only, with the same read and index methods as the player interface but no
 * disk archive or user-id filter. ReplaceLevels clears memory before writing, so afterwards only
 * the given levels remain.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPLevelsInterface {
    private LevelsRuntimeMemory levelsMemory;

    public delegate void LevelSaved (LevelData levelData);
    public delegate void LevelUpdated (LevelData levelData);
    public LevelSaved OnLevelSaved;
    public LevelSaved OnLevelUpdated;
    
    public PvPLevelsInterface() {
        this.levelsMemory = new LevelsRuntimeMemory();
    }

    public int NumberOfLevels() {
        return this.levelsMemory.LevelsCount();
    }

    public LevelData LevelData(int index) {
        string identifier = this.levelsMemory.LevelsIdentifiers()[index];
        return this.levelsMemory.Read(identifier);
    }

    public LevelData LevelData(string identifier) {
        return this.levelsMemory.Read(identifier);
    }

    public int IndexOfLevel(string levelIdentifier) {
        return this.levelsMemory.LevelIndex(levelIdentifier);
    }

    public void ReplaceLevels(List<LevelData> levelsData) {
		this.levelsMemory.Clear();
        foreach (LevelData data in levelsData) {
			this.levelsMemory.Write(data);
        }
    }
}
