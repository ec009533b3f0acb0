/*
 * Keeps every stored level in a runtime memory and mirrors writes and deletions to a disk archive
 * whose entries use the "GAME_LEVEL_" prefix. The constructor sets up the archive, creates the
 * memory and loads every archived level into it, in that order. Index-based getters resolve an
 * index through the memory's identifier list, so their meaning depends on that list's current
 * order. SaveLevel persists only identifiers already in memory and otherwise just raises
 * OnLevelSaved, while SaveUserLevel and ReplaceLevels always write.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class GameLevelsInterface {

    public delegate void LevelSaved(LevelData levelData);
    public delegate void LevelUpdated(LevelData levelData);

    public LevelSaved       OnLevelSaved;
    public LevelSaved       OnLevelUpdated;
    private bool            directoryExisted = true;

    // Level Archive
    public LevelsArchive    levelsArchive;
    // Level Memory
    private LevelsRuntimeMemory levelsMemory;

    public GameLevelsInterface() {
        this.levelsArchive = new LevelsArchive();
        // The archive must be initialised with its prefix before LoadLevelsFromDisk asks it for
        // stored identifiers.
        this.levelsArchive.Init("GAME_LEVEL_", out this.directoryExisted);
        this.levelsMemory = new LevelsRuntimeMemory();
        this.LoadLevelsFromDisk();
    }

    void LoadLevelsFromDisk() {
        string[] storedIdentifiers = this.levelsArchive.StoredIdentifiers();
        C91Debug.Log("Loading " + storedIdentifiers.Length + " levels from disk");
        foreach(string identifier in storedIdentifiers) {
            // Each archived level is read once and written into memory; later reads come from
            // memory, not disk.
            this.levelsMemory.Write(this.levelsArchive.Load(identifier));
        }
    }

    public int              NumberOfLevels() {
        return this.levelsMemory.LevelsCount();
    }

    public void             SortLevelsByIdentifier() {
        this.levelsMemory.SortLevelsByIdentifier();
    }

    public LevelData        LevelData(int index) {
        // The index follows the memory's identifier order, which SortLevelsByIdentifier can change
        // between calls.
        string identifier = this.levelsMemory.LevelsIdentifiers()[index];
        return this.levelsMemory.Read(identifier);
    }

    public LevelData        LevelData(string identifier) {
        return this.levelsMemory.Read(identifier);
    }

    public int              IndexOfLevel(string levelIdentifier) {
        return this.levelsMemory.LevelIndex(levelIdentifier);
    }

    // User Made Levels getters
    public int              NumberOfUserLevels() {
        // This counts every level in memory, the same as NumberOfLevels, not only user-made ones.
        return this.levelsMemory.LevelsCount();
    }

    public LevelData        UserLevelData(int index) {
        string identifier = this.levelsMemory.LevelsIdentifiers()[index];
        return this.levelsMemory.Read(identifier);
    }

    public void             DeleteUserLevel(int index) {
        // The index is turned into an identifier first, so memory and archive are both deleted by
        // identifier.
        string identifier = this.levelsMemory.LevelsIdentifiers()[index];
        DeleteUserLevel(identifier);
    }

    public void             DeleteUserLevel(string identifier) {
        this.levelsMemory.Delete(identifier);
        this.levelsArchive.Delete(identifier);
    }

    // Save
    public void             SaveLevel(LevelData levelData) {
        // Only an identifier already in memory is written here. A new identifier is stored neither
        // in memory nor on disk by this method; it only raises OnLevelSaved with the data.
        bool levelExist = levelsMemory.Contains(levelData.identifier);
        C91Debug.Log("SaveLevel>levelData.identifier: " + levelData.identifier);
        if (levelExist) {
            // Disk is written before memory, and subscribers to OnLevelUpdated are told only after
            // both writes.
            this.levelsArchive.Save(levelData, levelData.identifier);
            this.levelsMemory.Write(levelData);
            this.NotifyLevelUpdated(levelData);
        } else {
            this.NotifyLevelSaved(levelData);
        }
    }

    public void             SaveUserLevel(LevelData levelData) {
        C91Debug.Log("SaveUserLevel>levelData.identifier: " + levelData.identifier);
        // Unlike SaveLevel, this writes whether or not the identifier exists and raises no
        // notification.
        this.levelsArchive.Save(levelData, levelData.identifier);
        this.levelsMemory.Write(levelData);
    }

    public void ReplaceLevels(List<LevelData> levelsData) {
        // Levels missing from the list are left untouched; each listed one overwrites memory, then
        // disk, with no notifications.
        foreach(LevelData levelData in levelsData) {
            this.levelsMemory.Write(levelData);
            this.levelsArchive.Save(levelData, levelData.identifier);
        }
    }

    // Delete
    public void             DeleteLevel(string levelIdentifier) {
        this.levelsMemory.Delete(levelIdentifier);
        this.levelsArchive.Delete(levelIdentifier);
    }

    // Notifies
    void                    NotifyLevelSaved(LevelData levelData) {
        // The delegate is null when nobody has subscribed, so calling it unguarded would throw.
        if (this.OnLevelSaved != null) {
            this.OnLevelSaved(levelData);
        }
    }
    void                    NotifyLevelUpdated(LevelData levelData) {
        if (this.OnLevelUpdated != null) {
            this.OnLevelUpdated(levelData);
        }
    }
}
