using UnityEngine;
using UnityEngine.UI;

public class LoadingIconControl : MonoBehaviour {

	public Sprite[] robotWalkSprites;
	public Sprite loadingSprite;

	public Image imgRoboWalk;
	public Image imgLoading;

	// Use this for initialization
	void Start () {
		imgLoading.sprite = loadingSprite;
	}
	
	// Update is called once per frame
	void Update () {
		// The walk frame advances 50 times a second and wraps around the array. An empty array
		// throws.
		imgRoboWalk.sprite = robotWalkSprites[(int)(Time.time*50)%robotWalkSprites.Length];
		// Spins clockwise at 300 degrees a second.
		imgLoading.rectTransform.transform.rotation = Quaternion.Euler(0,0,360-(int)(Time.time*300)%360);
	}
}
