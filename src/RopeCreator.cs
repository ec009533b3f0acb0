/*
 * Builds a physics rope or wire between two 2D rigidbodies, in play mode or in the editor. Both
 * entry points store the endpoints and the container, then lay evenly spaced nodes from positionA
 * toward positionB. Each node gets a Rigidbody2D, a HingeJoint2D to the next node and a RopeNode
 * that draws a line back to the previous node, and the knot prefabs at both ends are hinged to the
 * endpoint bodies. CreateWire also links the endpoints' Conductor components to each other. Reset
 * clears the endpoints and flags after each build, so they must be set again before the next one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RopeCreator : MonoBehaviour
{
    public enum TypeOfRenderer
    {
        Prefab,
        LineRenderer
    }

    public Rigidbody2D pointA;
    public Rigidbody2D pointB;

    public bool connectToPointA = true;
    public bool connectToPointB = true;

    public Vector3 positionA;
    public Vector3 positionB;

    public float sizeOfLink = 1.0f;
    public float ropeNodeMass = 0.05f;

    public GameObject ropeKnot;
    public GameObject wireKnot;
    public GameObject chainObject;
    public TypeOfRenderer type;

    public float lineRendererWidth;

    public Material ropeMaterial;
    public Material wireMaterial;

    private GameObject container;
    private GameObject currentChain;


    /// <summary>
    /// Static so that the static AddPhysics can read it. Start copies the inspector value here, so
    /// the last instance to start sets the node mass for all ropes.
    /// </summary>
    private static float RopeNodeMass = 0.05f;



	void Start ()
	{
        RopeNodeMass = ropeNodeMass;
	}
	
    /// <summary>
    /// Resolves each GameObject to a Rigidbody2D on the object or one of its children. A null
    /// container means the chain is placed under pointB's object.
    /// </summary>
    public void CreateRope(GameObject pointA, Vector3 positionA, GameObject pointB, Vector3 positionB, GameObject container)
    {
        this.pointA = FindRigidbody(pointA);
        this.positionA = positionA;
        this.pointB = FindRigidbody(pointB);
        this.positionB = positionB;
        this.container = container;

        CreateRope();
    }

    public void CreateWire(GameObject pointA, Vector3 positionA, GameObject pointB, Vector3 positionB, GameObject container)
    {
        this.pointA = FindRigidbody(pointA);
        this.positionA = positionA;
        this.pointB = FindRigidbody(pointB);
        this.positionB = positionB;
        this.container = container;

        CreateWire();
    }

    /// <summary>
    /// Looks on the object itself first, then in its children including inactive ones, and returns
    /// null if neither has one.
    /// </summary>
    Rigidbody2D FindRigidbody(GameObject gameObject)
    {
        Rigidbody2D target = gameObject.GetComponent<Rigidbody2D>();
        
        if (target == null)
            target = gameObject.GetComponentInChildren<Rigidbody2D>(true);

        return target;
    }

    public void CreateRope()
    {
        // Reset does not clear container, so a container given to an earlier build is used again
        // here.
        container = GetContainerObject();

        CreateLineRenderer(ropeKnot, ropeMaterial);

        Reset();
    }

    public void CreateWire()
    {
        container = GetContainerObject();

        CreateLineRenderer(wireKnot, wireMaterial);

        // The two are linked only when both endpoints have a Conductor, and each one adds the
        // other.
        var conductorA = pointA.gameObject.GetComponent<Conductor>();
        var conductorB = pointB.gameObject.GetComponent<Conductor>();

        if (conductorA != null && conductorB != null)
        {
            Debug.Log("Time to connect your electrical system");
            conductorA.AddCurrent(conductorB);
            conductorB.AddCurrent(conductorA);
        }

        Reset();
    }

    void CreateLineRenderer(GameObject knotPrefab, Material rendererMaterial)
    {
        Vector3 pointATransform = pointA.transform.position;

        // The name uses the container's current child count, so each new chain gets a higher
        // number.
        currentChain = new GameObject("Wire " + container.transform.childCount);
        currentChain.transform.parent = container.transform;

        GameObject firstNode = InstantiateKnot(knotPrefab, positionA, "KnotA", currentChain.transform, pointA);

        int count = 0;

        Vector3 NodeRelativePositionA = positionA;
        Vector3 NodeRelativePositionB = positionB;

        // Link length as a fraction of the A-B distance. Distance 5 with sizeOfLink 1 gives 0.2,
        // so nodes go near 0.2, 0.4, 0.6 and 0.8, and rounding of the running sum decides whether
        // one also lands near 1.0. Equal positions make this infinite, so the loop doesn't run.
        float sizeOfLinkRelative = sizeOfLink / Vector3.Distance(NodeRelativePositionA, NodeRelativePositionB);

        float i = sizeOfLinkRelative; //The first 'i' value is set to skip linking the first node - that represents the end 'part' of the prefab

        Transform previousNode = null;
        GameObject previousGameObject = null;

        RopeNode ropeNodeFound = null;

        // With connectToPointA false, the first node gets no hinge or line to KnotA, so that end
        // hangs free.
        if (connectToPointA)
        {
            previousNode = firstNode.transform;
            previousGameObject = firstNode;
        }

        while (i < 1.0f)
        {
            Vector3 pos = Vector3.Lerp(NodeRelativePositionA, NodeRelativePositionB, i);
            // Nodes sit at z -1.0, while knots are placed at z -1.2.
            pos = new Vector3(pos.x, pos.y, -1.0f);

            GameObject actualNode = new GameObject("Node " + count++);
            actualNode.transform.position = pos;
            actualNode.transform.parent = currentChain.transform;

            i += sizeOfLinkRelative;

            // Hinges the previous object to the new node. When there is no previous object, the
            // new node only gets a Rigidbody2D.
            AddPhysics(ref previousGameObject, actualNode);

            ropeNodeFound = actualNode.AddComponent<RopeNode>();
            ropeNodeFound.useLineRenderer = true;
            ropeNodeFound.SetWidth(lineRendererWidth);
            ropeNodeFound.actLine.sharedMaterial = rendererMaterial;

            if (previousNode != null)
            {
                ropeNodeFound.targetTranform = previousNode;
            }

            previousNode = actualNode.transform;
            previousGameObject = actualNode.gameObject;

            // count already includes the new node, so the loop stops after 101 nodes.
            if (count > 100)
            {
                Debug.LogError("The width selected is too small...");
                break;
            }
        }

        // The chain ends as last node, then an extra end node at positionB, then KnotB, then
        // pointB. AddLastNode hinges the extra node to KnotB, and the line below hinges the last
        // node to the extra node.
        if (connectToPointB && ropeNodeFound != null) //If the width is too small, the node might not have been instantiated
        {
            GameObject secondNode = InstantiateKnot(knotPrefab, positionB, "KnotB", currentChain.transform, pointB);
            GameObject knotB = ropeNodeFound.AddLastNode(secondNode.transform, positionB);
            AddPhysics(ref previousGameObject, knotB);
        }
    }

    private GameObject InstantiateKnot(GameObject knotPrefab, Vector3 position, string name, Transform parent, Rigidbody2D anchorBody)
    {
        GameObject knot = Instantiate(knotPrefab, new Vector3(position.x, position.y, -1.2f), Quaternion.identity, parent) as GameObject;
        
        HingeJoint2D connection = knot.AddComponent<HingeJoint2D>();
        connection.connectedBody = anchorBody;

        return knot;
    }

    public GameObject GetLastRopeCreated()
    {
        return currentChain;
    }

    private GameObject GetContainerObject()
    {
        if(container == null)
        {
            return pointB.gameObject;
        }

        return container;
    }



    /// <summary>
    /// Ensures lowerNode has a Rigidbody2D. When holdingPoint is given, it also ensures that
    /// holding point has a Rigidbody2D and a HingeJointFix, removes its unconnected hinges, then
    /// adds a hinge to lowerNode. Only holding points whose name contains "Node" get rope drag and
    /// mass, so knots keep their prefab values.
    /// </summary>
    public static void AddPhysics(ref GameObject holdingPoint, GameObject lowerNode)
    {
        if (lowerNode == null)
            return;

        Rigidbody2D rb;

        //Creates the rigidbody2D component to apply physics
        rb = lowerNode.GetComponent<Rigidbody2D>();

        if (rb == null)
            rb = lowerNode.AddComponent<Rigidbody2D>();

        if (holdingPoint == null)
            return;

        //Creates the holding point rigidbody and the physics capabilities
        Rigidbody2D previousRigidBody = holdingPoint.GetComponent<Rigidbody2D>();

        if (previousRigidBody == null)
            previousRigidBody = holdingPoint.AddComponent<Rigidbody2D>();

        HingeJointFix hingeManager = holdingPoint.GetComponent<HingeJointFix>();
        if (hingeManager == null)
            hingeManager = holdingPoint.AddComponent<HingeJointFix>();

        // A HingeJoint2D with no connected body anchors to a fixed world point, so such joints are
        // removed before the new one is added.
        ClearEmptyJoints(holdingPoint);

        HingeJoint2D newJoint = holdingPoint.AddComponent<HingeJoint2D>();
        newJoint.connectedBody = rb;

        if (holdingPoint.name.Contains("Node"))
        {
            previousRigidBody.drag = 0.1f;
            previousRigidBody.mass = RopeNodeMass;
        }
    }

    /// <summary>
    /// Destroys one unconnected hinge per pass, then calls itself again until none are left.
    /// </summary>
    private static void ClearEmptyJoints(GameObject target)
    {
        var clear = false;
        var hingeJoints = target.GetComponents<HingeJoint2D>();

        foreach(var joint in hingeJoints)
        {
            if(joint.connectedBody == null)
            {
                clear = true;
                DestroyImmediate(joint);
                break;
            }
        }

        if(clear)
        {
			ClearEmptyJoints(target);
        }
    }

    /// <summary>
    /// container and currentChain are kept, so GetLastRopeCreated still returns the chain just
    /// built.
    /// </summary>
    public void Reset()
    {
        this.pointA = null;
        this.pointB = null;
        this.connectToPointA = true;
        this.connectToPointB = true;
    }
}
