/*
 * Randomizes the object's local rotation once, then moves it along its local axis every frame.
 */
using UnityEngine;

public class CFX_Demo_Translate: MonoBehaviour
{
    public float speed = 30;
    public Vector3 rotation = Vector3.forward;
    public Vector3 axis = Vector3.forward;

    public bool gravity = false;

    Vector3 dir;

    void Start()
    {
        dir = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f));
        // rotation masks which angles stay random; the default forward leaves only the z angle
        // nonzero.
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }
    
    void Update()
    {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
