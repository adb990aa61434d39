/*
 * Scene-wide singleton that spawns a particle prefab at a position and plays the matching sound on
 * its own audio source.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {
    public static EffectManager Instance;

    public GameObject PoofPrefab;
    public GameObject ExplosionPrefab;
    public AudioClip PoofSound;
    public AudioClip ExplosionSound;
    public AudioSource Source;
    public AudioSource ExplosionSource;

    void Start()
    {
        Instance = this;
    }

    public void Poof(Vector3 pos)
    {
        Instantiate(PoofPrefab, pos, Quaternion.identity);
        // Play restarts a source, so a new poof cuts off the previous poof sound but not an
        // explosion, which uses ExplosionSource.
        Source.clip = PoofSound;
        Source.Play();
    }

    public void Explode(Vector3 pos)
    {
        Instantiate(ExplosionPrefab, pos, Quaternion.identity);
        ExplosionSource.clip = ExplosionSound;
        ExplosionSource.Play();
    }
}
