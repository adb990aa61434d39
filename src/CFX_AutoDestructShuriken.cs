/*
 * Polls its particle system twice a second and, once nothing is alive, either hides the object or
 * destroys it.
 */
using UnityEngine;
using System.Collections;

// Simple script that check if a ParticleSystem is alive and destroy the associated GameObject otherwise
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour

{
    public bool OnlyDeactivate;


    void OnEnable()
    {
        // Runs on every enable, so a deactivated, reused effect resumes polling.
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();

        while (ps != null)
        {
            yield return new WaitForSeconds(0.5f);
            // The true argument also counts particles in child systems.
            if (!ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    gameObject.SetActive(false);
                }
                else
                    GameObject.Destroy(gameObject);

                break;
            }
        }
    }
}
