/*
 * Counts down effectDuration seconds from each enable, then stops the particle system with its
 * children and halts any CFX_Demo_Translate movement on the object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
    public float effectDuration = 2.5f;

    float timeLeft;

    void OnEnable()
    {
        // Reset on every enable so a reused effect runs its full duration again.
        timeLeft = effectDuration;
    }

    void Update()
    {
        if (timeLeft > 0)
        {
            timeLeft -= Time.deltaTime;
            // Fires once: timeLeft then stays at or below zero until the next enable.
            if (timeLeft <= 0)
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
