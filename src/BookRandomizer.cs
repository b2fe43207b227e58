/*
 * Gives one book a random physical size and random shader colors, and runs in the editor as well
 * as in play mode. For size it picks target dimensions between minSize and maxSize and turns them
 * into a local scale by dividing by the mesh's bounds. The colors and noise offset are kept in
 * serialized fields and written to the renderer through one static MaterialPropertyBlock shared by
 * every instance, which is refilled before each SetPropertyBlock call. Start either rolls new
 * values or re-applies the stored ones.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BookRandomizer : MonoBehaviour
{
    public MeshRenderer myMeshRenderer;
    public MeshFilter myMeshFilter;

    public bool shouldRandomizeOnStart = true;

    [Space]
    public bool randomizeSize;
    public Vector3 minSize;
    public Vector3 maxSize;
    public Vector3 randSize;

    [Space]
    public bool randomizeShader;
    public Color fadeColor;

    static MaterialPropertyBlock propertyBlock = null;
    bool propertyBlockApplied;

    public Color color;
    public Color insideColor;
    public float noiseOffset;

    [ExecuteInEditMode]
    void Awake()
    {

    }

    void Start()
    {
        // BookShelf sets this to false after placing a book, so the book keeps its saved size and
        // colors instead of rolling them again.
        if (shouldRandomizeOnStart)
        {
            Randomize();
        } else
        {
            ApplyPropertyBlock();
        }        
    }

    [ContextMenu("Randomize")]
    public void Randomize()
    {
        if (randomizeSize)
        {
            randSize.x = Random.Range(minSize.x, maxSize.x);
            randSize.y = Random.Range(minSize.y, maxSize.y);
            randSize.z = Random.Range(minSize.z, maxSize.z);

            var meshBounds = myMeshFilter.sharedMesh.bounds;
            // Scale is the target size divided by the mesh size: a randSize.x of 0.04 on a mesh 2
            // units wide gives a scale.x of 0.02.
            transform.localScale = new Vector3(randSize.x / meshBounds.size.x, randSize.y / meshBounds.size.y, randSize.z / meshBounds.size.z);
        }

        if (randomizeShader)
        {
            color = Random.ColorHSV(0, 1, 0, 0.25f, 0.2f, 0.7f);
            // A pale, low-saturation color is blended 25 to 75 percent toward fadeColor.
            color = Color.Lerp(color, fadeColor, Random.Range(0.25f, 0.75f));

            insideColor = Random.ColorHSV(0, 52/255f, 0, 0.3f, 0.3f, 0.8f);
            noiseOffset = Random.value * 1000;


            // Clearing the flag stops ApplyPropertyBlock from returning early, so the new colors
            // reach the renderer.
            propertyBlockApplied = false;
            ApplyPropertyBlock();
        }
    }

    public void ApplyPropertyBlock()
    {
        // Applies once per instance; only Randomize clears the flag, so that its new colors are
        // pushed again.
        if (propertyBlockApplied)
        {
            return;
        }

        propertyBlockApplied = true;
        if (propertyBlock == null)
        {
            // Created lazily on first use and then shared. Every field is set again on each call,
            // so values from one book never carry over to the next.
            propertyBlock = new MaterialPropertyBlock();
        }                

        propertyBlock.SetColor("_Color", color);
        propertyBlock.SetColor("_InsideColor", insideColor);
        propertyBlock.SetFloat("_NoiseOffset", noiseOffset);        

        myMeshRenderer.SetPropertyBlock(propertyBlock);        
    }
}
