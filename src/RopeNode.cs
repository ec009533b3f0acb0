/*
 * One link of a rope. Each frame it draws a LineRenderer from itself to targetTranform and sizes
 * an EdgeCollider2D trigger to that length. The final link also draws extraLine to lastNodeTarget.
 * When an object tagged "Ball" in the FIRE state enters the trigger, every sibling under the same
 * parent plays a burn effect once, and the whole parent is destroyed 0.2 seconds later.
 * AddLastNode creates the end node that joins the chain to an end knot.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(LineRenderer))]
[RequireComponent(typeof(EdgeCollider2D))]
public class RopeNode : MonoBehaviour
{
    public Transform targetTranform;
    public Transform lastNodeTarget;
    [HideInInspector]
    public GameObject lastNode;
    /// <summary>
    /// Caches the LineRenderer on first read, so it works before Start, such as when RopeCreator
    /// sets width and material right after AddComponent.
    /// </summary>
    [HideInInspector]
    public LineRenderer actLine
    {
        get
        {
            if (lr == null)
            {
                lr = gameObject.GetComponent<LineRenderer>();
            }

            return lr;
        }

        set
        {
            lr = value;
        }
    }
    /// <summary>
    /// Caches the collider on first read, like actLine.
    /// </summary>
    [HideInInspector]
    public EdgeCollider2D edgeCollider2D
    {
        get
        {
            if (ec == null)
            {
                ec = GetComponent<EdgeCollider2D>();
            }

            return ec;
        }

        set
        {
            ec = value;
        }
    }

    private EdgeCollider2D ec;
    public LineRenderer lr;
    public LineRenderer extraLine;
    
    public float width;

    public bool useLineRenderer = true;

    private bool isBurning;

    public void SetWidth(float width)
    {
        this.width = width;

        actLine.startWidth = width;
        actLine.endWidth = width;
    }



	// Use this for initialization
	void Start()
	{
        actLine = GetComponent<LineRenderer>();
        edgeCollider2D.isTrigger = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (useLineRenderer)
        {
            DrawLine();
        }
	}

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (!(coll.tag == "Ball" && coll.GetComponent<Ball>().state == Ball.BALL_STATE.FIRE))
			return;

		StartRopeBurningEffect();
    }



    void StartRopeBurningEffect()
    {
        // The touched node is one of the siblings, so the broadcast below also sets its own
        // isBurning, and any later touch is ignored.
        if (isBurning)
            return;

        Invoke("SelfDestroy", .2f);
        foreach (Transform child in transform.parent)
        {
            child.SendMessage("PlayBurningEffect", SendMessageOptions.DontRequireReceiver);
        }
        
    }

    void SelfDestroy()
    {
        // Destroys the parent, which removes every node and both knots created under it.
        Destroy(transform.parent.gameObject);
    }

    public void PlayBurningEffect()
    {
        if (isBurning)
            return;
        
        isBurning = true;
        GameObject go = Instantiate(MainReferences.PrefabReferences.effect_ropeBurnt, transform.position, Quaternion.Euler(0.0f, 0.0f, 90.0f)) as GameObject;
        go.SetActive(true);
        // Kept at the scene root, so destroying the chain doesn't remove the effect.
        go.transform.parent = null;
    }

    void DrawLine()
    {
        if (lastNodeTarget != null)
        {
            extraLine.startWidth = width;
            extraLine.endWidth = width;

            extraLine.sharedMaterial = actLine.sharedMaterial;

            extraLine.SetPosition(0, new Vector3(transform.position.x, transform.position.y, -1.0f));
            extraLine.SetPosition(1, new Vector3(lastNodeTarget.position.x, lastNodeTarget.position.y, -1.0f));
        }

        if (targetTranform != null)
        {
            actLine.SetPosition(0, new Vector3(transform.position.x, transform.position.y, -1.0f));
            actLine.SetPosition(1, new Vector3(targetTranform.position.x, targetTranform.position.y, -1.0f));

            // The collider is a segment from the node's origin along local y with the target's
            // distance as its length. It follows the target's distance, not its direction.
            edgeCollider2D.points = new[] { new Vector2(0, 0), new Vector2(0, Vector2.Distance(targetTranform.position, transform.position)) };
        }
        else
        {
            actLine.enabled = false;
        }
    }

    /// <summary>
    /// This overload places the end node at the target's position, and the next overload at a given
    /// position. The name contains "Node", so AddPhysics gives the end node rope drag and mass when
    /// it holds the target.
    /// </summary>
    public GameObject AddLastNode(Transform lastNodeTarget)
    {        
        this.lastNodeTarget = lastNodeTarget;

        lastNode = new GameObject("Node " + transform.parent.childCount +"*");
        lastNode.transform.parent = transform.parent;
        lastNode.transform.position = lastNodeTarget.transform.position;
        extraLine = lastNode.AddComponent<LineRenderer>();

        RopeCreator.AddPhysics(ref lastNode, lastNodeTarget.gameObject);

        return lastNode;
    }

    public GameObject AddLastNode(Transform lastNodeTarget, Vector3 position)
    {
        this.lastNodeTarget = lastNodeTarget;

        lastNode = new GameObject("Node " + transform.parent.childCount + "*");
        lastNode.transform.parent = transform.parent;
        lastNode.transform.position = position;
        extraLine = lastNode.AddComponent<LineRenderer>();

        RopeCreator.AddPhysics(ref lastNode, lastNodeTarget.gameObject);

        return lastNode;
    }
}
