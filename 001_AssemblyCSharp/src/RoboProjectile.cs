/*
 * A pooled projectile that slides from its launch point to a point dist ahead over dist / speed
 * seconds, sphere-casting around itself each frame. It hits at most one robot whose isEnemy
 * matches its target side, but when not kroco and aimed at enemies it can pierce several
 * EnemyHealth targets until durability is used up. destroy returns it to ObjectPool, two seconds
 * later when it has a trail.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoboProjectile : MonoBehaviour {

	public float speed;
	public float damage = 100;
	public float dist = 1;
	public int x;
    public GameObject hitEffect;
    bool isHeadingRight;
    public Vector2 impact;
    public int durability;
    public bool isKroco;
    float duration;
    List<GameObject> victimList;
    int hitCount;
    Vector3 init;
    float initTime;
    bool isActive;
    bool isStarted;
    bool isEnemyTarget;
    Vector3 dir;
    public bool isHasTrail;
    // Use this for initialization
    void Start () {
	    victimList = new List<GameObject>();
    }
	
	// Update is called once per frame
	void Update () {
        if (isStarted)
        {
            // A durability of 0 or less sets no hit limit; the projectile then ends only on its
            // timer or a robot hit.
            if (durability > 0 && hitCount >= durability)
            {
                destroy();
            }
            // Lerp clamps at 1, so the projectile rests at the end point until the timer fires.
            transform.position = Vector3.Lerp(init, init + dir, (Time.time - initTime) / duration);
            // Radius is 3, or 3 times x when x is set.
            foreach (RaycastHit hit in Physics.SphereCastAll(transform.position, (x == 0 ? 3 : x * 3), dir, 0.01f))
            {
                if (hit.collider != null)
                {
                    if (victimList.IndexOf(hit.collider.gameObject) < 0)
                    {

                        if (hit.collider.GetComponent<RoboScript>() != null && isActive && hit.collider.GetComponent<RoboScript>().isEnemy == isEnemyTarget)
                        {
                            hitCount++;
                            // Clearing isActive limits it to one robot and also skips the
                            // EnemyHealth branch below for the same collider.
                            isActive = false;
                            hit.collider.GetComponent<RoboScript>().Flinched(dir, isKroco ? -1:1, impact, damage, 0, 0);
                            if (hitEffect != null)
                            {
                                GameObject h = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(hitEffect.name);
                                h.transform.position = transform.position + new Vector3(0, 0, -2);
                                h.GetComponent<ParticleObject>().StartParticle();
                            }

                            Invoke("destroy", 0);
                            victimList.Add(hit.collider.gameObject);
                        }
						if(isKroco==false && hit.collider.GetComponent<EnemyHealth>() != null && isActive && isEnemyTarget)
						{
                            // Dead targets still get the damage call but use no durability; with
                            // durability 3 it pierces three live enemies and is pooled on the next
                            // frame.
                            if (hit.collider.GetComponent<EnemyHealth>().isDead == false)
                                hitCount++;
                            hit.collider.GetComponent<EnemyHealth>().TakeDamage(damage, Vector3.zero, 0, isEnemyTarget);
                            victimList.Add(hit.collider.gameObject);
						}
                    }
                }   
            }
        }
	}

    public void start(Vector3 pos, Vector3 heading, bool isEnemyTarget, bool isKroco = false)
    {
        // Cancels timers left from an earlier use of the pooled object before relaunching.
        CancelInvoke("destroy");
        CancelInvoke("destroy2");
        if (dist <= 0)
        {
            dist = 50;
        }
        hitCount = 0;
        gameObject.SetActive(false);
        transform.position = pos;
        transform.eulerAngles = heading;
        isStarted = true;
        this.isEnemyTarget = isEnemyTarget;
        gameObject.SetActive(true);
        dir = transform.forward * dist;
        isActive = true;
        this.isKroco = isKroco;
        // For dist 50 and speed 25 the flight takes 2 seconds, and the same time schedules
        // destroy.
        duration = dist / speed;
        initTime = Time.time;
        init = transform.position;
        Invoke("destroy", dist / speed);
        Debug.Log("waktu= " +( dist / speed));
    }

    public void startDescend(Vector3 pos, Vector3 heading, bool isEnemyTarget, bool isKroco = false)
    {
        if (dist <= 0)
        {
            dist = 50;
        }
        gameObject.SetActive(false);
        transform.position = pos;
        transform.eulerAngles = heading;
        isStarted = true;
        this.isEnemyTarget = isEnemyTarget;
        gameObject.SetActive(true);
        dir = transform.forward * dist;
        // The drop equals the x travel, so a heading along +x with dist 50 aims at (50, -50, 0)
        // and still arrives in dist / speed seconds.
        dir.y = -Mathf.Abs(dir.x);
        isActive = true;
        this.isKroco = isKroco;
        duration = dist / speed;
        initTime = Time.time;
        init = transform.position;
        Invoke("destroy", dist / speed);
    }

    void destroy()
    {
        // Clearing isStarted halts movement and hits at once, and emptying the victim list lets
        // the next launch hit the same objects again.
        isStarted = false;
        victimList.Clear();
        CancelInvoke("destroy");
        CancelInvoke("destroy2");
        hitCount = 0;
        if (isHasTrail)
        {
            GetComponent<ParticleSystem>().Stop(false);
            GetComponent<ParticleSystem>().Clear(false);
            Invoke("destroy2", 2f);
        }
        else
            ObjectPool.instance.PoolObject(gameObject);
    }

    void destroy2()
    {
        ObjectPool.instance.PoolObject(gameObject);
    }
}

public class MoveEffect{
	public GameObject effect;
	public GameObject mirrorEffect;
}
