using UnityEngine;

// Removes the hinge joints whose connected body has been destroyed, so the link falls instead of hanging from the world.
public class HingeJointFix : MonoBehaviour
{
    void FixedUpdate()
    {
        foreach (HingeJoint2D joint in GetComponents<HingeJoint2D>())
        {
            // ReferenceEquals detects a body that was assigned, while Unity's == reports a
            // destroyed body as null. Joints that never had a body are kept.
            if (!ReferenceEquals(joint.connectedBody, null) && joint.connectedBody == null)
                Destroy(joint);
        }
    }
}
