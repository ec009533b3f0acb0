/*
 * Serializable data model describing one level: cannon, kicker, terrain pieces, balloons,
 * interactables, links between objects, and information such as scores, price and promotion
 * window. LevelPlayer reads these fields to build the scene, and the identifiers on component
 * entries are what LinkData ends refer to. Copy constructors duplicate the nested single objects,
 * but LevelData's list copies share their element objects with the source, so editing a
 * TerrainData or InteractableData inside a copy also changes the original.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class LevelData {
    public string                    identifier         = string.Empty;
    public CannonData                cannonData;
    public KickerData                kickerData;
    public List<TerrainData>         terrainData        = new List<TerrainData>();
    /// <summary>
    /// These two lists have no initializer, so they are only non-null when one of the constructors
    /// below assigns them.
    /// </summary>
    public List<BalloonData>         balloonsData;
    public List<InteractableData>    interactablesData;
    public List<LinkData>            linksData          = new List<LinkData>();
    public InformationData           informationData    = new InformationData();

    /// <summary>
    /// Requires a non-null source with non-null cannon, kicker and information data and non-null
    /// lists. A null list makes the List constructor throw ArgumentNullException, and a null cannon
    /// or kicker throws when its copy constructor reads it. The new lists hold the same element
    /// references as the source.
    /// </summary>
    public LevelData(LevelData source) {
        this.identifier             = source.identifier;
        this.cannonData             = new CannonData(source.cannonData);
        this.kickerData             = new KickerData(source.kickerData);
        this.terrainData            = new List<TerrainData>(source.terrainData);
        this.balloonsData           = new List<BalloonData>(source.balloonsData);
        this.interactablesData      = new List<InteractableData>(source.interactablesData);
        this.linksData              = new List<LinkData>(source.linksData);
        this.informationData        = new InformationData(source.informationData);
    }

    public LevelData() {
        this.identifier             = string.Empty;
        this.cannonData             = new CannonData();
        this.kickerData             = new KickerData();
        this.terrainData            = new List<TerrainData>();
        this.balloonsData           = new List<BalloonData>();
        this.interactablesData      = new List<InteractableData>();
        this.linksData              = new List<LinkData>();
        this.informationData        = new InformationData();
    }
}

/// <summary>
/// Shared base for placed objects: an identifier plus 2D position, z rotation and decoration
/// choice.
/// </summary>
[Serializable]
public class ComponentData {
    public string           identifier      = string.Empty;
    public PositionData     positionData;
    public RotationData     rotationData;
    public DecorationData   decorationData;

    public ComponentData() {
        this.positionData = new PositionData();
        this.rotationData = new RotationData();
        this.decorationData = new DecorationData();
    }

    /// <summary>
    /// The identifier is not copied here and stays empty; CannonData and KickerData copy it
    /// themselves after this runs.
    /// </summary>
    public ComponentData(ComponentData source) {
        this.positionData = new PositionData(source.positionData);
        this.rotationData = new RotationData(source.rotationData);
        this.decorationData = new DecorationData(source.decorationData);
    }
}

[Serializable]
public class CannonData : ComponentData {
    public ShotForceData shotForceData;

    public CannonData() {
        this.shotForceData = new ShotForceData();
    }

    /// <summary>
    /// Position, rotation and decoration come from the base copy; identifier and shot force are
    /// copied here.
    /// </summary>
    public CannonData(CannonData source) : base(source) {
        this.identifier = source.identifier;
        this.shotForceData = new ShotForceData(source.shotForceData);
    }
}

[Serializable]
public class KickerData : ComponentData {
    /// <summary>
    /// This does not chain to the base copy constructor, so the base default constructor first
    /// allocates fresh position, rotation and decoration objects, which are then replaced with
    /// copies of the source's.
    /// </summary>
    public KickerData(KickerData source) {
        this.identifier = source.identifier;
        this.positionData = new PositionData(source.positionData);
        this.rotationData = new RotationData(source.rotationData);
        this.decorationData = new DecorationData(source.decorationData);
    }

    public KickerData() {
    }
}

[Serializable]
public class BalloonData : ComponentData {
    public BalloonData() {
    }
}

[Serializable]
public class TerrainData : ComponentData {
    /// <summary>
    /// TerrainData has no copy constructor, so LevelData copies share terrain pieces and their
    /// vertex lists.
    /// </summary>
    public List<VerticesData> vertices;
    public ScaleData scaleData;

    public TerrainData() {
        this.vertices = new List<VerticesData>();
        this.scaleData = new ScaleData();
    }
}

[Serializable]
public class InteractableData : ComponentData {
    public string               type                = string.Empty;
    /// <summary>
    /// "NONE" is the sentinel LevelPlayer checks to skip the state-machine transition; any other
    /// value is passed as a state name.
    /// </summary>
    public string               state               = "NONE";
    /// <summary>
    /// Free-form name/value pairs; both default to empty strings.
    /// </summary>
    public List<CustomProperties> customProperties  = new List<CustomProperties>();

    public InteractableData() {
    }
}

[Serializable]
public class CustomProperties {
    public string       name            = string.Empty;
    public string       value           = string.Empty;

    public CustomProperties() {
    }
}

[Serializable]
public class InformationData {
    public string           name             = string.Empty;
    public int              chapter;
    public int              number;
    public int              accessPrice;
    public ScoreData        scoreData        = new ScoreData();
    /// <summary>
    /// The two date strings have no initializer and stay null after the default constructor.
    /// </summary>
    public string           creationDate;
    public string           modificationDate;
    public string           creatorName      = string.Empty;
    public string           creatorIdentifier = string.Empty;
    public bool             isUserMade;
    public bool             isOnline;
    public VisibilityData   levelVisibilityData = new VisibilityData();

    /// <summary>
    /// Score and visibility data are copied into new objects; the remaining fields are values or
    /// immutable strings.
    /// </summary>
    public InformationData(InformationData source) {
        this.name                   = source.name;
        this.chapter                = source.chapter;
        this.number                 = source.number;
        this.accessPrice            = source.accessPrice;
        this.scoreData              = new ScoreData(source.scoreData);
        this.creationDate           = source.creationDate;
        this.modificationDate       = source.modificationDate;
        this.creatorName            = source.creatorName;
        this.creatorIdentifier      = source.creatorIdentifier;
        this.isUserMade             = source.isUserMade;
        this.isOnline               = source.isOnline;
        this.levelVisibilityData    = new VisibilityData(source.levelVisibilityData);
    }

    public InformationData() {
    }
}

[Serializable]
public class DecorationData {
    /// <summary>
    /// Sentinel meaning the object takes no decal; LevelPlayer looks for a Decorable component only
    /// when the index differs from it.
    /// </summary>
    public static int       NOT_DECORABLE = -1;
    /// <summary>
    /// New components start undecorated because they default to the sentinel.
    /// </summary>
    public int              activeDecalIndex = NOT_DECORABLE;

    public DecorationData(DecorationData source) {
        this.activeDecalIndex = source.activeDecalIndex;
    }

    public DecorationData() {
    }
}

[Serializable]
public class ScoreData
{
    public int       oneStar;
    public int       twoStars;
    public int       threeStars;
    public int       optimalBallShots;
    public int       optimalCompletionTime;

    public ScoreData(ScoreData source) {
        this.oneStar                = source.oneStar;
        this.twoStars               = source.twoStars;
        this.threeStars             = source.threeStars;
        this.optimalBallShots       = source.optimalBallShots;
        this.optimalCompletionTime  = source.optimalCompletionTime;
    }

    public ScoreData() {
    }

    /// <summary>
    /// Thresholds are checked from highest to lowest, which assumes threeStars &gt;= twoStars &gt;=
    /// oneStar. With 100, 200 and 300, a score of 250 fails the 300 check and passes 200, giving 2,
    /// while 50 gives 0. With every threshold left at 0, any score of 0 or more gives 3.
    /// </summary>
    public int StarsFromScore(int score) {
        if(score >= this.threeStars) {
            return 3;
        } else if(score >= this.twoStars) {
            return 2;
        } else if(score >= this.oneStar) {
            return 1;
        }
        return 0;
    }
}

[Serializable]
public class VisibilityData {
    /// <summary>
    /// The string is parsed with the invariant culture in isLevelBeingPromoted, so any value stored
    /// here must be in a format DateTime.Parse accepts under that culture.
    /// </summary>
    public string           lastPromotionString         = "1/1/2001 0:00:00 AM";
    public float            promotionDurationInHours    = 24.0f;

    public VisibilityData(VisibilityData source) {
        this.lastPromotionString        = source.lastPromotionString;
        this.promotionDurationInHours   = source.promotionDurationInHours;
    }

    public VisibilityData(string lastPromotionString, float promotionDurationInHours) {
        this.lastPromotionString        = lastPromotionString;
        this.promotionDurationInHours   = promotionDurationInHours;
    }

    public VisibilityData() {
    }

    /// <summary>
    /// A null or empty timestamp means not promoted. Otherwise the level counts as promoted while
    /// fewer than promotionDurationInHours have passed: with 24 hours, 10 elapsed gives true and 30
    /// gives false. A string DateTime.Parse cannot read throws FormatException here instead of
    /// returning false.
    /// </summary>
    public bool isLevelBeingPromoted {
        get {
            if(this.lastPromotionString == string.Empty || this.lastPromotionString == null) {
                return false;
            }
            // DateTime subtraction ignores Kind, so the parsed time is compared as though it were
            // UTC.
            TimeSpan timeElapsed = DateTime.UtcNow - DateTime.Parse(this.lastPromotionString, System.Globalization.CultureInfo.InvariantCulture);
            if(timeElapsed.TotalHours < this.promotionDurationInHours) {
                return true;
            } else {
                return false;
            }
        }
    }
}

[Serializable]
public class LinkData {
    /// <summary>
    /// LevelPlayer creates a rope only when this is exactly "ROPE"; any other value, including
    /// empty, creates a wire.
    /// </summary>
    public string type              = string.Empty;
    /// <summary>
    /// Both identifiers must match a cannon, kicker, balloon or interactable in the same level.
    /// LevelPlayer looks them up in a dictionary, which throws if one is missing, and terrain
    /// pieces are never entered there.
    /// </summary>
    public string fromIdentifier    = string.Empty;
    public PositionData fromPosition = new PositionData();
    public string toIdentifier      = string.Empty;
    public PositionData toPosition  = new PositionData();

    public LinkData() {
    }
}

/// <summary>
/// Two-dimensional position; any z component is dropped on the way in and returned as 0 on the way
/// out.
/// </summary>
[Serializable]
public class PositionData
{
    public float X;
    public float Y;

    public PositionData(PositionData source) {
        this.X = source.X;
        this.Y = source.Y;
    }
    public PositionData(Vector3 vector) {
        this.X = vector.x;
        this.Y = vector.y;
    }

    public PositionData() {
    }

    public Vector3 Vector3() {
        return new Vector3(X, Y, 0);
    }
}

[Serializable]
public class RotationData {
    /// <summary>
    /// Used by LevelPlayer as a z-axis rotation in degrees via Transform.Rotate.
    /// </summary>
    public float Z;

    public RotationData(RotationData source) {
        this.Z = source.Z;
    }
    public RotationData() {
    }
}

/// <summary>
/// Applied as the terrain's local x and y scale with z fixed at 1. Both default to 0, so an unset
/// scale gives a zero-sized terrain.
/// </summary>
[Serializable]
public class ScaleData {
    public float X;
    public float Y;

    public ScaleData() {
    }
}

[Serializable]
public class ShotForceData {
    public float X;
    public float Y;

    public ShotForceData(ShotForceData source) {
        this.X = source.X;
        this.Y = source.Y;
    }

    public ShotForceData() {
    }
}

[Serializable]
public class VerticesData {
    public float X;
    public float Y;

    public VerticesData() {
    }

    /// <summary>
    /// Converts the list element by element, keeping order; ListFromVertices below reverses the
    /// conversion. A null list throws when foreach starts.
    /// </summary>
    public static List<VerticesData> VerticesFromList(List<Vector2> verticesList) {
        List<VerticesData> vertices = new List<VerticesData>();
        foreach (Vector2 vector in verticesList) {
            VerticesData vData = new VerticesData();
            vData.X = vector.x;
            vData.Y = vector.y;
            vertices.Add(vData);
        }
        return vertices;
    }

    public static List<Vector2> ListFromVertices(List<VerticesData> vertices) {
        List<Vector2> verticesList = new List<Vector2>();
        foreach (VerticesData vData in vertices) {
            Vector2 vector = new Vector2(vData.X, vData.Y);
            verticesList.Add(vector);
        }
        return verticesList;
    }
}
