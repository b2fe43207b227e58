/*
 * Builds one bookcase from prefabs: two side panels, floors + 1 horizontal boards, book shelves
 * and a back panel, sized from shelfLength, shelfDepth, floors and floorHeight. It then fits
 * boxCollider around the result. Prefab meshes are stretched through localScale using their mesh
 * bounds, so parts match any requested size. Every Generate call first clears existing children.
 */
using UnityEngine;

public class SingleShelfGenerator : MonoBehaviour {
    public Transform horizontalShelfPrefab;
    public Transform verticalShelfPrefab;
    public BookShelf bookShelfPrefab;
    public BoxCollider boxCollider;
    public bool generateOnStart;

    public float shelfLength = 5f;
    public float shelfDepth = 2f;

    public int floors = 4;
    public float floorHeight = 2f;

    public bool includeBetweenShelf = true;

	// Use this for initialization
	void Start () {
		if(generateOnStart)
            Generate();
	}

    [ContextMenu("Reset")]
    public void Reset(){
        int n = transform.childCount;
        for (int i = n - 1; i >= 0; i--){
            var child = transform.GetChild(i);
            child.SetParent(null);
            if(Application.isPlaying)
                Destroy(child.gameObject);
            else
                DestroyImmediate(child.gameObject);
            
        }
    }
    [ContextMenu("Generate")]
    public void Generate(){
        Reset();
        // The local origin is the case's horizontal center, so layout starts from the left edge at
        // -shelfLength / 2.
        Vector3 startPos = new Vector3(-shelfLength * 0.5f, 0, 0);

        var verticalMeshBounds = verticalShelfPrefab.GetComponent<MeshFilter>().sharedMesh.bounds;
        var horizontalMeshBounds = horizontalShelfPrefab.GetComponent<MeshFilter>().sharedMesh.bounds;
        float height = floorHeight * floors;

        var leftPanel = Instantiate(verticalShelfPrefab, transform);
        // Shifted inward by the panel mesh's half-width.
        leftPanel.localPosition = new Vector3(verticalMeshBounds.extents.x, 0, 0) + startPos;
        // Scale is wanted size over mesh size: height 8 with a mesh 2 tall gives a y scale of 4.
        leftPanel.localScale = new Vector3(1, height / verticalMeshBounds.size.y, shelfDepth / verticalMeshBounds.size.z);


        var rightPanel = Instantiate(verticalShelfPrefab, transform);
        rightPanel.localPosition = new Vector3(shelfLength - verticalMeshBounds.extents.x, 0, 0) + startPos;
        rightPanel.localScale = new Vector3(1, height / verticalMeshBounds.size.y, shelfDepth / verticalMeshBounds.size.z);
        
        // Using <= makes floors + 1 boards, one under each floor plus a top.
        for (int i = 0; i <= floors; i++)
        {
            var h = Instantiate(horizontalShelfPrefab, transform);
            h.localPosition = new Vector3(shelfLength * 0.5f, i * floorHeight, 0) + startPos;
            // Board width fills the gap between the two side panels.
            h.localScale = new Vector3((shelfLength - verticalMeshBounds.size.x * 2) / horizontalMeshBounds.size.x, 1,  shelfDepth / horizontalMeshBounds.size.z);

            if(i == floors){
                // The top board is lowered by its own thickness to stay within the total height.
                h.localPosition += new Vector3(0, -horizontalMeshBounds.size.y,0);
            }
            else{
                var bookShelf = Instantiate(bookShelfPrefab, transform);
                bookShelf.transform.localRotation = h.localRotation;
                // Each shelf space is the inner width by floorHeight; its depth is halved when a
                // back-facing twin fills the other half.
                bookShelf.shelfSize = new Vector3(shelfLength - verticalMeshBounds.size.x * 2, floorHeight,  shelfDepth * (includeBetweenShelf ? 0.5f : 1f));
                bookShelf.GenerateBooks();
                // The shelf is placed on top of the board, at its inner left end.
                bookShelf.transform.localPosition = h.localPosition + new Vector3(-shelfLength * 0.5f + verticalMeshBounds.size.x, horizontalMeshBounds.size.y, -horizontalMeshBounds.size.z);
                var frontBookShelf = bookShelf;
                if(includeBetweenShelf){
                    // A copy of the filled front shelf, turned 180 degrees and placed at the
                    // opposite inner end, so books face both sides.
                    bookShelf = Instantiate(bookShelf, transform);
                    bookShelf.transform.localRotation *= Quaternion.Euler(0,180f,0);
                    bookShelf.transform.localPosition = h.localPosition + new Vector3(shelfLength * 0.5f - verticalMeshBounds.size.x, horizontalMeshBounds.size.y, horizontalMeshBounds.size.z);
                    bookShelf.transform.SetParent(h);
                }                
                // Shelves are parented to the board so they follow the tilt applied just after.
                frontBookShelf.transform.SetParent(h);
            }
            
            // Only the inner boards tilt; the base and top stay level.
            if(i != 0 && i != floors){
                // Tilt shrinks for longer cases: the multiplier is 1 at length 5 or less, 0.75 at
                // 12.5, and 0.5 at 20 or more.
                float rotMagnitudeMultiplier = Mathf.Lerp(1, 0.5f, Mathf.InverseLerp(5f, 20f, shelfLength));
                h.localRotation = Quaternion.Euler(Random.Range(-5f, 5f) * rotMagnitudeMultiplier, Random.Range(-5f, 5f) * rotMagnitudeMultiplier, Random.Range(-2f, 2f) * rotMagnitudeMultiplier);
            }
            
            
            
        }
        var backPanel = Instantiate(verticalShelfPrefab, transform);
        backPanel.localPosition = new Vector3(shelfLength * 0.5f,  horizontalMeshBounds.size.y, 0) + startPos;
        // The back panel spans between the base and top boards and across the inner width; the
        // 90-degree turn makes its z scale run along the case's length.
        backPanel.localScale = new Vector3(1, (height - horizontalMeshBounds.size.y * 2) / verticalMeshBounds.size.y, (shelfLength - verticalMeshBounds.size.x * 2) / verticalMeshBounds.size.z);

        backPanel.rotation *= Quaternion.Euler(0,90,0);

        // The collider covers the whole case and is centered half its height up, since the case
        // starts at y 0.
        boxCollider.size = new Vector3(shelfLength, floorHeight * floors, shelfDepth);
        boxCollider.center = new Vector3(0, boxCollider.size.y * 0.5f, 0);

    }

}
