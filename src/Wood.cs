/*
 * Credits wood to the GameManager when its block is destroyed through the DestroyEffect message.
 */
using UnityEngine;

public class Wood : MonoBehaviour {

    public void DestroyEffect()
    {
        GameManager.Instance.AddWood();
    }
}
