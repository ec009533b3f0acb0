using System.Collections.Generic;

// Makes a saved level ready to go online (online flag, access price by its balloons) and tells when its upload came back.
public class ValidLevelInsurer
{
    public delegate void LevelSavedSuccessfully();
    public LevelSavedSuccessfully OnLevelSavedSuccessfully;

    private List<LevelData> levelsBeingUploaded = new List<LevelData>();

    public void Insure(LevelData levelData)
    {
        levelData.informationData.isOnline    = true;
        // For example, with 5 balloons the price is INITIAL_CIRCUS_PRICE plus 5 increments.
        levelData.informationData.accessPrice = Code91Parameters.INITIAL_CIRCUS_PRICE + Code91Parameters.PRICE_INCREMENT_PER_BALLOON_IN_CIRCUS * levelData.balloonsData.Count;
        // Each Insure adds one entry. Each downloaded match removes one entry and notifies once.
        levelsBeingUploaded.Add(levelData);
    }

    public void LevelsUploaded(List<LevelData> levels)
    {
        foreach (LevelData levelData in levels)
        {
            // Levels this insurer never stamped are ignored.
            if (levelsBeingUploaded.Remove(levelData))
                NotifyLevelSavedSuccessfully();
        }
    }

    private void NotifyLevelSavedSuccessfully()
    {
        if (OnLevelSavedSuccessfully != null)
            OnLevelSavedSuccessfully();
    }
}
