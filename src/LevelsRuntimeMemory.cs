/*
 * Holds levels in memory by identifier. The dictionary stores the data, and the identifiers list
 * keeps their insertion or sorted order for counting and indexing. Write, Delete and Clear keep
 * the two in step.
 */
using System.Collections.Generic;

public class LevelsRuntimeMemory
{
    private List<string>                  identifiers = new List<string>();
    private Dictionary<string, LevelData> levels      = new Dictionary<string, LevelData>();

    public void Write(LevelData levelData)
    {
        // Writing a known identifier again replaces its data but keeps its place in the order.
        if (!levels.ContainsKey(levelData.identifier))
            identifiers.Add(levelData.identifier);
        levels[levelData.identifier] = levelData;
    }

    // Keeps only the levels created by that user (e.g. the player's own circuses).
    public void Write(LevelData levelData, string userId)
    {
        if (levelData.informationData.creatorIdentifier == userId)
            Write(levelData);
    }

    public LevelData Read(string identifier)
    {
        // An unknown identifier throws KeyNotFoundException, so check Contains first.
        return levels[identifier];
    }

    public bool Contains(string identifier)
    {
        return levels.ContainsKey(identifier);
    }

    public void Delete(string identifier)
    {
        levels.Remove(identifier);
        identifiers.Remove(identifier);
    }

    public void Clear()
    {
        levels.Clear();
        identifiers.Clear();
    }

    public int LevelsCount()
    {
        return identifiers.Count;
    }

    public List<string> LevelsIdentifiers()
    {
        // This is the live list, so a caller's changes to it change this memory.
        return identifiers;
    }

    public int LevelIndex(string identifier)
    {
        // Returns -1 when the identifier is not stored.
        return identifiers.IndexOf(identifier);
    }

    public void SortLevelsByIdentifier()
    {
        // Ordinal compares character codes, so "B" sorts before "a".
        identifiers.Sort(System.StringComparer.Ordinal);
    }
}
