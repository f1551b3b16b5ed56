/*
 * A pooled coin pickup: OnEnable resets its animation and picked flag for reuse, and
 * TerbangKeKanan flies it away with a trail, credits the coin after half a second and resets the
 * effect after one.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	public CoinType tipe;
	private BattleSceneControl bsc;
	private bool isPicked;
	// Use this for initialization
	void Start () {
		bsc = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable(){
		GetComponent<Animator>().SetTrigger("reset");
		isPicked = false;
	}

	public void TerbangKeKanan(){
		GetComponent<Xft.XWeaponTrail>().Activate();
		// The x offset brings the coin to 40 units right of the robot's position at call time; y
		// rises a flat 30 and z is left unchanged.
		Vector3 v = new Vector3(40, 20, 0) - (transform.position - bsc.roboObj.transform.position);
		v.y = 30;
		v.z = 0;
		iTween.MoveBy(gameObject, iTween.Hash(
			"x", v.x,
			"time", 1f,
			"easetype", iTween.EaseType.easeInQuad));
		iTween.MoveAdd(gameObject, iTween.Hash(
			"y", v.y,
			"time", 1f,
			"easetype", iTween.EaseType.linear));
		Invoke("AddCoin", 0.5f);
		Invoke("Consume", 1);
	}

	public void AddCoin(){
		bsc.AddCoin(tipe);
		bsc.CoinAudio();
	}

	public void Consume(){
		GetComponent<Xft.XWeaponTrail>().Deactivate();
		GetComponent<ParticleObject>().ResetEffect();
	}

	void Awake(){
	}

}
