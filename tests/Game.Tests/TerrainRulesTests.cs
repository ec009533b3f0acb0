using System.Reflection;
using UnityEngine;
using Xunit;

public class TerrainRulesTests : TestWorld
{
  // Builds a terrain editor whose nodes are added in the given order, then asks it whether the nodes' polygon is valid.
  static bool IsValid(out string reason, params (string name, float x, float y)[] nodes)
  {
    EditorComponentTerrain terrain = new GameObject("Terrain").AddComponent<EditorComponentTerrain>();
    terrain.nodesContainer = terrain.transform;
    foreach (var node in nodes)
    {
      GameObject nodeObject = new GameObject(node.name);
      nodeObject.AddComponent<TerrainNodesEditor>();
      nodeObject.transform.SetParent(terrain.transform);
      nodeObject.transform.position = new Vector3(node.x, node.y, 0);
    }
    object[] arguments = { null };
    bool valid = (bool)typeof(EditorComponentTerrain).GetMethod("IsNodePositionValid", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(terrain, arguments);
    reason = (string)arguments[0];
    return valid;
  }

  [Fact]
  public void CrossingEdgesAreRefusedWithTheirReason()
  {
    string reason;
    Assert.False(IsValid(out reason, ("Node 0", 0, 0), ("Node 1", 10, 10), ("Node 2", 10, 0), ("Node 3", 0, 10)));
    Assert.Equal("Edges can't cross each other", reason);
  }

  [Fact]
  public void NodesAreTakenInNameOrderSoASquareIsValid()
  {
    string reason;
    Assert.True(IsValid(out reason, ("Node 0", 0, 0), ("Node 2", 10, 10), ("Node 1", 10, 0), ("Node 3", 0, 10)));
    Assert.Equal(string.Empty, reason);
  }

  [Fact]
  public void NodeTooCloseToAnEdgeIsRefused()
  {
    string reason;
    Assert.False(IsValid(out reason, ("Node 0", 0, 0), ("Node 1", 10, 0), ("Node 2", 5, 0.3f), ("Node 3", 0, 10)));
    Assert.Equal("A node is too close to an edge", reason);
  }
}
