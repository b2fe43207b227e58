/*
 * Copies a slider's value into a label between prefix and suffix, rewriting only when the value
 * changes; lastValue starts at infinity so the first frame always writes. Whole-number sliders
 * show an integer; others are floored to one decimal, so 3.47 shows 3.4.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopySliderValue : MonoBehaviour {
    public Slider slider;
    public Text text;
    public string suffix;
    public string prefix;
    float lastValue = float.PositiveInfinity;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(slider.value != lastValue){
            
            text.text = prefix + (slider.wholeNumbers ? Mathf.FloorToInt(slider.value) : Mathf.Floor(slider.value * 10f) * 0.1f).ToString() + suffix;
            lastValue = slider.value;
        }
	}
}
