/*
 * Picks a random travel direction at start and moves the object along it every frame.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
    public float speed = 30;
    public Vector3 baseDir = Vector3.zero;
    public Vector3 axis = Vector3.forward;

    public bool gravity = false;

    Vector3 dir;

    void Start()
    {
        // All three components are non-negative before normalizing; scaling by axis keeps only the
        // chosen axes, so the default forward leaves just z, between 0 and 1.
        dir = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f)).normalized;
        dir.Scale(axis);
        dir += baseDir;
    }

    void Update()
    {
        transform.Translate(dir * speed * Time.deltaTime);
        if (gravity)
        {
            transform.Translate(Physics.gravity * Time.deltaTime);
        }
    }
}
