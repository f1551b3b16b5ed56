/*
 * A pooled power-up that spins in place and is taken by the first non-enemy robot found by its
 * sphere cast. On pickup it passes its type and 10 to SetPU, asks BattleSceneControl to spawn the
 * next power-up, and half a second later resets its effect.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour {

    public PowerUpType tipe;
    public AudioClip clip;

    AudioSource source;
    BattleSceneControl battleScript;

    bool isConsumed;
    // Use this for initialization
    void Start () {
        source = GetComponent<AudioSource>();
        battleScript = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();
    }

    void Awake(){
		GetComponent<Animator>().Play("rotatePU");
		GetComponent<Animator>().speed = 0.7f;
	}

    /// <summary>
    /// Clearing the flag on each enable lets a pooled instance be picked up again.
    /// </summary>
    void OnEnable()
    {
        isConsumed = false;
    }

	// Update is called once per frame
	void Update () {
        // Set on pickup so one activation grants its power-up only once.
        if (isConsumed)
            return;
        foreach(RaycastHit hit in Physics.SphereCastAll(transform.position, 3, transform.up, 3))
        {
            if (hit.collider.gameObject.transform.GetComponent<RoboScript>())
            {
                RoboScript i = hit.collider.gameObject.transform.GetComponent<RoboScript>();
                if (i.isEnemy == false)
                {
                    i.SetPU(tipe, 10, false);
                    battleScript.SpawnPowerUp();
                    Invoke("Consume", 0.5f);
                    isConsumed = true;
                    break;
                }
            }
        }
	}

    public PowerUpType Consume()
    {
        GetComponent<ParticleObject>().ResetEffect();
        return tipe;
    }
}
