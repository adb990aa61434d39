/*
 * Scene-wide singleton that draws a two-point line between a dragged block and the cursor.
 */
using UnityEngine;

public class DragLine : MonoBehaviour {
    public static DragLine Instance;
    public LineRenderer Line;

    void Start()
    {
        // Set in Start, so it is unset until this component's Start has run.
        Instance = this;
    }

    public void ShowLine(Vector3 pos1, Vector3 pos2)
    {
        pos1.z = -1;
        pos2.z = -1;
        Line.SetPosition(0, pos1);
        Line.SetPosition(1, pos2);
        Line.enabled = true;
    }

    public void HideLine()
    {
        Line.enabled = false;
    }
}
