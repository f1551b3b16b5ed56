/*
 * Follows the player robot at a fixed height: z trails the robot by camDist but never goes below
 * minZ, and x stays at its last value whenever the robot is outside minX to maxX.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

	public GameObject target;
	public float maxX;
	public float minX;
	public float minZ;
	public float camDist;
	// Use this for initialization
	void Start () {
		target = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().roboObj;
	}
	
	// Update is called once per frame
	void Update () {
		float x = target.transform.position.x;
		float z = target.transform.position.z-camDist;
		if(z < minZ)
			z = minZ;
		if(x > maxX || x < minX)
			x = transform.position.x;
		transform.position = new Vector3(x, transform.position.y, z);
	}

	void LateUpdate(){
	}
}
