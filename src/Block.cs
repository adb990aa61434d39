/*
 * Each block re-marks its cell in the shared Grid matrix every frame and, through
 * DetachFromConnected, removes the FixedJoint2D links it shares with each neighbor in Connected,
 * on both objects, leaving the neighbor lists without it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Block : MonoBehaviour
{
    public List<Block> Connected;

    void Update()
    {
        // Grid clears its matrix after each of its updates, so the cell must be marked again every
        // frame.
        Grid.Instance.PutTrue(transform.position, this);
    }

    public void DetachFromConnected()
    {
        foreach (var b in Connected)
        {
            FixedJoint2D[] joints = GetComponents<FixedJoint2D>();
            // A destroyed neighbor tests false; then the first joint on this block with no
            // connected body is removed instead.
            if (b)
            {
                foreach (var joint in joints)
                {
                    if (joint.connectedBody && joint.connectedBody.gameObject == b.gameObject)
                    {
                        Destroy(joint);
                        break;
                    }
                }
                FixedJoint2D[] joints2 = b.GetComponents<FixedJoint2D>();
                foreach (FixedJoint2D joint in joints2)
                {
                    if (joint.connectedBody && joint.connectedBody.gameObject == gameObject)
                    {
                        Destroy(joint);
                        break;
                    }
                }
                b.Connected.Remove(this);
            }
            else
            {
                foreach (var joint in joints)
                {
                    if (joint.connectedBody == null)
                    {
                        Destroy(joint);
                        break;
                    }
                }
            }
        }
        Connected.Clear();
    }
}
