using UnityEngine;

public class ShadowScript : MonoBehaviour {
	public GameObject robo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Runs after animation; puts the shadow under the first child at ground height.
	/// </summary>
	void LateUpdate()
	{
		Vector3 pos = robo.transform.GetChild(0).position;
		pos.y = 0;
		transform.position = pos;
	}
}
