/*
 * Keeps the player's levels both on disk, through a LevelsArchive with the PLAYER_LEVEL_ prefix,
 * and in a LevelsRuntimeMemory that serves all reads and index lookups. The constructor loads
 * every stored level into memory. When the flag is set, it passes the player's user id along with
 * each level. Deletes and ReplaceLevels change both stores. SaveLevel writes only when the
 * identifier is already in memory and then raises OnLevelUpdated; for a new identifier it writes
 * nothing and only raises OnLevelSaved.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerLevelsInterface {
    private bool onlyDisplayOwnCircusThatMatchUserId;
    public LevelsArchive levelsArchive;
    private LevelsRuntimeMemory levelsMemory;
    private bool directoryExisted = true;
    private ServiceLayer service;
 
    public delegate void LevelSaved (LevelData levelData);
    public delegate void LevelUpdated (LevelData levelData);
    /// <summary>
    /// Raised by SaveLevel for identifiers not yet in memory; OnLevelUpdated is raised for ones
    /// already there.
    /// </summary>
    public LevelSaved OnLevelSaved;
    public LevelSaved OnLevelUpdated;

    public PlayerLevelsInterface(ServiceLayer service, bool onlyDisplayOwnCircusThatMatchUserId) {
        levelsArchive = new LevelsArchive();
        levelsArchive.Init("PLAYER_LEVEL_", out directoryExisted);

        this.service = service;
        this.onlyDisplayOwnCircusThatMatchUserId = onlyDisplayOwnCircusThatMatchUserId;
        this.levelsMemory = new LevelsRuntimeMemory();

        LoadLevelsFromDisk();
    }

    private void LoadLevelsFromDisk() {
        string[] files = levelsArchive.StoredIdentifiers();
        C91Debug.Log("Loading " + files.Length + " levels from disk");
        foreach (string file in files) {
			if(onlyDisplayOwnCircusThatMatchUserId){
				levelsMemory.Write(levelsArchive.Load(file),service.playerData.userId);
			}
			else{
				levelsMemory.Write(levelsArchive.Load(file));
			}
            
        }
    }

    public int NumberOfLevels() {
        return this.levelsMemory.LevelsCount();
    }

    public LevelData LevelData(int index) {
        // The index is a position in the memory's identifier list; an out-of-range index throws.
        string identifier = this.levelsMemory.LevelsIdentifiers()[index];
        return this.levelsMemory.Read(identifier);
    }

    public LevelData LevelData(string identifier) {
        return this.levelsMemory.Read(identifier);
    }

    public void DeleteLevel(int index) {
        string identifier = this.levelsMemory.LevelsIdentifiers()[index];
        this.DeleteLevel(identifier);
    }

    /// <summary>
    /// Removes the level from memory first, then from disk.
    /// </summary>
    public void DeleteLevel(string identifier) {
        this.levelsMemory.Delete(identifier);
        this.levelsArchive.Delete(identifier);
    }

    public int IndexOfLevel(string levelIdentifier) {
        return this.levelsMemory.LevelIndex(levelIdentifier);
    }

    public void SaveLevel(LevelData levelData) {
        bool isUpdating = this.levelsMemory.Contains(levelData.identifier);
        C91Debug.Log ("SaveLevel>levelData.identifier: " + levelData.identifier + " isUpdating: " + isUpdating);

        if (isUpdating) {
            this.levelsArchive.Save(levelData, levelData.identifier);
			if(onlyDisplayOwnCircusThatMatchUserId){
				levelsMemory.Write(levelData, service.playerData.userId);
			}
			else{
				this.levelsMemory.Write(levelData);
			}
            this.NotifyLevelUpdated(levelData);
        }
        else {
            this.NotifyLevelSaved(levelData);
        }
    }
    /// <summary>
    /// Writes each level to memory and disk without clearing the levels already held.
    /// </summary>
    public void ReplaceLevels(List<LevelData> levelsData) {
        foreach (LevelData data in levelsData) {
			if(onlyDisplayOwnCircusThatMatchUserId){
				levelsMemory.Write(data, service.playerData.userId);
			}
			else{
				levelsMemory.Write(data);
			}
            levelsArchive.Save(data, data.identifier);
        }
    }

    #region Notification

    private void NotifyLevelSaved(LevelData levelData) {
        if (OnLevelSaved != null) {
            OnLevelSaved(levelData);
        }
    }

    private void NotifyLevelUpdated(LevelData levelData) {
        if (OnLevelUpdated != null) {
            OnLevelUpdated(levelData);
        }
    }
    #endregion

}
