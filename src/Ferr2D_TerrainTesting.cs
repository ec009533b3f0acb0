/*
 * Test driver that builds a terrain view and then an editor for it from two inspector toggles.
 * Each toggle, once set, does its work in the next Update and clears itself. The editor step
 * passes the view made by the earlier step to Init, so the view toggle must be set first, or in
 * the same frame, since its branch runs before the editor branch.
 */
using UnityEngine;

public class Ferr2D_TerrainTesting : MonoBehaviour {


  public bool    shouldInstantitateTerrainView;
  public bool    shouldInstantitateTerrainEditor;
  public ServiceLayer services;
  public GameObject terrainViewPrefab;
  public GameObject terrainEditorPrefab;
  public Transform terrainViewContainer;
  public Transform terrainNodeContainer;
  
  private Ferr2D_TerrainView terrainView;
  private Ferr2D_TerrainEditor terrainEditor;

  private void Start() {
    
  }

  private void Update() {
    if (shouldInstantitateTerrainView) {
      if(services == null) {
        Debug.Log("Services is null");
      }
      if(services.gameLevelsInterface == null) {
        Debug.Log("Services.levelsInterface is null");
      }
      // Loads level 2 and builds the view in edit mode from that level's first terrain vertex
      // list.
      LevelData currentLevelInfo = services.gameLevelsInterface.LevelData(2);
      GameObject ferrTerrainView = Instantiate(terrainViewPrefab);
      terrainView = ferrTerrainView.GetComponent<Ferr2D_TerrainView>();
      terrainView.terrainViewContainer = terrainViewContainer;
      terrainView.Init(currentLevelInfo.terrainData[0].vertices, GameModeSelector.MODE.EDIT);
      shouldInstantitateTerrainView = false;
    }
    if (shouldInstantitateTerrainEditor) {
      GameObject go = Instantiate(terrainEditorPrefab);
      terrainEditor = go.GetComponent<Ferr2D_TerrainEditor>();
      // Node container is set before Init because Init parents every spawned handle to it.
      terrainEditor.nodeContainer = terrainNodeContainer;
      terrainEditor.transform.SetParent(terrainViewContainer);
      terrainEditor.Init(terrainView);
      shouldInstantitateTerrainEditor = false;
    }
  }
}
