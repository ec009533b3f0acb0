/*
 * Creates and wires a terrain display for play or edit mode. Init picks the prefab for the mode,
 * instantiates it under terrainViewContainer and caches its terrain, path, collider and decorable
 * components. The vertex overload then copies the given vertices into the path and rebuilds
 * colliders, decoration and mesh. When the created terrain raises its destroy event, this view
 * destroys its own game object as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_TerrainView : MonoBehaviour {

  [Header("Scene references")]
  public Transform terrainViewContainer;
  [Header("Filled by code")]
  public GameObject ferr2dTerrainView;
  public Ferr2DT_PathTerrain terrain;
  public Ferr2D_Path path;
  public PolygonCollider2D collider;
  public TerrainDecorable decorable;

  public void Init(List<VerticesData> vertices, GameModeSelector.MODE mode) {
    // Play mode uses the play prefab; every other mode falls back to the edit-mode prefab.
    GameObject prefab = mode == GameModeSelector.MODE.PLAY ? MainReferences.PrefabReferences.visualTerrainPlayMode : MainReferences.PrefabReferences.visualTerrainEditMode;
    ferr2dTerrainView = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
    ferr2dTerrainView.transform.SetParent(terrainViewContainer);
    // Only z is forced to 1.5 within the container; x and y keep their local values after
    // reparenting.
    ferr2dTerrainView.transform.localPosition = new Vector3(ferr2dTerrainView.transform.localPosition.x, ferr2dTerrainView.transform.localPosition.y, 1.5f);
    terrain = ferr2dTerrainView.GetComponent<Ferr2DT_PathTerrain>();
    terrain.OnPathTerrainDestroy += PathTerrainDestroy;
    path = ferr2dTerrainView.GetComponent<Ferr2D_Path>();
    // Collider and decorable are looked up on the prefab's first child.
    collider = ferr2dTerrainView.transform.GetChild(0).GetComponent<PolygonCollider2D>();
    decorable = ferr2dTerrainView.transform.GetChild(0).GetComponent<TerrainDecorable>();
    InitializeVertices(vertices);
    RepaintTerrain();
  }
  /// <summary>
  /// Sets up references only: it neither fills vertices nor builds the terrain, and it leaves
  /// decorable unassigned.
  /// </summary>
  public void Init(GameModeSelector.MODE mode) {
    GameObject prefab = mode == GameModeSelector.MODE.PLAY ? MainReferences.PrefabReferences.visualTerrainPlayMode : MainReferences.PrefabReferences.visualTerrainEditMode;
    ferr2dTerrainView = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
    ferr2dTerrainView.transform.SetParent(terrainViewContainer);
    ferr2dTerrainView.transform.localPosition = new Vector3(ferr2dTerrainView.transform.localPosition.x, ferr2dTerrainView.transform.localPosition.y, 1.5f);
    terrain = ferr2dTerrainView.GetComponent<Ferr2DT_PathTerrain>();
    terrain.OnPathTerrainDestroy += PathTerrainDestroy;
    path = ferr2dTerrainView.GetComponent<Ferr2D_Path>();
    collider = ferr2dTerrainView.transform.GetChild(0).GetComponent<PolygonCollider2D>();
  }
  private void InitializeVertices(List<VerticesData> vertices) {
    // A null list keeps the vertices the prefab's path already has.
    if (vertices != null) {
      path.pathVerts = VerticesData.ListFromVertices(vertices);
    }
  }

  private void RepaintTerrain() {
    path.UpdateColliders();
    decorable.LoadDecoration(0);
    C91Debug.Log("The index decoration should be placed here.");
    // Replaces the polygon collider's first path with the path vertices so collision follows the
    // new shape before the mesh is rebuilt.
    collider.SetPath(0, path.pathVerts.ToArray());
    terrain.Build(true);
  }

  private void PathTerrainDestroy() {
    // Unity's overloaded equality makes an already destroyed object compare equal to null, so a
    // view destroyed earlier is not destroyed again.
    if (this != null && gameObject != null) {
      Destroy(gameObject);
    }
  }
}
