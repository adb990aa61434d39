/*
 * Drags a block with the mouse by moving a SpringJoint2D anchor to the cursor while held and
 * drawing a line from cursor to block.
 */
using UnityEngine;

public class DragBlock : MonoBehaviour
{
    public SpringJoint2D spring;

    void Awake()
    {
        spring = gameObject.GetComponent<SpringJoint2D>();
        spring.connectedAnchor = gameObject.transform.position;
    }

    void OnMouseDown()
    {
        spring.enabled = true;
    }

    void OnMouseDrag()
    {
        if (spring.enabled)
        {
            // The assignment to Vector2 drops the z from ScreenToWorldPoint.
            Vector2 newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            spring.connectedAnchor = newPos;
            DragLine.Instance.ShowLine(newPos, transform.position);
        }
    }

    void OnMouseUp()
    {
        spring.enabled = false;
        DragLine.Instance.HideLine();
    }
}
