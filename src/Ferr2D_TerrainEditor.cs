/*
 * Spawns draggable handles for each vertex of a terrain view's path, rejects handle moves that
 * would make the outline cross itself, and drags this object with the touch in edit mode. Start
 * subscribes to the scene's InputManager touch events, and Init must be given an already built
 * terrain view because it reads that view's path vertices and scale. Each handle's move event runs
 * the crossing check, which works on the handles' current world positions. A valid shape becomes
 * the stored positions. An invalid one snaps every handle back to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_TerrainEditor : MonoBehaviour {


  private InputManager   inputManager;
  public  GameObject     nodePrefab;
  public  Transform      nodeContainer;
  public Ferr2D_TerrainView terrainView;

  /// <summary>
  /// Last touch position seen, read each frame by Update while a drag is ongoing.
  /// </summary>
  private Vector3 touchPosition;
  /// <summary>
  /// Offset from the touch to this object at touch start, added back in Update so the object keeps
  /// its grab point instead of jumping its pivot under the finger.
  /// </summary>
  private Vector3 initialDeltaPosition;
  [HideInInspector]
  public  Vector3 deltaOfInitialization = Vector3.zero;
  private int     framesCounter;
  /// <summary>
  /// Last accepted world positions of the handles, in the order they were created, so index i
  /// matches the handle named "Node i"; used to undo a rejected move.
  /// </summary>
  private List<Vector3> storedNodesPosition = new List<Vector3>();
  /// <summary>
  /// OnTouch calls are ignored until the counter reaches this value; with 2, the first call after
  /// each touch end is skipped.
  /// </summary>
  private int     framesDelay = 2;
  private bool    ongoingInput;

  private void Start() {
    SetupInputManager();
  }

  public void Init(Ferr2D_TerrainView terrainView) {
    this.terrainView = terrainView;
    InitializeNodes();
  }

  void SetupInputManager() {
    inputManager = FindObjectOfType<InputManager>();
    inputManager.OnTouchStart += OnTouchStart;
    inputManager.OnTouch += OnTouch;
    inputManager.OnTouchEnd += OnTouchEnd;
  }

  private void InitializeNodes() {
    for (int i = 0; i < terrainView.path.pathVerts.Count; i++) {
      GameObject node = Instantiate(nodePrefab, Vector3.zero, Quaternion.identity);
      node.transform.SetParent(nodeContainer);
      node.transform.localScale = new Vector3(1, 1, 1);
      node.name = "Node " + i;
      // Path vertices are local to the terrain object, so they are scaled by its local scale and
      // then shifted by deltaOfInitialization, e.g. vertex (2,3), scale (0.5,0.5), delta (1,0)
      // gives (2,1.5).
      Vector3 pos = new Vector3(terrainView.path.pathVerts[i].x * terrainView.ferr2dTerrainView.transform.localScale.x, terrainView.path.pathVerts[i].y * terrainView.ferr2dTerrainView.transform.localScale.y, 0);
      pos = new Vector3(pos.x + deltaOfInitialization.x, pos.y + deltaOfInitialization.y, 0);
      node.transform.position = pos;
      TerrainNodesEditor terrainNodesEditor = node.GetComponent<TerrainNodesEditor>();
      // Every handle reports its moves here, so each drag of a single node re-checks the whole
      // outline.
      terrainNodesEditor.OnNodeMove += CheckIfNewPositionIsValid;
      node.SetActive(true);
      storedNodesPosition.Add(node.transform.position);
    }
  }

  private void OnTouchStart(Vector3 touchPosition) {
    initialDeltaPosition = transform.position - touchPosition;
  }

  void OnTouch(Vector3 touchPosition) {
    framesCounter++;
    if (framesCounter < framesDelay) {
      return;
    }
    // A drag starts only if the touch hits the terrain's 3D collider while in edit mode; once set
    // it stays set until OnTouchEnd.
    if (inputManager.IsInteractingWithSelf(touchPosition, terrainView.transform, ColliderType.Collider_3D) && MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.EDIT) {
      ongoingInput = true;
    }
    this.touchPosition = touchPosition;
  }

  void OnTouchEnd(Vector3 touchPosition) {
    framesCounter = 0;
    if (ongoingInput) {
      // After a drag, the handles' current positions are saved so a later rejected node move
      // reverts to them.
      storedNodesPosition = FillPositionsListWithNodes();
    }
    ongoingInput = false;
    this.touchPosition = touchPosition;
  }

  void Update() {
    if (MainReferences.GameModeSelector.currentMode == GameModeSelector.MODE.EDIT) {
      if (ongoingInput) {
        float z = transform.position.z;
        // The z of this object is kept so the drag only changes x and y.
        transform.position = new Vector3(touchPosition.x, touchPosition.y, z) + initialDeltaPosition;
        transform.position = new Vector3(transform.position.x, transform.position.y, z);
      }
    }
  }

  void OnDestroy() {
    inputManager.OnTouchStart -= OnTouchStart;
    inputManager.OnTouch -= OnTouch;
    inputManager.OnTouchEnd -= OnTouchEnd;
  }

  private void CheckIfNewPositionIsValid(TerrainNodesEditor node) {
    bool isValid = true;

    //Coordinates of the polygon
    List<Vector3> polyPoints = FillPositionsListWithNodes();

    //Iterate over each node and check if the line forms an intersection with another line.
    for (int i = 0; i < polyPoints.Count; i++) {
      //Current node
      int p1_node = i;
      //Next neighbour of the node
      int p2_node = (i + 1) >= polyPoints.Count ? 0 : i + 1;

      Vector2 firstPointLine = new Vector2(polyPoints[p1_node].x, polyPoints[p1_node].y);
      Vector2 secondPointLine = new Vector2(polyPoints[p2_node].x, polyPoints[p2_node].y);

      // Starts one segment past the current one and stops before coming back, so the two segments
      // that share an endpoint with it are never tested; with 5 nodes and i = 0 the segment 0-1 is
      // tested against 2-3 and 3-4 only.
      for (int k = 1; k < polyPoints.Count - 2; k++) {
        //Start checking at the node after the p2_node.
        //Past the last node, wrap around to the beginning.
        int index_between = (k + p2_node) % polyPoints.Count;
        //Current node
        int thirdPointLine_node = index_between;
        //Next neighbour of the node
        int fourPointLine_node = (index_between + 1) >= polyPoints.Count ? 0 : index_between + 1;

        Vector2 thirdPointLine = new Vector2(polyPoints[thirdPointLine_node].x, polyPoints[thirdPointLine_node].y);
        Vector2 fourPointLine = new Vector2(polyPoints[fourPointLine_node].x, polyPoints[fourPointLine_node].y);

        if (LineIntersection(firstPointLine, secondPointLine, thirdPointLine, fourPointLine)) {
          isValid = false;
          break;
        }
      }

      if (!isValid) {
        break;
      }
    }

    //If it forms an intersection with another line, do not accept.
    if (isValid) {
      storedNodesPosition = polyPoints;
    } else {
      // Handle names carry their index after "Node ", which picks the stored position to restore.
      for (int i = 0; i < nodeContainer.childCount; i++) {
        Transform child = nodeContainer.GetChild(i);
        if (child.name.Contains("Node")) {
          string end = child.name.Replace("Node ", string.Empty);
          int index = int.Parse(end);
          child.transform.position = storedNodesPosition[index];
        }
      }
    }
  }

  List<Vector3> FillPositionsListWithNodes() {
    List<Vector3> list = new List<Vector3>();
    // Children are read in container order, which the check and the stored list treat as the
    // polygon's vertex order.
    foreach (Transform child in nodeContainer) {
      if (child.name.Contains("Node")) {
        list.Add(child.transform.position);
      }
    }
    return list;
  }

  /// <summary>
  /// Segment test p1-p2 against p3-p4 using the parametric form: t = numerator/denominatorT and u =
  /// denominatorU/denominatorCheck must each lie in [0,1], compared by sign instead of dividing.
  /// For (0,0)-(2,2) against (0,2)-(2,0), numerator -4, denominatorT -8 and denominatorU -4 give t
  /// = u = 0.5, so they intersect.
  /// </summary>
  bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4) {

    Vector2 d1 = p2 - p1;
    Vector2 d2 = p3 - p4;
    Vector2 d3 = p1 - p3;

    float numerator = (d2.y * d3.x - d2.x * d3.y);
    float denominatorT = d1.y * d2.x - d1.x * d2.y;
    float denominatorU = d1.x * d3.y - d1.y * d3.x;
    float denominatorCheck = d1.y * d2.x - d1.x * d2.y;

    bool isIntersecting = true;
    // A zero denominator means parallel or collinear segments, which count as not intersecting.
    if (denominatorT == 0 || denominatorCheck == 0) {
      isIntersecting = false;
    } else {
      if (denominatorT > 0) {
        if (numerator < 0 || numerator > denominatorT) {
          isIntersecting = false;
        }
      } else {
        if (numerator > 0 || numerator < denominatorT) {
          isIntersecting = false;
        }
      }
      // Bounds include both ends, so segments that only touch at a point count as intersecting.
      if (isIntersecting && denominatorCheck > 0) {
        if (denominatorU < 0 || denominatorU > denominatorCheck) {
          isIntersecting = false;
        }
      } else {
        if (denominatorU > 0 || denominatorU < denominatorCheck) {
          isIntersecting = false;
        }
      }
    }

    return isIntersecting;
  }


}
