/*
 * On Start, gives the worm's skinned mesh a random set of colors.
 */
using UnityEngine;

public class BookwormRandomizer : MonoBehaviour
{
    public SkinnedMeshRenderer skinnedMeshRenderer;

    void Start()
    {
        Randomize();
    }

    void Update()
    {
        
    }

    [ContextMenu("Randomize")]
    public void Randomize()
    {
        // Reading .material gives this renderer its own material copy, so each worm's colors stay
        // separate.
        var material = skinnedMeshRenderer.material;
        // The base color can take any hue but stays pale, with saturation up to 0.25 and full
        // brightness.
        material.SetColor("_Color", Random.ColorHSV(h0: 0, h1: 1, s0: 0, s1: 0.25f, v0: 1, v1: 1));
        material.SetColor("_EmissionColor", Random.ColorHSV(h0: 0, h1: 1, s0: 0.5f, s1: 1, v0: 1, v1: 1));
        material.SetColor("_Tint1r", Random.ColorHSV(h0: 0, h1: 1, s0: 0.2f, s1: 1, v0: 0.5f, v1: 1));
        material.SetColor("_Tint1g", Random.ColorHSV(h0: 0, h1: 1, s0: 0.2f, s1: 1, v0: 0.5f, v1: 1));
        material.SetColor("_Tint2r", Random.ColorHSV(h0: 0, h1: 1, s0: 0, s1: 1, v0: 0.25f, v1: 1));
    }
}
