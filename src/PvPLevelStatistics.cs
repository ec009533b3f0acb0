/*
 * Serializable statistics for one level, held in a LevelStatisticsContainer: creator id, visitor
 * id, level identifier, paid price and whether the creator received compensation. The copy
 * constructors copy each field into a new container, so changing a copy leaves its source
 * unchanged. The parameterless constructors leave the strings empty, the price at zero and the
 * flag false.
 */
using UnityEngine;

using System;

[Serializable]
public class PvPLevelStatistics {
    public LevelStatisticsContainer container;

    public PvPLevelStatistics(PvPLevelStatistics source) {
        this.container = new LevelStatisticsContainer(source.container);
    }

	public PvPLevelStatistics(string creatorId, string visitorId, string levelIdentifier, int paidPrice,
        bool creatorReceivedCompensation) {
        this.container = new LevelStatisticsContainer(
            creatorId, 
            visitorId,
            levelIdentifier, 
            paidPrice, 
            creatorReceivedCompensation);
    }

    public PvPLevelStatistics() {
        this.container = new LevelStatisticsContainer();
    }
}

[Serializable]
public class LevelStatisticsContainer {
    public string creatorId = string.Empty;
    public string visitorId = string.Empty;
    public string levelIdentifier = string.Empty;
    public int paidPrice;
    public bool creatorReceivedCompensation;

    public LevelStatisticsContainer(LevelStatisticsContainer source) {
        this.creatorId = source.creatorId;
        this.visitorId = source.visitorId;
        this.levelIdentifier = source.levelIdentifier;
        this.paidPrice = source.paidPrice;
        this.creatorReceivedCompensation = source.creatorReceivedCompensation;
    }

    public LevelStatisticsContainer(string creatorId, string visitorId, string levelIdentifier, int paidPrice,
        bool creatorReceivedCompensation) {
        this.creatorId = creatorId;
        this.visitorId = visitorId;
        this.levelIdentifier = levelIdentifier;
        this.paidPrice = paidPrice;
        this.creatorReceivedCompensation = creatorReceivedCompensation;
    }

    public LevelStatisticsContainer() {
    }
}
