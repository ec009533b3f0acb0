/*
 * Tracks a zero-based position in a cycle of levelsCount levels, wrapping back to 0 after the last
 * one. SetLevelsCount should be called first: with the default count of 0, NextLevel always
 * returns 0.
 */
using UnityEngine;

public class LevelsPathkeeper {

	private int currentLevel;
	private int levelsCount;

    
    public void SetLevelsCount(int levelsCount) {
        this.levelsCount = levelsCount;
    }

    public void RestartPath() {
        this.currentLevel = 0;
    }

    public int CurrentLevel() {
        return currentLevel;
    }

    public void SetCurrentLevel(int currentLevel) {
        this.currentLevel = currentLevel;
    }

    public int NextLevel() {
        return currentLevel + 1 < levelsCount ? currentLevel + 1 : 0;
    }

    public void MoveToNextLevel() {
        currentLevel ++;
        if (currentLevel >= levelsCount) {
            currentLevel = 0;
        }
    }
}
