using UnityEngine;

/// <summary>
/// Unity still calls the empty Start and Update on each instance.
/// </summary>
public class ChangeSceneControl : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
