/*
 * Fills the shelf along its local x axis with instantiated book prefabs and gives each book a
 * fixed random size. It then stretches every book's x position and width so the row spans
 * shelfSize.x. The static list collects only the books placed in the current run and is cleared at
 * the end. Reset deletes every child.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

[SuppressMessage("ReSharper", "CoVariantArrayConversion")]
[SuppressMessage("ReSharper", "UseIndexFromEndExpression")]
[System.Serializable]
public class BookShelf : MonoBehaviour
{
    public BookRandomizer[] bookPrefabs;

    public Vector3 shelfSize;

    public Vector3 minBookSize;
    public Vector3 maxBookSize;

    static List<Transform> bookTransforms = new List<Transform>();

    [ContextMenu("Reset")]
    public void Reset()
    {
        int total = transform.childCount;

        // The loop runs backwards because SetParent(null) removes the child from the list, and
        // going from the end keeps the remaining indices valid.
        for (int i = total-1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            child.SetParent(null);

            if (Application.isPlaying)
            {
                // Destroy is deferred in play mode, while in edit mode the object has to be
                // removed with DestroyImmediate.
                Destroy(child.gameObject);
            }
            else
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }

    [ContextMenu("ChildCount")]
    public void ChildCount()
    {
        Debug.Log(transform.childCount);
    }
    
    [ContextMenu("Generate Books")]
    public void GenerateBooks()
    {
        float pos = 0;

        while (pos < shelfSize.x)
        {
            Vector3 bookSize = new Vector3(Random.Range(minBookSize.x,maxBookSize.x), Random.Range(minBookSize.y, maxBookSize.y), Random.Range(minBookSize.z, maxBookSize.z));
            // Stops before any book would cross the shelf's end.
            if (pos + bookSize.x >= shelfSize.x)
            { 
                break;
            }

            // About one slot in ten stays empty, but pos still advances past it, which leaves
            // gaps.
            if (Random.value < 0.9f)
            {
                var source = bookPrefabs[Random.Range(0,bookPrefabs.Length)];
                var book = Instantiate(source, transform);

                // Setting min and max to the same size makes Randomize pick exactly bookSize.
                book.minSize = bookSize;
                book.maxSize = bookSize;
                book.Randomize();

                book.shouldRandomizeOnStart = false;

                // The book is centered on its slot in x and rests on the base in y. Its z is
                // centered at half its depth, shifted by up to 10 percent.
                book.transform.localPosition = new Vector3(pos + book.randSize.x * 0.5f, book.randSize.y*0.5f, book.randSize.z * (0.5f + Random.Range(-0.1f, 0.1f)));

                book.transform.localRotation = Quaternion.LookRotation(Vector3.forward);

                if (Random.value < 0.5f)
                {
                    // Half of the books are turned upside down by rolling them 180 degrees about
                    // their forward axis.
                    book.transform.localRotation *= Quaternion.Euler(0, 0, 180);
                }

                bookTransforms.Add(book.transform);
            }
            
            // Each step advances by 90 to 100 percent of the width, so neighbouring books can
            // overlap slightly.
            pos += bookSize.x * Random.Range(0.9f,1);
        }

        // For example, a shelf 1.0 long whose fill stopped at pos 0.9 gives a scaleRate of about
        // 1.11. Positions and widths are then stretched by that factor to reach the end.
        var scaleRate = shelfSize.x / pos;

        for(int i = 0; i < bookTransforms.Count; i++)
        {
            var book = bookTransforms[i];

            var p = book.localPosition;
            p.x *= scaleRate;
            book.localPosition = p;

            var s = book.localScale;
            s.x *= scaleRate;
            book.localScale = s;
        }

        bookTransforms.Clear();
    }
}
