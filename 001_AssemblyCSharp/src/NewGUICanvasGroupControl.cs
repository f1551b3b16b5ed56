using UnityEngine;
using UnityEngine.UI;

public class NewGUICanvasGroupControl : MonoBehaviour {

	private CanvasGroup img;

	// Use this for initialization
	void Start () {
		img = GetComponent<CanvasGroup>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Takes alpha on a 0–100 scale, so 50 becomes 0.5. This needs Start to have run first.
	/// </summary>
	public void SetAlpha(float alpha){
		img.alpha = alpha / 100;
	}
}
