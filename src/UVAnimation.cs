/*
 * Scrolls texture offsets with elapsed time, either on this object's renderer material (swapping
 * the U and V speeds for a secondary map) or on an assigned material.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour
{
    public Material material;
    Renderer rend;
    public float scrollSpeedU = 0.1F;
    public float scrollSpeedV = 0.1F;
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        if (material == null)
        {
            rend.material.mainTextureOffset = new Vector2(Time.time * scrollSpeedU, Time.time * scrollSpeedV);
            if (rend.material.HasProperty("_SecondaryMap"))
                rend.material.SetTextureOffset("_SecondaryMap", new Vector2(Time.time * scrollSpeedV, Time.time * scrollSpeedU));
        }
        else
        {
            // The modulo wraps offsets below 1, e.g. time 12 at speed 0.1 gives 1.2, then 0.2.
            material.SetTextureOffset("_MainTex", new Vector2((Time.time * scrollSpeedU) % 1, (Time.time * scrollSpeedV) % 1));
        }
    }
}
