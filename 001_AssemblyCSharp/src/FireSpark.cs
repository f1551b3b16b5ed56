using UnityEngine;

public class FireSpark : MonoBehaviour {

	public float start;
	public float end;
	// Use this for initialization
	void Start () {
		// Start runs after Awake, so the tween set up in Awake begins once the x position has been
		// snapped to start.
		Vector3 v = transform.position;
		transform.position = new Vector3(start, v.y, v.z);
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Ping-pongs between start and end x every 0.4 seconds, indefinitely.
	/// </summary>
	void Awake(){
		iTween.MoveTo(gameObject, iTween.Hash(
			"x", end,
			"time", 0.4f,
			"easetype", iTween.EaseType.linear,
			"looptype", iTween.LoopType.pingPong,
			"target", gameObject));
	}
}
