/*
 * Setters that adjust the UI Text found in Start; they need Start to have run first. Position
 * setters change one axis of localPosition.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPrefabControl : MonoBehaviour {

	private Text text;
	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetFontSize(int size){
		text.fontSize = size;
	}

	public void SetAlpha(float alpha){
		// Color is a struct, so it is copied, edited and assigned back.
		Color c = text.color;
		c.a = alpha;
		text.color = c;
	}

	public void SetY(float y){
		Vector3 v = text.rectTransform.localPosition;
		v.y = y;
		text.rectTransform.localPosition = v;
	}
	public void SetX(float x){
		Vector3 v = text.rectTransform.localPosition;
		v.x = x;
		text.rectTransform.localPosition = v;
	}
}
