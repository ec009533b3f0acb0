/*
 * Saves a level and a player's data through their archives and compares the JSON of what was saved
 * with the JSON of what loads back. The level test also checks the list of stored identifiers. It
 * then checks that the level's name cannot be read as plain text in the file written under the
 * persistent data path's Levels folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ArchiveTests : TestWorld
{
  [Fact]
  public void SavedLevelLoadsBackTheSameAndIsNotStoredInClear()
  {
    LevelsArchive archive = new LevelsArchive();
    bool existed;
    // The identifier saved below begins with the same prefix passed to Init.
    archive.Init("GAME_LEVEL_", out existed);
    LevelData level = new LevelData();
    level.identifier = "GAME_LEVEL_0000000001";
    level.informationData.name = "Big top";
    level.informationData.modificationDate = "2024/05/01 10:20:30";
    level.terrainData.Add(new TerrainData());
    level.terrainData[0].vertices = VerticesData.VerticesFromList(new System.Collections.Generic.List<Vector2> { new Vector2(1, 2), new Vector2(3, 4) });
    level.interactablesData.Add(new InteractableData { type = "CRATE", state = "METAL" });

    archive.Save(level, level.identifier);

    Assert.Equal(JsonUtility.ToJson(level), JsonUtility.ToJson(archive.Load(level.identifier)));
    Assert.Equal(new[] { level.identifier }, archive.StoredIdentifiers());
    string file = Path.Combine(Application.persistentDataPath, "Levels", level.identifier + ".dat");
    // If the level were written as readable JSON, its name would appear in the file text and this
    // check would fail.
    Assert.DoesNotContain("Big top", File.ReadAllText(file));
  }

  [Fact]
  public void SavedPlayerDataLoadsBackTheSame()
  {
    PlayerDataArchive archive = new PlayerDataArchive();
    archive.Init();
    PlayerData player = new PlayerData("Ann");
    player.tickets = 12;
    player.candies = 3;
    player.progression.Add(INTERACTABLE_TYPE.CRATE);

    archive.Save(player);

    Assert.Equal(JsonUtility.ToJson(player), JsonUtility.ToJson(archive.Load()));
  }
}
