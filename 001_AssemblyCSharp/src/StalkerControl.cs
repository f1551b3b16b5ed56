/*
 * Follows target with hysteresis: it starts moving once farther than 3 units, steps 0.15 units
 * forward per frame while facing it, and stops within 0.2 units.
 */
using UnityEngine;

public class StalkerControl : MonoBehaviour {

	public GameObject target;
	private bool isMoving;
		   
	// Use this for initialization
	void Start () {
		this.transform.position = target.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		this.transform.LookAt(target.transform);

		if (isMoving) {
			if (Vector3.Distance (target.transform.position, this.transform.position) < 0.2f){
				isMoving = false;
			}
			this.transform.Translate(Vector3.forward*0.15f);
		} else {
			if (Vector3.Distance (target.transform.position, this.transform.position) > 3.0f){
				isMoving = true;
			}
		}
	}
}
