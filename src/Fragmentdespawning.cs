using UnityEngine;

/// <summary>
/// Shrinks a spawned fragment to zero over timeToDisappear seconds, then destroys it.
/// </summary>
public class Fragmentdespawning : MonoBehaviour
{
    public float timeToDisappear = 2f;


    private float startTime;
    private Vector3 startScale;

    private void Awake()
    {
        startTime = Time.time;
        startScale = transform.localScale;
    }

    private void Update()
    {
        // InverseLerp clamps to 0..1, so t is 0 at spawn and 1 once timeToDisappear has passed; it
        // gives 0 for a zero duration, so the time itself decides the destroy.
        float t = Mathf.InverseLerp(startTime, startTime + timeToDisappear, Time.time);

        if (Time.time >= startTime + timeToDisappear)
        {
            Destroy(gameObject);
            return;
        }
        // Linear shrink, e.g. with 2 s at 0.5 s the scale is 75% of the start scale.
        transform.localScale = startScale * (1 - t);
    }
}
