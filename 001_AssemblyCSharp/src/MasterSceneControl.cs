/*
 * Runs scene changes: a full-screen curtain faded by iTween through SetAlpha on a 0–100 scale, a
 * loading indicator shown and hidden, and scenes loaded additively in the background. Prepare must
 * run first, because it resets the preload table and, outside battle and SKILLS scenes, finds the
 * curtain and loading objects the show and hide methods use. A preloaded scene is expected to have
 * a root object named after the scene, with its content as the first child. OpenPreLoadedScene
 * activates that child and deactivates the current scene's.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;
using System;
using UnityEngine.UI;

public class MasterSceneControl : MonoBehaviour {
	private GameObject curtain;
	private GameObject loading;

	/// <summary>
	/// Keyed by scene name, holding the loads this component started so PreLoadScene does not start
	/// one twice.
	/// </summary>
	private Dictionary<string, AsyncOperation> preloadedLevels;

	private string currLevel;

	public void Prepare(string name){
		// Sets the game clock back to normal speed.
		Time.timeScale = 1;
		this.currLevel = name;

		preloadedLevels = new Dictionary<string, AsyncOperation>();

		// For battle and any name containing SKILLS, curtain and loading stay unset, so the
		// curtain and loading methods cannot be used there.
		if(name != "battle" && !name.Contains("SKILLS")){
		    // Expects CanvasOverlay to have the curtain as child 0 and the loading object as child
		    // 1.
		    curtain = GameObject.Find ("CanvasOverlay").transform.GetChild (0).gameObject;
		    loading = GameObject.Find ("CanvasOverlay").transform.GetChild (1).gameObject;

			HideLoading();
		}
	}

	public void ShowLoading(){
		loading.SetActive (true);
	}

	public void HideLoading(){
		iTween.Stop (curtain);
		// Starts from the curtain's current alpha times 100 to match the SetAlpha scale; an alpha
		// of 0.6 starts the tween at 60.
		iTween.ValueTo(curtain, iTween.Hash("from", curtain.GetComponent<Image> ().color.a*100, "to", 0, "time", 1f, "onupdate", "SetAlpha", "onupdatetarget", curtain));
		loading.SetActive (false);
	}

	/// <summary>
	/// pct uses the 0–100 scale; the fade starts from clear after 0.2 seconds.
	/// </summary>
	public void ShowCurtain(float pct){
		iTween.Stop (curtain);
		iTween.ValueTo(curtain, iTween.Hash("from", 0, "to", pct, "time", 0.1f, "delay", 0.2f, "onupdate", "SetAlpha", "onupdatetarget", curtain, "easetype", iTween.EaseType.linear));
	}

	public void HideCurtain(){
		iTween.Stop (curtain);
		iTween.ValueTo(curtain, iTween.Hash("from", curtain.GetComponent<Image> ().color.a*100, "to", 0, "time", 0.1f, "delay", 0.2f, "onupdate", "SetAlpha", "onupdatetarget", curtain, "easetype", iTween.EaseType.linear));
	}

	public void ShowLoadingWithCurtain(){
		iTween.Stop (curtain);
		iTween.ValueTo(curtain, iTween.Hash("from", 0, "to", 100, "time", 0.5f, "onupdate", "SetAlpha", "onupdatetarget", curtain));
		ShowLoading ();
	}

	public void PreLoadScene(string name){
		// Skips a scene whose root object already exists or whose load was already requested.
		if(GameObject.Find(name) != null || preloadedLevels.ContainsKey(name))
			return;

		var op = Application.LoadLevelAdditiveAsync (name);

		preloadedLevels.Add (name, op);
	}

	/// <summary>
	/// Loads the scene even when its load was already started; the newest load is kept.
	/// </summary>
	public void PreLoadSceneForce(string name){
		if(GameObject.Find(name) != null)
			return;

		var op = Application.LoadLevelAdditiveAsync (name);

		// Assigning through the indexer replaces an earlier entry, where Add would throw.
		preloadedLevels[name] = op;
	}

	public void OpenPreLoadedScene(string name){
        Debug.Log("special name = " + name);
        GameObject.Find(name).transform.GetChild(0).gameObject.SetActive(true);
        GameObject.Find(name).transform.GetChild(0).gameObject.GetComponentInChildren<MasterSceneControl>().enabled = false;
        GameObject.Find(name).transform.GetChild(0).gameObject.GetComponentInChildren<MasterSceneControl>().enabled = true;
        // When currLevel is "special", the current scene's content is left active.
        if (currLevel != "special")
        {
            GameObject.Find(currLevel).transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
