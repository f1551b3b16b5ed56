/*
 * Plays the attached particle system, then clears it and returns the object to ObjectPool.
 * StartParticle waits for the system's duration, StartParticleWithTime waits the given seconds,
 * and StartInfinity leaves the object out of the pool.
 */
using UnityEngine;
using System.Collections;

public class ParticleObject : MonoBehaviour {

    private ParticleSystem ps;

	// Use this for initialization
	void Start () {
        ps = GetComponent<ParticleSystem>();
	}

    /// <summary>
    /// Fetching the system in Awake lets a Start method run before Start.
    /// </summary>
    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void StartParticle()
    {
        ps.Play();

        StartCoroutine(WaitForCompletion());
    }

    public void StartParticleWithTime(float lifetime)
    {
        ps.Play();
        Invoke("ResetEffect", lifetime);
    }

    public void StartInfinity()
    {
        ps.Play();
    }

    public IEnumerator WaitForCompletion()
    {
        yield return new WaitForSeconds(ps.duration);
        // Particles still alive at this point are removed by Clear in ResetEffect.
        ResetEffect();
    }

    public virtual void ResetEffect()
    {
        ps.Clear();
        ObjectPool.instance.PoolObject(gameObject);
    }
}
