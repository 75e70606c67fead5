/*
 * Modulates a UI Graphic's color each frame by looping an AnimationCurve over duration seconds,
 * scaling alpha, RGB brightness or both from the color captured at Start. With noisy set, the loop
 * gets a fresh random phase offset whenever it wraps, so successive cycles start at different
 * points of the curve.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlickerGUI : MonoBehaviour
{
    public AnimationCurve colorCurve;
    public bool alpha = true;
    public bool bright = false;
    public float duration = 1.0f;

    private Color originalColor;
    private float rndOffset; // where[0;1], when loop, we need a minor offset for smooth noise flickering, if noisy = true
    public bool noisy;
    private float oldX;

    protected static AnimationCurve makeRandomCurve()
    {
        AnimationCurve c = new AnimationCurve();
        // Places keys at x = 0, 0.1, 0.2 and so on, each with value 1 - (r·0.3 - 0.15) for a
        // random r in [0,1], which keeps every value between 0.85 and 1.15.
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
        this.originalColor = gameObject.GetComponent<Graphic>().color;
        if(this.noisy)
        {
            this.rndOffset = Random.value;
        } else
        {
            this.rndOffset = 0;
        }
    }

    void Update()
    {
        Graphic hdrGraphic = gameObject.GetComponent<Graphic>();
        // Starting each frame from the cached original keeps the multiplications from compounding
        // across frames.
        Color hdrColor = new Color(this.originalColor.r, this.originalColor.g, this.originalColor.b, this.originalColor.a);

        float val = this.EvalWave();
        if(this.alpha)
        {
            hdrColor.a *= val;
        }
        if(this.bright)
        {
            hdrColor.r *= val;
            hdrColor.g *= val;
            hdrColor.b *= val;
        }

        hdrGraphic.color = hdrColor;
  
    }

    private float EvalWave()
    {
        // x is the fractional loop position: time 2.5, duration 1 and offset 0.3 give 2.8, so x =
        // 0.8. When x falls below the previous frame's value, the loop has wrapped.
        float x = (Time.time / this.duration) + this.rndOffset;
        x = x - Mathf.Floor(x);
        if(this.noisy && this.oldX > x)
        {
            this.rndOffset = Random.value;
        }
        float y = colorCurve.Evaluate(x);
        this.oldX = x;
        return y;
    }
}
