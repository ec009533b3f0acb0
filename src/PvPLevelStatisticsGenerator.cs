/*
 * Builds statistics from a level's creator identifier, identifier and access price, with an empty
 * visitor id and compensation set to false.
 */
using UnityEngine;

public class PvPLevelStatisticsGenerator : MonoBehaviour {

    public PvPLevelStatisticsGenerator() {
    }

    public PvPLevelStatistics GenerateStatistics(LevelData levelData) {
        return new PvPLevelStatistics(
            levelData.informationData.creatorIdentifier,
            string.Empty, 
            levelData.identifier, 
            levelData.informationData.accessPrice,
            false);
    }
}
