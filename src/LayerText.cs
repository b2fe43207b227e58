/*
 * Gives a UI Text shadow and highlight layers. Generate clones the Text twice, strips this
 * component from each copy, sets each copy's font and color, then parents both under this Text.
 * Update copies the main string into both whenever they differ, and enabling or disabling this
 * component toggles the copies too.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Text))]
public class LayerText : MonoBehaviour {
    public Font shadowFont;
    public Color shadowColor;
    public Font highlightFont;
    public Color highlightColor;
    Text text;
    Text shadowText; Text highlightText;
    
    // Use this for initialization
    void Start () {
		Generate();
    }
    [ContextMenu("Generate")]
    public void Generate(){
        text = GetComponent<Text>();
        // The null checks let Generate run again, for instance from the context menu, without
        // duplicating layers while the references are held.
        if(shadowText == null){
            shadowText = Instantiate(text, transform.parent);
            // The clone carries its own LayerText; removing it at once keeps that copy from
            // running Start and spawning more copies.
            DestroyImmediate(shadowText.GetComponent<LayerText>());
            shadowText.font = shadowFont;
            shadowText.color = shadowColor;
        }
        
        if(highlightText == null){
            highlightText = Instantiate(text, transform.parent);
            DestroyImmediate(highlightText.GetComponent<LayerText>());
            highlightText.font = highlightFont;
            highlightText.color = highlightColor;
        }
        
        var rect = GetComponent<RectTransform>();
        // As children, the copies follow this Text's RectTransform.
        shadowText.GetComponent<RectTransform>().SetParent(rect);
        highlightText.GetComponent<RectTransform>().SetParent(rect);
    }
	
	// Update is called once per frame
	void Update () {
        if(shadowText != null && shadowText.text != text.text){
            shadowText.text = text.text;
        }
        if(highlightText != null && highlightText.text != text.text){
            highlightText.text = text.text;
        }
	}

    private void OnEnable(){
        if(shadowText != null)
            shadowText.enabled = true;
        if(highlightText != null)
            highlightText.enabled = true;
    }
    private void OnDisable(){
        if(shadowText != null)
            shadowText.enabled = false;
        if(highlightText != null)
            highlightText.enabled = false;
    }
}
