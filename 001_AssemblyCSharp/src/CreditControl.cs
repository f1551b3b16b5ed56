using UnityEngine;

public class CreditControl : MonoBehaviour {

	GameObject pnlCredit;

	public GameObject foreground;
	public GameObject logoEnd;
	public GameObject copyRight;

	float dur;
	float start;

	// Use this for initialization
	void Start () {
		// The first child is the credits panel, and it stays hidden until ShowScroll.
		pnlCredit=transform.GetChild(0).gameObject;
		pnlCredit.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// A 3 s fade-in, then a 4000-unit scroll over dur seconds, then the panel hides. With dur
		// 20, it ends 23 s after ShowScroll.
		if(Time.time-start<3){
			foreground.GetComponent<CanvasGroup>().alpha=Mathf.Lerp(0,1,(Time.time-start)/3);
		}else if(Time.time-(start+3)<dur){
			foreground.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,Mathf.Lerp(0,4000,(Time.time-(start+3))/dur));
		}else if(Time.time-(start+3)>dur){
			pnlCredit.SetActive(false);
		}else if(start>0){
		}
	}


	public void ShowScroll(float dur){
		pnlCredit.SetActive(true);
		start=Time.time;
		this.dur=dur;
		logoEnd.GetComponent<CanvasGroup>().alpha=0;
		copyRight.GetComponent<CanvasGroup>().alpha=0;
	}
}
