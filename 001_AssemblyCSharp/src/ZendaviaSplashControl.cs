/*
 * Fades the logo in over half a second, fades it out from 1.5 to 2 seconds, and at 2 seconds loads
 * the login scene if save data exists or the prologue scene otherwise.
 */
using UnityEngine;

public class ZendaviaSplashControl : MonoBehaviour {
	
	public GameObject logo;

	public GameObject logo1;

	public GameObject login;

	// Use this for initialization
	void Start () {
		logo.GetComponent<NewGUIImageControl>().SetAlpha(0);

		iTween.ValueTo(logo,iTween.Hash("from", 0f,"to",100f, "time", 0.5f,"onupdatetarget",logo,"onupdate","SetAlpha"));
		iTween.ValueTo(logo,iTween.Hash("from", 100f,"to",0f, "time", 0.5f,"delay",1.5f,"onupdatetarget",logo,"onupdate","SetAlpha"));

		Invoke("NextScene",2);

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ShowLogin(){
		login.SetActive(true);
	}

	public void NextScene(){
		if(SaveLoad.IsSaveDataExist())
		{
			Application.LoadLevel("login");
		}
		else
		{
			Application.LoadLevel("prologue");
		}
	}
}
