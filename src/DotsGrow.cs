/*
 * Grows a row of dots in the attached Text by one each real-time second and wraps at maxDots, so
 * with 40 it counts 1 to 39, then 0. Real-time waits keep it running while Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DotsGrow : MonoBehaviour {
    Text text;
    int dots;
    public int maxDots = 40;
	// Use this for initialization
	IEnumerator Start () {
        text = GetComponent<Text>();
        var s = new System.Text.StringBuilder();
        while(true){
            yield return new WaitForSecondsRealtime(1f);
            dots++;
            dots = dots % maxDots;
            s.Length = 0;
            for (int i = 0; i < dots; i++){
                s.Append(".");
            }
            text.text = s.ToString();
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
