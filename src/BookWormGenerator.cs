/*
 * Scatters bookworm prefabs onto ground and building surfaces by casting rays straight down from
 * random points in a square of half-width extents. The first startNoisyWormsCount slots are marked
 * as noise makers. Four times a second Update recounts how many listed worms are still making
 * noise and stores the count in noiseMakerCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookWormGenerator : MonoBehaviour
{
    public Transform[] bookwormPrefabs;

    public float extents = 800;
    public float maxHeight = 500;
    public int bookwormCount;
    public int maxTries;
    public LayerMask buildingGroundLayerMask;

    public List<Bookworm> bookworms;

    public int startNoisyWormsCount = 5;
    public int noiseMakerCount;
    float nextNoiseMakerCheck;

    void Start()
    {
        
    }

    void Update()
    {
        if (Time.time > nextNoiseMakerCheck)
        {
            // Limits the recount to once every 0.25 seconds.
            nextNoiseMakerCheck = Time.time + 0.25f;

            noiseMakerCount = 0;
            for (int i = 0; i < bookworms.Count; i++)
            {
                var b = bookworms[i];

                // Worms that were destroyed stay in the list, and the check against null skips
                // them.
                if (b != null && b.noiseMaking)
                {
                    noiseMakerCount++;
                }                
            }
        }
    }

    [ContextMenu("Reset")]
    public void Reset()
    {
        int total = transform.childCount;

        // Goes backwards for the same reason as in BookShelf.Reset: SetParent(null) shortens the
        // child list.
        for (int i = total - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i);
            child.SetParent(null);

            if (Application.isPlaying)
            {
                Destroy(child.gameObject);
            }
            else
            {
                DestroyImmediate(child.gameObject);
            }
        }
    }

    [ContextMenu("Generate")]
    public void Generate()
    {
        for (int i = 0; i < bookwormCount; i++)
        {
            int tries = 0;
            // Each worm gets up to maxTries random samples. If all of them fail, that worm is
            // skipped, so fewer than bookwormCount worms can appear.
            while (tries < maxTries)
            {
                tries++;
                Vector3 p = new Vector3(Random.Range(-extents, extents), maxHeight, Random.Range(-extents, extents));

                // A sample point that already sits inside geometry within radius 2 is rejected.
                if (Physics.CheckSphere(p, 2, buildingGroundLayerMask))
                {
                    continue;
                }
                else
                {
                    // The ray starts at y = maxHeight and runs for maxHeight, so it reaches down
                    // to world y = 0.
                    if (Physics.Raycast(p, Vector3.down, out var hit, maxHeight, buildingGroundLayerMask))
                    {
                        p = hit.point;
                        var worm = Instantiate(bookwormPrefabs[Random.Range(0, bookwormPrefabs.Length)], p, Quaternion.Euler(0, Random.value * 360f, 0), transform);
                        var b = worm.GetComponent<Bookworm>();
                        // i counts slots, not successful spawns. If any of the first slots fail,
                        // fewer than startNoisyWormsCount worms end up noisy.
                        if (i < startNoisyWormsCount)
                        {
                            b.noiseMaking = true;
                            b.noiseMaker.SetActive(true);
                        }
                        bookworms.Add(b);
                        break;
                    }
                }
            }
        }

        LevelController.instance.ShowInstructionText("Look for the faint ripples of\nsoundwaves in the air to\nfind the noisy bookworms.");
    }
}
