/*
 * Animates a popup open or closed after a delay with iTween tweens that call SetScale and SetAlpha
 * on this GameObject and ignore the time scale. Opening grows the scale from 0 to 1 and alpha from
 * 0 to 100, taking one second with elastic easing when bouncing and 0.3 seconds otherwise. Closing
 * grows the scale from 1 to 2 while alpha fades to 0.
 */
using UnityEngine;

public class ImagePopupControl : MonoBehaviour {

	bool isBounce;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OpenPopup(float delay,bool isBounce=false){
		Invoke("open",delay);
		this.isBounce = isBounce;
	}

	void open(){
		iTween.ValueTo(gameObject,iTween.Hash("from",new Vector3(0,0,1),"to",new Vector3(1,1,1),"time",(isBounce?1:.3f),"onupdate","SetScale","onupdatetarget",gameObject,"ignoretimescale",true,"easetype",isBounce?iTween.EaseType.easeOutElastic:iTween.EaseType.easeInQuint));
		iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",100,"time",.3f,"onupdate","SetAlpha","onupdatetarget",gameObject,"ignoretimescale",true,"easetype",iTween.EaseType.easeInQuint));
	}

	public void ClosePopup(float delay){
		Invoke("close",delay);
	}

	void close(){
		iTween.ValueTo(gameObject,iTween.Hash("from",new Vector3(1,1,1),"to",new Vector3(2,2,2),"time",.3f,"onupdate","SetScale","onupdatetarget",gameObject,"ignoretimescale",true));
		iTween.ValueTo(gameObject,iTween.Hash("from",100,"to",0,"time",.3f,"onupdate","SetAlpha","onupdatetarget",gameObject,"ignoretimescale",true));
	}

}
