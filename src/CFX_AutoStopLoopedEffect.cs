using UnityEngine;

/// <summary>
/// Stops the particle system once after effectDuration, counting from each enable.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;

    float d;

    void OnEnable()
    {
        d = effectDuration;
    }

    void Update()
    {
        if (d > 0)
        {
            d -= Time.deltaTime;
            // Fires once: d then stays at or below zero until the next enable.
            if (d <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);
                CFX_Demo_Translate move = gameObject.GetComponent<CFX_Demo_Translate>();
                if (move != null)
                {
                    move.enabled = false;
                }
            }
        }
    }
}
