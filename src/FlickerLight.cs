using UnityEngine;

/// <summary>
/// Flickers a Light.
/// </summary>
public class FlickerLight : MonoBehaviour
{
    // contols the iluminance at certain offset time between a sweep
    public AnimationCurve colorCurve;

    private Color originalColor;
    private float rndOffset; // where[0;1], when loop, we need a minor offset for smooth noise flickering

    protected static AnimationCurve makeRandomCurve()
    {
        AnimationCurve c = new AnimationCurve();
        for(float x = 0; x <= 1.0f; x += 0.1f)
        {
            float v = 1.0f - (Random.value * 0.3f - 0.15f);
            Debug.Log("Create key [" + x + "]=" + v);
            c.AddKey(new Keyframe(x, v));
        }
        return c;
    }

    public void Reset()
    {
        colorCurve = makeRandomCurve();
    }

    void Start()
    {
        this.originalColor = gameObject.GetComponent<Light>().color;
        this.rndOffset = Random.value;
    }

    void Update()
    {
       Light flickerSource = gameObject.GetComponent<Light>();
       // Scales the color captured at Start, not the current one, so the flicker does not
       // compound.
       flickerSource.color = originalColor * EvalWave();
    }

    private float oldX;

    private float EvalWave()
    {
        // One curve cycle per second. On each wrap a new random phase is drawn.
        float x = Time.time + this.rndOffset;
        x = x - Mathf.Floor(x);
        if(this.oldX > x)
        {
            this.rndOffset = Random.value;
        }
        float y = colorCurve.Evaluate(x);
        this.oldX = x;
        return y;
    }
}
