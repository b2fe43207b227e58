/*
 * Scatters up to maxBuildings shelf blocks at random spots within ±maxExtent by instantiating
 * blockPrefab as children and calling Generate on each. Each building gets up to maxTries random
 * attempts, and an attempt either places a block and breaks out or is thrown away. With
 * shouldStack, a box is cast down from high above to find the ground or an existing block; on a
 * block, the new one goes on top of the highest block in that Stacker chain and is linked to it.
 * Without stacking, a block is placed only where a margin-padded box overlaps nothing on
 * buildingLayerMask.
 */
using UnityEngine;

public class CityGenerator : MonoBehaviour {
    public SingleShelfGenerator blockPrefab;
    public LayerMask buildingLayerMask;
    public bool generateOnStart;
    public LayerMask buildingGroundLayerMask;

    public bool resetOnGenerate;
    public int maxBuildings = 20;
    public int maxTries = 32;
    public float maxLength = 20f;
    public float minLength = 5f;
    public float minDepth = 4f;
    public float maxDepth = 6f;
    public float maxExtent = 100;
    public int maxFloors = 10;
    public int minFloors = 3;
    public float minFloorHeight = 2.5f;
    public float maxfloorHeight = 3f;
    public float margin = 5f;

    public bool shouldStack = true;
    public float maxStackHeight = 30f;
	// Use this for initialization
	public void Start () {
		if(generateOnStart){
            Generate();
        }
	}
    
    /// <summary>
    /// Detaches and destroys every child, walking from the last index down so removals never shift
    /// children still to visit. Detaching takes each child out of the hierarchy at once, even
    /// though Destroy only finishes at frame end. DestroyImmediate is used outside play mode, where
    /// Destroy is not allowed.
    /// </summary>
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
    void Generate(){
        if(resetOnGenerate) Reset();
        var startTime = Time.realtimeSinceStartup;
        for (int i = 0; i < maxBuildings; i++)
        {
            int tries = 0;
            while(tries < maxTries){
                tries++;
                // Integer Random.Range excludes its maximum, so maxFloors + 1 lets maxFloors
                // itself be drawn; the float ranges below are inclusive.
                int floors = Random.Range(minFloors, maxFloors + 1);
                float floorHeight = Random.Range(minFloorHeight, maxfloorHeight);
                float length = Random.Range(minLength, maxLength);
                float depth = Random.Range(minDepth, maxDepth);
                // For example, 4 floors at 2.5 gives a height of 10.
                float height = floorHeight * floors;
                
                
                // Yaw is snapped to 0, 90, 180 or 270 degrees.
                var rot = Quaternion.Euler(0, Random.Range(0,4)* 90f, 0);
                var pos = new Vector3(Random.Range(-maxExtent, maxExtent), 0, Random.Range(-maxExtent, maxExtent));
                // The box center sits halfway up the building, scaled by this transform's y scale
                // to match the scaled box extents.
                var center = pos + Vector3.up * height * 0.5f * transform.localScale.y;
                // Half-extents, as BoxCast and CheckBox expect.
                var size = new Vector3(length, height, depth) * 0.5f;
                
                if(shouldStack){
                    RaycastHit hitInfo;
                    // The cast starts 1000 units above the center and travels 1000 units down,
                    // with the box grown by margin on each side and scaled by this transform. If
                    // it hits nothing, the attempt ends without placing anything and the loop
                    // draws again.
                    if (Physics.BoxCast(center + Vector3.up * 1000f, Vector3.Scale(size + Vector3.one * margin,  transform.localScale), Vector3.down, out hitInfo, rot, 1000f, 
                            buildingGroundLayerMask)){

                            // Attempts that land at or above maxStackHeight are rejected.
                            if(hitInfo.point.y >= maxStackHeight){
                                continue;
                            }
                            pos.y = hitInfo.point.y;
                            var layer = hitInfo.collider.gameObject.layer;
                            Stacker parentStacker = null;
                            // Hits on layer 14 reject the attempt, and hits on layer 12 are
                            // stacked onto. Any other layer places the block at the hit height set
                            // above.
                            if(layer == 14){
                                continue;
                            }
                            else if(layer == 12){
                                var stacker = hitInfo.collider.GetComponent<Stacker>();
                                // GetLeaf follows the chain, so the new block goes on the top
                                // block even when the cast hit a lower one.
                                parentStacker = stacker.GetLeaf();
                                var singleShelf = parentStacker.GetComponent<SingleShelfGenerator>();
                                var tran = parentStacker.transform;
                                // The new block sits on top of the leaf, floorHeight × floors up
                                // in its local space (for example 2 × 4 = 8), shifted sideways by
                                // up to a third of its length.
                                pos = tran.TransformPoint(Vector3.up * singleShelf.floorHeight * singleShelf.floors + Vector3.right * Random.Range(-0.33f,0.33f) * singleShelf.shelfLength);
                                length = singleShelf.shelfLength * Random.Range(0.25f, 1.2f);
                                // Short tops are redrawn: on a 5-long base, a draw of 0.25 gives
                                // 1.25, which is under 2, so the length is redrawn between 5 and
                                // 10.
                                if(length < 2f){
                                    length = singleShelf.shelfLength * Random.Range(1f, 2f);
                                }
                                // Rotation follows the hit object with a small random tilt and
                                // yaw, then is flipped 180 degrees half the time.
                                rot = hitInfo.transform.rotation * Quaternion.Euler(Random.Range(-5f, 5f), Random.Range(-15f, 15f), Random.Range(-5f, 5f));
                                rot *= Quaternion.Euler(0, Random.Range(0,2) * 180f, 0);
                            }
                            // Checked again because stacking moved pos up to the leaf's top.
                            if(pos.y >= maxStackHeight)
                                continue;

                            var instance = Instantiate(blockPrefab, transform);
                            // The new block becomes the leaf's next, one level deeper in the stack
                            // count.
                            if(parentStacker != null){
                                var newStacker = instance.GetComponent<Stacker>();
                                parentStacker.next = newStacker;
                                newStacker.stackCount = parentStacker.stackCount + 1;
                            }
                            // The dimensions must be set before Generate, which rebuilds the shelf
                            // from them.
                            instance.floors = floors;
                            instance.floorHeight = floorHeight;
                            instance.shelfDepth = depth;
                            instance.shelfLength = length;
                            instance.transform.position = pos;
                            instance.transform.localRotation = rot;
                            instance.Generate();
                            break;
                    }
                }
                else{
                    // Without stacking, the attempt is rejected if the margin-padded box overlaps
                    // anything on buildingLayerMask.
                    var overlaps = Physics.CheckBox(center, Vector3.Scale(size + Vector3.one * margin,  transform.localScale), rot, buildingLayerMask);
                    if(!overlaps){
                        var instance = Instantiate(blockPrefab, transform);
                        instance.floors = floors;
                        instance.floorHeight = floorHeight;
                        instance.shelfDepth = depth;
                        instance.shelfLength = length;
                        instance.transform.position = pos;
                        // The z tilt range is zero, so only a slight x tilt and up to 15 degrees
                        // of yaw are added.
                        rot *= Quaternion.Euler(Random.Range(-2f, 2f), Random.Range(-15f,15f), Random.Range(0f, 0f));
                        // Sinks the block 0.1 units below pos in parent space.
                        instance.transform.localPosition += Vector3.down * 0.1f;
                        instance.transform.localRotation = rot;
                        instance.Generate();
                        break;
                    }
                }
                
            }
            
            
        }
        // Generation time in real seconds, logged to the console.
        var elapsed = Time.realtimeSinceStartup - startTime;
        Debug.Log("elapsed: " + elapsed);
    }
}
