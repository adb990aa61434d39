/*
 * Counts colliders overlapping this trigger; while any remain, the sprite fades from minAlpha
 * toward maxAlpha and, after MaxTouchTime seconds of continuous contact, sets GameOver and
 * disables itself. Losing all contact resets the alpha to minAlpha.
 */
using UnityEngine;

public class DangerZone : MonoBehaviour {
    public int collidedCount;

    private SpriteRenderer Renderer;

    public float MaxTouchTime = 3.0f;
    public float minAlpha = 0.2f;
    public float maxAlpha = 1.0f;

    float startTouching;
    float stopTouching;

    void Start()
    {
        Renderer = GetComponent<SpriteRenderer>();
    }


    void Update () {
        if (collidedCount > 0)
        {
            Color c = Renderer.color;
            // Linear ramp from contact start: with 0.2, 1.0 and 3 seconds, alpha is 0.2 + 0.8 *
            // 1.5 / 3 = 0.6 after 1.5 seconds.
            c.a = minAlpha + (maxAlpha - minAlpha) * (Time.time - startTouching) / MaxTouchTime;
            Renderer.color = c;
            if (Time.time - startTouching > MaxTouchTime)
            {
                GameManager.Instance.GameOver = true;
                this.enabled = false;
            }
        }
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the first overlap starts the clock, so extra colliders don't restart it.
        if (collidedCount==0)
        {
            startTouching = Time.time;
        }
        collidedCount++;
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        collidedCount--;
        if (collidedCount <= 0)
        {
            Color c = Renderer.color;
            c.a = minAlpha;
            Renderer.color = c;
            stopTouching = Time.time;
        }
        if (collidedCount < 0)
        {
            Debug.Log("collided count < 0");
            collidedCount = 0;
        }
    }
}
