/*
 * Singly linked stack node; GetLeaf follows next recursively to the last node.
 */
using UnityEngine;

public class Stacker : MonoBehaviour {
    public Stacker next;
    public int stackCount;

	public Stacker GetLeaf () {
        if(next == null) return this;

        return next.GetLeaf();
	}
}
