/*
 * Explodes when its block is destroyed, clearing nearby grid blocks.
 */
using UnityEngine;

public class Tnt : MonoBehaviour {
    bool detonated = false;

    public void DestroyEffect()
    {
        if (detonated)
        {
            return;
        }
        // Set first because DestroyInRadius reaches this block's own cell and sends DestroyEffect
        // to it again.
        detonated = true;
        EffectManager.Instance.Explode(transform.position);
        Grid.Instance.DestroyInRadius(transform.position,4);
    }
}
