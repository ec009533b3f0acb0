/*
 * Lets the level editor reshape and move a Ferr2D terrain through node objects, one per path
 * vertex, whose world positions are mapped back into the path and collider. A plain touch drags
 * every node together; a long touch enters node editing, where nodes can be tapped away or
 * midpoint handles tapped to insert vertices. Geometry checks and the position validator undo
 * moves that leave the outline invalid. Child names such as "Node 2.5" carry the vertex order used
 * for sorting.
 */
using System.Collections.Generic;
using System.Linq;
using InputHandling;
using UnityEngine;
using SYDANO;
using System.Collections;

public class EditorComponentTerrain : EditorComponent, ITouch, ITouchLong
{
    [Header("Functional")]
    public Vector3 initialStaticOffset;

    [Header("Prefabs reference")]
    public GameObject node;

    [Header("Scene references")]
    public Transform nodesContainer;
    public GameObject terrainObject;
    public Transform terrainsContainer;

    public Ferr2D_TerrainView terrainView;
    public Ferr2D_IPath terrainPath;
    /// <summary>
    /// Maps each node to the vertex value it last wrote; vertices are found by this value, so it
    /// must stay equal to the entry in pathVerts.
    /// </summary>
    private Dictionary<TerrainNodesEditor, Vector2> nodes = new Dictionary<TerrainNodesEditor, Vector2>();
    /// <summary>
    /// Insertion handles shown during node editing, mapped to the unscaled collider-space midpoint
    /// that becomes the new vertex if tapped.
    /// </summary>
    private Dictionary<TerrainNodesEditor, Vector2> additionNodes = new Dictionary<TerrainNodesEditor, Vector2>();
    /// <summary>
    /// World positions taken before a drag, used to put a node back when its drop is rejected.
    /// </summary>
    private Dictionary<TerrainNodesEditor, Vector3> nodePreMovementPositions = new Dictionary<TerrainNodesEditor, Vector3>();

	List<int> selectedNodes = new List<int>();

	private static float NODE_TO_EDGE_MIN_DISTANCE = 0.55f;
    private static float NODE_TO_NODE_MIN_DISTANCE = 6.5f;
    private EditorPositionValidator positionValidator;
	private EditorSnapTo snapTo;
	/// <summary>
	/// Set by a long touch so the rest of that touch no longer shifts the nodes; reset at touch
	/// start and end.
	/// </summary>
	private bool                    longTouchCalled = false;
    private bool isEditingNodes = false;
	private List<TerrainNodesEditor> movingNodes = new List<TerrainNodesEditor>();
	private Vector3 startPosition = Vector3.zero;
	/// <summary>
	/// Touch positions at drag start and at the last applied step; their difference is the shift
	/// RestorePosition undoes.
	/// </summary>
	private Vector3 lastMovePosition = Vector3.zero;

    /// <summary>
    /// Stored for OnNodeMoveEnd, which removes the entry; Add needs no entry for this node to exist
    /// yet.
    /// </summary>
    private void OnNodeMoveStart(TerrainNodesEditor node)
    {
        nodePreMovementPositions.Add(node, node.transform.position);
    }

    /// <summary>
    /// terrainView, terrainObject and node must already be set, by Initialize or in the inspector;
    /// the first child of terrainObject receives the touch callbacks below.
    /// </summary>
    protected override void Start()
    {
		MainReferences.InputManagerEvolution.RegisterForTouch(terrainObject.transform.GetChild(0), this);
		MainReferences.InputManagerEvolution.RegisterForLongTouch(terrainObject.transform.GetChild(0), this);
        MainReferences.InputManager.OnTap += DisableNodeEditionOnTap;
        terrainPath = terrainObject.GetComponent<Ferr2D_IPath>();
        CreateTerrainNodes();
        SetupPositionValidator();
		snapTo = terrainObject.GetComponentInChildren<EditorSnapTo>();
		lastRootPosition = transform.position;
	}

	// The nodes are children of this object; when it is moved (a new terrain follows the finger), the outline follows them.
	private Vector3 lastRootPosition;
	void Update()
	{
		// Only a change of the root's position triggers a rebuild; the key list is copied because
		// UpdateTerrainForNode assigns into nodes inside the loop.
		if (transform.position == lastRootPosition) return;
		lastRootPosition = transform.position;
		foreach (TerrainNodesEditor n in nodes.Keys.ToList()) UpdateTerrainForNode(n);
	}

    /// <summary>
    /// Each node sits at its vertex scaled by terrainObject's local scale, shifted by this object's
    /// position minus initialStaticOffset: vertex (2, 3), scale (0.5, 0.5), root (10, 0, 0) and
    /// zero offset give (11, 1.5, 8).
    /// </summary>
    private void CreateTerrainNodes()
    {
        for (int i = 0; i < terrainView.path.pathVerts.Count; i++)
        {
            GameObject clonedNode = Instantiate(node, Vector3.zero, Quaternion.identity) as GameObject;
            clonedNode.transform.SetParent(nodesContainer);
            clonedNode.transform.localScale = new Vector3(1, 1, 1);
            clonedNode.transform.position = new Vector3(terrainView.path.pathVerts[i].x * terrainObject.transform.localScale.x,
                terrainView.path.pathVerts[i].y * terrainObject.transform.localScale.y, 8);

            clonedNode.transform.position = clonedNode.transform.position + transform.position - initialStaticOffset;
            // The number in the name is parsed later as the node's order id.
            clonedNode.name = "Node " + clonedNode.transform.GetSiblingIndex();
            TerrainNodesEditor tne = clonedNode.GetComponent<TerrainNodesEditor>();
            tne.index = i;
            tne.OnNodeMoveStart += OnNodeMoveStart;
            tne.OnNodeMove += OnNodeMove;
            tne.OnNodeMoveEnd += OnNodeMoveEnd;
            tne.OnCanNodeMove += OnNodeCanMove;
            nodes[tne] = terrainView.path.pathVerts[i];
            // Rewrites the vertex from where the node actually landed, so vertex and nodes entry
            // agree.
            UpdateTerrainForNode(tne);
            clonedNode.SetActive(true);
        }
    }

    private void SetupPositionValidator()
    {
        positionValidator = terrainObject.GetComponentInChildren<EditorPositionValidator>();
        positionValidator.OnPositionInvalid += RestorePosition;
    }

    /// <summary>
    /// Moves every dragged node back by the whole drag offset: start (0, 0) and last step (3, 1)
    /// take a node at (5, 5) to (2, 4). Later steps measure from the position the validator
    /// reports.
    /// </summary>
    private void RestorePosition(Vector3 lastValidPosition)
    {
		foreach (var node in movingNodes)
		{
			var position = node.transform.position - (lastMovePosition - startPosition);
			node.transform.position = new Vector3(position.x, position.y, transform.position.z);
        	UpdateTerrainForNode(node);
		}
        snapTo.ResetLastPosition();
        UpdateTerrainCollider();
        lastMovePosition = lastValidPosition;
    }

    /// <summary>
    /// Halves the root scale, takes the container from the scene's LevelEditor and creates the
    /// terrain view in edit mode, which supplies terrainObject.
    /// </summary>
    public override void Initialize()
    {
        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        terrainsContainer = FindObjectOfType<LevelEditor>().terrainsContainer;
        SetupFerr2DTerrainView();
    }

    private void SetupFerr2DTerrainView()
    {
        Ferr2D_TerrainView ftv = gameObject.GetComponent<Ferr2D_TerrainView>();
        terrainView = ftv;
        ftv.terrainViewContainer = terrainsContainer;
        ftv.Init(GameModeSelector.MODE.EDIT);
        terrainObject = ftv.ferr2dTerrainView;
    }

    public void UpdateTerrainForNode(TerrainNodesEditor node)
    {
        UpdateTerrainVerticesForNode(node);
        UpdateTerrainDependencies();
    }

    /// <summary>
    /// The vertex moves to the node's position in path-local space: recorded (1, 1) and local point
    /// (1.5, 0.8) give offset (0.5, -0.2) and vertex (1.5, 0.8). With two equal vertices the first
    /// one changes; a value missing from pathVerts gives index -1.
    /// </summary>
    public void UpdateTerrainVerticesForNode(TerrainNodesEditor node)
    {
        var terrainTransform = terrainView.path.transform;

        Matrix4x4 worldToLocal = terrainTransform.worldToLocalMatrix;
		Vector3 worldPoint = node.transform.position;
		Vector3 localPoint = worldToLocal.MultiplyPoint3x4(worldPoint);

        Vector2 vertecesOffset = new Vector2(localPoint.x, localPoint.y) - nodes[node];

		var index = terrainView.path.pathVerts.IndexOf(nodes[node]);
		terrainView.path.pathVerts[index] = terrainView.path.pathVerts[index] + vertecesOffset;
        nodes[node] = terrainView.path.pathVerts[index];
    }

    private void UpdateTerrainDependencies()
    {
        terrainView.path.UpdateDependants(false, terrainPath);
        terrainView.path.UpdateColliders();
        UpdateTerrainCollider();
    }

    /// <summary>
    /// EnableNodeAddition reads the collider's points, so path 0 is refreshed after every vertex
    /// change.
    /// </summary>
    private void UpdateTerrainCollider()
    {
        terrainView.collider.SetPath(0, terrainView.path.GetVertsRaw().ToArray());
    }

    private bool OnNodeCanMove(TerrainNodesEditor node)
    {
        return isEditingNodes == false;
    }

    private void OnNodeMove(TerrainNodesEditor node)
    {
        UpdateTerrainForNode(node);
        positionValidator.Move(terrainObject.transform.position);
    }

    private void OnNodeMoveEnd(TerrainNodesEditor node)
    {
        string reasonOfInvalidPosition = string.Empty;
        // The geometry check runs first; if it fails the validator is not asked, and either
        // failure returns the node to its pre-drag position.
        if (!IsNodePositionValid(out reasonOfInvalidPosition) || !positionValidator.IsPositionValid())
        {
            node.transform.position = nodePreMovementPositions[node];
            UpdateTerrainForNode(node);
        }

        // Only the geometry check sets a reason, so a validator rejection alone shows no toast.
        if (reasonOfInvalidPosition != string.Empty)
        {
            ToastManager.Show(reasonOfInvalidPosition, ToastManager.DefaultDuration);
        }

        UpdateTerrainCollider();
        nodePreMovementPositions.Remove(node);
    }

	/// <summary>
	/// Starts a whole-terrain drag: every node is queued and its position stored; the touch's z is
	/// dropped.
	/// </summary>
	public void TouchStart(InputHandling.Touch touch)
	{
		longTouchCalled = false;
		lastMovePosition = new Vector3(touch.currentPosition.x, touch.currentPosition.y, 0);
		startPosition = new Vector3(touch.currentPosition.x, touch.currentPosition.y, 0);
		positionValidator.MoveStart(terrainObject.transform.position);
		snapTo.DragStart(startPosition);
		movingNodes.Clear();
        foreach (var node in nodes)
        {
            movingNodes.Add (node.Key);
            nodePreMovementPositions.Add(node.Key, node.Key.transform.position);
        }
	}

	public void TouchMove(InputHandling.Touch touch)
	{
		if (longTouchCalled)
		{
			return;
		}

		// Steps are incremental: last (2, 2) and current (2.5, 1) shift each node by (0.5, -1),
		// keeping z at the root's z.
		var movementOffset = touch.currentPosition - lastMovePosition;
		foreach (var node in movingNodes)
		{
			var pos = node.transform.position + movementOffset;

        	node.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        	UpdateTerrainForNode(node);
		}
		lastMovePosition = touch.currentPosition;
        positionValidator.Move(terrainObject.transform.position);
		snapTo.DragMove(new Vector3(touch.currentPosition.x, touch.currentPosition.y, 0));
    }

	public void TouchEnd(InputHandling.Touch touch)
    {
		// The last step is applied before MoveEnd, so if the validator raises OnPositionInvalid
		// there, RestorePosition undoes the whole drag; after a long touch only the validator and
		// collider are finalized.
		var movementOffset = touch.currentPosition - lastMovePosition;
		if (!longTouchCalled)
		{
			foreach (var node in movingNodes)
			{
				var pos = node.transform.position + movementOffset;
		
				node.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
				UpdateTerrainForNode(node);
			}
			lastMovePosition = touch.currentPosition;
			snapTo.DragEnd(new Vector3(touch.currentPosition.x, touch.currentPosition.y, 0));
		}
        positionValidator.MoveEnd(terrainObject.transform.position);
        UpdateTerrainCollider();
		nodePreMovementPositions.Clear();
		longTouchCalled = false;
	}

	public void LongTouch(InputHandling.Touch touch)
    {
		longTouchCalled = true;
		EnableNodeEdition();
    }

    private void EnableNodeEdition()
    {
        // Deletion needs more than three regular nodes, addition fewer than ten in total: 4 nodes
        // allow both, 3 only addition, 10 only deletion.
        bool areNodesMoreThanMinimum = nodes.Keys.ToList().Where((n) => { return n.gameObject.name.Contains("Addition") == false; }).Count() > 3;
        bool areNodesBelowMax = nodes.Count < 10;

        if (areNodesMoreThanMinimum || areNodesBelowMax)
        {
            isEditingNodes = true;
        }

        if (areNodesMoreThanMinimum)
        {
            EnableNodeDeletion();
        }

        if (areNodesBelowMax)
        {
            EnableNodeAddition();
        }
    }

    private void DisableNodeEdition()
    {
        isEditingNodes = false;
        DisableNodeDeletion();
        DisableNodeAddition();
    }

    private void DisableNodeEditionOnTap(Vector3 touchPosition)
    {
        // Started by name, so renaming DisableNodeEditionDelayed breaks this without a compile
        // error; any tap ends editing one frame later.
        StartCoroutine("DisableNodeEditionDelayed");
    }

    private IEnumerator DisableNodeEditionDelayed()
    {
        yield return null;
        DisableNodeEdition();
    }

    #region Add & Remove nodes
    private void EnableNodeDeletion()
    {
        foreach (Transform child in nodesContainer)
        {
            TerrainNodesEditor childTne = child.GetComponent<TerrainNodesEditor>();
            childTne.OnNodeTap += NodeTappedForDeletion;
            childTne.EnableDeletionMode();
        }
    }

    /// <summary>
    /// The vertex is found by value and removed before the terrain rebuilds; the node object is
    /// destroyed at the end of the frame, after the current tap is handled.
    /// </summary>
    private void NodeTappedForDeletion(TerrainNodesEditor tne)
    {
        var index = terrainView.path.pathVerts.IndexOf(nodes[tne]);
        terrainView.terrain.RemovePoint(index);
        terrainView.terrain.Build(true);
        nodes.Remove(tne);
        UpdateTerrainDependencies();
        StartCoroutine(WaitAndRemoveNodeFromInputHandling(tne));
        Utilities.SortChildrenByName(nodesContainer);
        DisableNodeEdition();
    }

    private IEnumerator WaitAndRemoveNodeFromInputHandling(TerrainNodesEditor tne)
    {
        yield return new WaitForEndOfFrame();
        Destroy(tne.gameObject);
    }

    private void DisableNodeDeletion()
    {
        foreach (Transform child in nodesContainer)
        {
            TerrainNodesEditor childTne = child.GetComponent<TerrainNodesEditor>();
            childTne.OnNodeTap -= NodeTappedForDeletion;
            childTne.EnableMoveMode();
        }

        isEditingNodes = false;
    }

    private void EnableNodeAddition()
    {
        // Walks each collider edge, the last point wrapping to the first, and adds a handle at the
        // midpoint of edges at least NODE_TO_NODE_MIN_DISTANCE long: (0, 0)-(8, 0) gets one at (4,
        // 0), (0, 0)-(5, 0) none.
        for (int i = 0; i < terrainView.collider.points.Length; i++)
        {
            int j = 0;
            int h = 0;

            if ((i + 1) < terrainView.collider.points.Length)
            {
                j = i;
                h = i + 1;
            }
            else if (i == terrainView.collider.points.Length - 1)
            {
                j = i;
                h = 0;
            }

            float distance = (terrainView.collider.points[j] - terrainView.collider.points[h]).magnitude;
            if (distance >= NODE_TO_NODE_MIN_DISTANCE)
            {
                float distanceInCenter = distance / 2;
                Vector3 addNodeLocation = SYDANO.Math.LerpByDistance(terrainView.collider.points[j], terrainView.collider.points[h], distanceInCenter);
                GameObject addNode = CreateNode(addNodeLocation);
                string newNodeName = GetNewNodeName(terrainView.collider.points[j], terrainView.collider.points[h]);
                addNode.name = newNodeName;
                TerrainNodesEditor tne = SetupTerrainAdditionNodeEditor(addNode);
                additionNodes[tne] = addNodeLocation;
            }
        }
    }

    /// <summary>
    /// Each scaled endpoint must match a child within 0.05, whose name gives its id. "Node 2" and
    /// "Node 3" give "Node 2.5_Addition"; on the closing edge from "Node 5" to the lowest id 0,
    /// averaging would sort it between 2 and 3, so 5.01 is used.
    /// </summary>
    private string GetNewNodeName(Vector2 nodeA, Vector2 nodeB)
    {
        Vector2 aPosition = new Vector2(nodeA.x * terrainObject.transform.localScale.x, nodeA.y * terrainObject.transform.localScale.y);
        Vector2 bPosition = new Vector2(nodeB.x * terrainObject.transform.localScale.x, nodeB.y * terrainObject.transform.localScale.y);
        string aName = string.Empty;
        string bName = string.Empty;
        foreach (Transform child in nodesContainer)
        {
            if (Vector2.Distance(child.position, aPosition) < 0.05f)
            {
                aName = child.name;
            }
            if (Vector2.Distance(child.position, bPosition) < 0.05f)
            {
                bName = child.name;
            }
        }
        float a = 0;
        float b = 0;
        float lowestNode = 0;
        string[] splitA = aName.Split(' ');
        string[] splitB = bName.Split(' ');
        lowestNode = GetLowestNodeId();
        a = float.Parse(splitA[1]);
        b = float.Parse(splitB[1]);
        float newNodeId = 0;

        if (b == lowestNode)
        {
            newNodeId = a + .01f;
        }
        else
        {
            newNodeId = (a + b) / 2f;
        }
        return "Node " + newNodeId.ToString() + "_Addition";
    }

    /// <summary>
    /// Splitting on space and underscore turns "Node 2.5_Addition" into 2.5; fresh "UNPROCESSED"
    /// handles are skipped, and 1000 comes back if none is named.
    /// </summary>
    private float GetLowestNodeId()
    {
        float lowestNodeId = 1000;

        foreach (Transform t in nodesContainer)
        {
            if (t.name != "UNPROCESSED")
            {
                char[] d = { ' ', '_' };
                float nodeId = float.Parse(t.name.Split(d)[1]);
                if (nodeId < lowestNodeId)
                {
                    lowestNodeId = nodeId;
                }
            }
        }

        return lowestNodeId;
    }

    private GameObject CreateNode(Vector3 position)
    {
        GameObject node = Instantiate(this.node, Vector3.zero, Quaternion.identity) as GameObject;
        node.transform.SetParent(nodesContainer);
        node.transform.localScale = new Vector3(1, 1, 1);
        node.transform.position = new Vector3(position.x * terrainObject.transform.localScale.x,
            position.y * terrainObject.transform.localScale.y, nodesContainer.position.z);
        node.SetActive(true);
        // This name keeps GetLowestNodeId from parsing the handle before GetNewNodeName renames
        // it.
        node.name = "UNPROCESSED";
        return node;
    }

    private TerrainNodesEditor SetupTerrainAdditionNodeEditor(GameObject node)
    {
        TerrainNodesEditor tne = node.GetComponent<TerrainNodesEditor>();
        tne.OnCanNodeMove += OnAdditionNodeCanMove;
        tne.OnNodeTap += OnAdditionNodeTap;
        tne.EnableAdditionMode();
        return tne;
    }

    private bool OnAdditionNodeCanMove(TerrainNodesEditor node)
    {
        return false;
    }

    /// <summary>
    /// Turns a handle into a regular node; nodes must hold the very value added to the path, since
    /// later updates find it with IndexOf.
    /// </summary>
    private void OnAdditionNodeTap(TerrainNodesEditor node)
    {
        node.OnCanNodeMove -= OnAdditionNodeCanMove;
        node.OnNodeTap -= OnAdditionNodeTap;
        node.OnNodeMoveStart += OnNodeMoveStart;
        node.OnNodeMove += OnNodeMove;
        node.OnNodeMoveEnd += OnNodeMoveEnd;
        node.OnCanNodeMove += OnNodeCanMove;
        node.EnableDeletionMode();
        Vector2 pos = additionNodes[node];
        terrainView.terrain.AddAutoPoint(pos);
        node.gameObject.name = node.gameObject.name.Replace("_Addition", string.Empty);
        nodes[node] = pos;
        // Removed before DisableNodeEdition so DisableNodeAddition does not destroy this handle
        // with the rest.
        additionNodes.Remove(node);
        UpdateTerrainDependencies();
        Utilities.SortChildrenByName(nodesContainer);
        DisableNodeEdition();
    }

    private void DisableNodeAddition()
    {
        // A fresh key array is read each pass because the dictionary changes inside the loop.
        for (int i = additionNodes.Count - 1; i >= 0; i--)
        {
            TerrainNodesEditor key = additionNodes.Keys.ToArray()[i];
            additionNodes.Remove(key);
            Destroy(key.gameObject);
        }
    }
    #endregion

    private void OnDestroy()
    {
        MainReferences.InputManager.OnTap -= DisableNodeEditionOnTap;
    }

    /// <summary>
    /// Tests each edge against the edges not adjacent to it (with 5 nodes, 0-1 against 2-3 and 3-4)
    /// for crossing or an endpoint closer than NODE_TO_EDGE_MIN_DISTANCE; the last failure sets the
    /// reason. With three nodes the inner loop never runs and the outline passes.
    /// </summary>
    private bool IsNodePositionValid(out string reasonOfInvalidPosition)
    {
        bool isValid = true;
        reasonOfInvalidPosition = string.Empty;
        // Sorting by name first makes the ids in the names define the edge order.
        Utilities.SortChildrenByName(nodesContainer);
        List<TerrainNodesEditor> childNodes = ChildNodes();
        for (int i = 0; i < childNodes.Count; i++)
        {
            int aIndex = i;
            int bIndex = ((i + 1) >= childNodes.Count) ? 0 : i + 1;
            Vector2 a = new Vector2(childNodes[aIndex].transform.position.x, childNodes[aIndex].transform.position.y);
            Vector2 b = new Vector2(childNodes[bIndex].transform.position.x, childNodes[bIndex].transform.position.y);

            for (int f = 1; f < (childNodes.Count - 2); f++)
            {
                int cIndex = f + bIndex;
                cIndex = cIndex >= childNodes.Count ? 0 : cIndex;
                int dIndex = cIndex + 1;
                dIndex = dIndex >= childNodes.Count ? 0 : dIndex;

                Vector2 c = new Vector2(childNodes[cIndex].transform.position.x, childNodes[cIndex].transform.position.y);
                Vector2 d = new Vector2(childNodes[dIndex].transform.position.x, childNodes[dIndex].transform.position.y);
                if (SYDANO.Math.AreLinesIntersecting(a, b, c, d))
                {
                    reasonOfInvalidPosition = LabelLocalizationManager.GetLabel("error_lines_intersecting");
                    isValid = false;
                    // Leaves only the inner loop; later edges are still checked.
                    break;
                }

                if (Utilities.MinDistanceFromPointToLine(a, b, c) < NODE_TO_EDGE_MIN_DISTANCE ||
                    Utilities.MinDistanceFromPointToLine(a, b, d) < NODE_TO_EDGE_MIN_DISTANCE ||
                    Utilities.MinDistanceFromPointToLine(c, d, a) < NODE_TO_EDGE_MIN_DISTANCE ||
                    Utilities.MinDistanceFromPointToLine(c, d, b) < NODE_TO_EDGE_MIN_DISTANCE)
                {
                    reasonOfInvalidPosition = LabelLocalizationManager.GetLabel("error_node_too_close_to_line");
                    isValid = false;
                    break;
                }
            }
        }
        return isValid;
    }

    private List<TerrainNodesEditor> ChildNodes()
    {
        List<TerrainNodesEditor> childNodes = new List<TerrainNodesEditor>();
        foreach (Transform child in this.transform)
        {
            if (child.name.Contains("Node"))
            {
                childNodes.Add(child.GetComponent<TerrainNodesEditor>());
            }
        }
        return childNodes;
    }
}
