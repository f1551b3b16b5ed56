using UnityEngine;
using UnityEngine.UI;

public class WinSceneControl : MonoBehaviour {

	public GameObject WinnerHolder;
	public GameObject LoserHolder;
	
	private GameObject roboWin;
	private GameObject roboLose;
	public GameObject imgLose;
	public GameObject imgWin;

	private GameObject pilotWin;


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Scene names must match scenes added to the build for LoadLevel to find them.
	/// </summary>
	public void Rematch(){
		Application.LoadLevel("battlelauncher");
	}

	public void Done(){
		Application.LoadLevel("worldmap");
	}

}
