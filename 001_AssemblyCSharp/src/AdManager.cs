/*
 * Initializes the ads service on wake and shows an ad on request, sending the outcome to a menu or
 * battle controller on the same GameObject according to tipe. With tipe 0, a finished ad adds 300
 * coins, shows an alert and advances the ads achievement, while any other outcome only hides the
 * loading indicator. With tipe 1, a finished ad continues the battle, and a skipped or failed ad,
 * or no ad being ready, reports the continue as failed.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class AdManager : MonoBehaviour {

	public int tipe;

	[SerializeField] string gameID = "YOUR_UNITY_ADS_GAME_ID";

	void Awake () {
		Advertisement.Initialize (gameID, true);
	}

	/// <summary>
	/// Shows an ad if one is ready
	/// </summary>
	/// <param name="zone">Zone (default: "")</param>
	public void ShowAd (string zone="") {
		// An empty zone becomes null, which Unity Ads takes as the default placement.
		if (string.Equals (zone, string.Empty)) {
			zone = null;
		}

		ShowOptions options = new ShowOptions ();
		options.resultCallback = AdCallbackhandler;

		if (Advertisement.IsReady ()) {
			Advertisement.Show (zone, options);
		}else{
			if(tipe==0){
				GetComponent<MainMenuControl>().HideLoadinScore();
				GetComponent<MainMenuControl>().ShowAlert(2,"Ad is unavailable, check your connection");
			}else if(tipe==1){
				GetComponent<BattleSceneControl>().ContinueFailed();
			}
		}
	}

	void AdCallbackhandler(ShowResult result) {
		switch (result) {
			case ShowResult.Finished:
				if(tipe==0){
					PlayerData.current.coin+=300;
					GetComponent<MainMenuControl>().HideLoadinScore();
					GetComponent<MainMenuControl>().ShowAlert(2,LocalizationText.GetText("lblYouGot")+" 300 G");
					GetComponent<MainMenuControl>().achivMgr.AddProgress(Achievement.AchievType.ads,null);
				}else if(tipe==1){
					GetComponent<BattleSceneControl>().Continue();
				}
				break;
			case ShowResult.Skipped:
				if(tipe==0){
					GetComponent<MainMenuControl>().HideLoadinScore();
				}else if(tipe==1){
					GetComponent<BattleSceneControl>().ContinueFailed();
				}
				Debug.Log ("Ad skipped. Son, I am dissapointed in you");
				break;
			case ShowResult.Failed:
				if(tipe==0){
					GetComponent<MainMenuControl>().HideLoadinScore();
				}else if(tipe==1){
					GetComponent<BattleSceneControl>().ContinueFailed();
				}
				Debug.Log ("I swear this has never happened to me before");
				break;
		}
	}

	IEnumerator WaitForAd() {
		// Freezes game time while an ad shows and restores the saved scale after; the first yield
		// gives the ad a frame to start before isShowing is polled.
		float currentTimeScale = Time.timeScale;
		Time.timeScale = 0f;
		
		yield return null;
		
		while (Advertisement.isShowing)
			yield return null;
		
		Time.timeScale = currentTimeScale;		
	}
}
