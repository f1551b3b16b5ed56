/*
 * Tracks an enemy's health from the first hit until it is pooled, and keeps its off-screen
 * indicator up to date. Hits go through TakeDamage, which queues TakeDamage2 with Invoke. A
 * surviving hit starts a recoil that keeps isMundur set until StartChasing runs. A killing hit
 * runs Death, then StartSinking one second later and BackToPool two seconds after that, so the
 * enemy is pooled about three seconds after it dies. Update polls the shared BattleSceneControl
 * each frame to claim or release an indicator slot, and Reset and EquipPowerUp ready a reused
 * enemy and its drop.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

public class EnemyHealth : MonoBehaviour
{
	public float point = 1;
	public int startingHealth = 100;            
	public float sinkSpeed = 2.5f;          
	public int scoreValue = 10;
	public AudioClip deathClip;                

	public bool isCustomMat = false;
	/// <summary>
	/// Entries are 1-based positions in materials: a value of 2 selects materials[1].
	/// </summary>
	public int[] custMatIdx;
	public EnemySize size = EnemySize.med;
	
	public SkinnedMeshRenderer renderer;
	public Material[] materials;
	public MeshRenderer[] meshes;
	
	public int destroyEffectIdx = 0;
	public Vector3 localDestroyFxAdjustment;

	
	public bool isBoss;
	public int healthMax;
	public float currentHealth;


	protected BattleSceneControl battleCtr;
	protected Animator anim;                              
	protected AudioSource enemyAudio;                     
	protected ParticleSystem hitParticles;                
	protected CapsuleCollider capsuleCollider;            
	public bool isDead;                            
	protected bool isSinking;  
	bool offScreen;

	/// <summary>
	/// Damage queued by TakeDamage and not yet applied; TakeDamage2 reads it and sets it back to
	/// zero.
	/// </summary>
	float dmgAmount;
	Vector3 hitSource;
	bool isRobo;

	/// <summary>
	/// EnemyMovement reads this flag: while it is true the agent is stopped and the enemy turns to
	/// face the player instead of chasing.
	/// </summary>
	public bool isMundur;

	/// <summary>
	/// -1 means no indicator slot is held; otherwise this is a slot in eIndicator or bIndicator,
	/// chosen by isBoss.
	/// </summary>
	int indicatorIdx = -1;

	/// <summary>
	/// Its name picks the pooled object dropped on death in place of a coin; EquipPowerUp sets it
	/// and Reset clears it.
	/// </summary>
	GameObject powerUp;
	/// <summary>
	/// Pooled effect that EquipPowerUp attaches under the first child and BackToPool resets. The
	/// local variables named fx in TakeDamage2 and StartSinking hide this field.
	/// </summary>
	GameObject fx;

	void Start()
	{
		// Found once by the scene object's name; Update, Death and the later steps use this
		// reference.
		battleCtr = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();

		// With no materials, the renderers keep the material they already have.
		if (materials.Length == 0)
			return;

		if (renderer != null) 
		{
			if (isCustomMat && custMatIdx.Length > 0)
				renderer.material = materials[custMatIdx[Random.Range(0, custMatIdx.Length)]-1];
			else
				renderer.material = materials[Random.Range(0,materials.Length)];
		} else {
			// One index serves every mesh, so all parts of a multi-mesh enemy get the same
			// material.
			int randomIdx = 0;
			if (isCustomMat && custMatIdx.Length > 0)
				randomIdx = Random.Range (0, custMatIdx.Length);
			else
				randomIdx = Random.Range (0, materials.Length);
			foreach (MeshRenderer tempMesh in meshes) {
				if (isCustomMat && custMatIdx.Length > 0)
					tempMesh.material = materials [custMatIdx [randomIdx] - 1];
				else
					tempMesh.material = materials [randomIdx];
			}
		}
	}


	void Awake ()
	{
		anim = GetComponent <Animator> ();
		enemyAudio = GetComponent <AudioSource> ();

		hitParticles = GetComponentInChildren <ParticleSystem> ();
		capsuleCollider = GetComponent <CapsuleCollider> ();

		currentHealth = startingHealth;
	}
	
	void OnBecameInvisible() 
	{
		offScreen = true; 
		Debug.Log("offScreen");
	}
	
	void OnBecameVisible() 
	{
		offScreen = false; 
		Debug.Log("onScreen");
	}
	
	void Update ()
	{
		if (!isDead) 
		{
			// Converts to viewport space (0 to 1 on screen) and then to coordinates centred on the
			// indicator panel. For an 800 by 600 panel, viewport (1.2, 0.5) gives (560, 0), which
			// is past the 400 edge, so the enemy counts as off-screen.
			Vector2 pos = battleCtr.myCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
			Vector2 RelativePixelPos = new Vector2(pos.x * battleCtr.indicatorPanel.sizeDelta.x - battleCtr.indicatorPanel.sizeDelta.x * 0.5f, pos.y * battleCtr.indicatorPanel.sizeDelta.y - battleCtr.indicatorPanel.sizeDelta.y * 0.5f); 
			if (RelativePixelPos.x <= -battleCtr.indicatorPanel.sizeDelta.x*0.5f || RelativePixelPos.y <= -battleCtr.indicatorPanel.sizeDelta.y*0.5f || RelativePixelPos.x >= battleCtr.indicatorPanel.sizeDelta.x*0.5f || RelativePixelPos.y >= battleCtr.indicatorPanel.sizeDelta.y*0.5f) 
			{
				if (!isBoss) 
				{
					// GetIndicatorIdx returns -1 when every slot is in use; the claim is tried
					// again on the next frame.
					if (indicatorIdx < 0)
						indicatorIdx = battleCtr.eIndicator.GetIndicatorIdx();
					if (indicatorIdx >= 0)
						battleCtr.eIndicator.SetIndicatorPos(gameObject, indicatorIdx);
				} 
				else 
				{
					// Bosses use bIndicator and also keep their slot while on screen. The last
					// argument of SetIndicatorPos is true here and false on screen, and the health
					// values are passed with it.
					if (indicatorIdx < 0)
						indicatorIdx = battleCtr.bIndicator.GetIndicatorIdx();
					if (indicatorIdx >= 0)
						battleCtr.bIndicator.SetIndicatorPos(gameObject,healthMax, currentHealth, indicatorIdx, true);
				}


			} else {
				if (!isBoss) 
				{
					// A non-boss slot is given back as soon as the enemy is on screen again.
					if (indicatorIdx >= 0)
					{
						battleCtr.eIndicator.ResetIndicator(indicatorIdx);
						indicatorIdx = -1;
					}

				} else {
					if (indicatorIdx < 0)
						indicatorIdx = battleCtr.bIndicator.GetIndicatorIdx();

					battleCtr.bIndicator.SetIndicatorPos(gameObject,healthMax, currentHealth, indicatorIdx, false);

				}
			}
		} else {
			// A dead enemy gives its slot back once; setting -1 stops repeated releases.
			if (indicatorIdx >= 0) {
				if (isBoss) {
					battleCtr.bIndicator.ResetIndicator (indicatorIdx);
				} else  
				{
					battleCtr.eIndicator.ResetIndicator(indicatorIdx);
				} 
				indicatorIdx = -1;
			}
		}

		if (isSinking) 
		{
			// Moves down sinkSpeed units per second, which is 2.5 units over one second at the
			// default.
			transform.Translate(-Vector3.up * sinkSpeed * Time.deltaTime);
		}
	}
	
	
	/// <summary>
	/// Damage is applied after delay via Invoke; a second hit before it fires adds its amount, which
	/// the first TakeDamage2 applies with the rest, while hitPoint and isRobo are the last hit's.
	/// </summary>
	public void TakeDamage (float amount, Vector3 hitPoint, float delay =0, bool isRobo = true)
	{
		dmgAmount += amount;
		hitSource = hitPoint;
		this.isRobo = isRobo;
		Invoke ("TakeDamage2", delay);
	}

	public void TakeDamage2 ()
	{
		// The queued amount is cleared before the isDead check, so damage still pending at death
		// is dropped and not carried into the next life.
		float amount = dmgAmount;
		dmgAmount = 0;
		if(isDead)
			return;
		
		if (enemyAudio != null)
		{
			enemyAudio.Play ();
		}
		
		currentHealth -= amount;

		BattleSceneControl sceneCtr = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();

		//berdarah
		GameObject fx = sceneCtr.getPooledEffect(sceneCtr.hitEffects[0].name);
		if (fx != null) 
		{
			fx.transform.position = transform.position + new Vector3(0,3.0f,-2.0f);
			fx.GetComponent<ParticleObject>().StartParticle();
		}

		if(currentHealth <= 0f)
		{
			Death ();
		}
		else 
		{

			// Recoil: the agent stops, cannot turn and is pushed back at 6 units per second until
			// StartChasing restores turning one second later.
			GetComponent<Animator>().SetTrigger("Flinch");
			GetComponent<UnityEngine.NavMeshAgent>().Stop ();
			GetComponent<UnityEngine.NavMeshAgent>().angularSpeed = 0;
			GetComponent<UnityEngine.NavMeshAgent>().velocity = transform.forward*(-6);

			// Cancelling first makes each new hit restart the one-second window instead of
			// queueing several StartChasing calls.
			CancelInvoke("StartChasing");
			Invoke("StartChasing",1f);
			isMundur = true;
		}
	}

	void StartChasing()
	{
		isMundur = false;
		// Restores the turning speed of 360 used for chasing; Dash and the recoil set it to 0.
		GetComponent<UnityEngine.NavMeshAgent>().angularSpeed = 360;
	}

	public void Dash(int unit)
	{
		GetComponent<UnityEngine.NavMeshAgent>().angularSpeed = 0;
		// The push is 3 units per second for each unit along forward, so a negative unit pushes
		// the enemy backwards; turning returns after 0.1 s.
		GetComponent<UnityEngine.NavMeshAgent>().velocity = transform.forward*3*unit;
		
		CancelInvoke("StartChasing");
		Invoke("StartChasing",0.1f);
		isMundur = true;
		
	}



	void Death ()
	{
		isMundur = true;
		isDead = true;

		// The agent is disabled and the enemy is taken out of battleCtr.enemies at once, while the
		// death animation and sound play.
		GetComponent<UnityEngine.NavMeshAgent> ().enabled = false;
		battleCtr.enemies.Remove (gameObject);
		CancelInvoke("StartChasing");

		GetComponent<Animator>().SetBool("isDead", true);
		GetComponent<Animator>().SetTrigger("Flinch");
        
		if (enemyAudio != null)
		{
			enemyAudio.clip = deathClip;
			enemyAudio.Play ();
		}
		// Sinking, with its drop and scoring, starts one second after death.
		Invoke("StartSinking",1);
	}


	public void StartSinking ()
	{

		// DefeatBoss receives this object's name for every enemy, whether or not it is a boss.
		battleCtr.DefeatBoss (name);
		battleCtr.achievementMgr.AddProgress (Achievement.AchievType.mob, gameObject);


		battleCtr.ExplodeAudio ();

		// Find and disable the Nav Mesh Agent.
		GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
		
		if (isBoss) 
		{
			
			// Boss drops nine small coins scattered within 3 units, each taken even when the pool
			// is empty.
			for (int i = 0; i < 5; i++) 
			{
				GameObject coinFx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(GameObject.Find("ControlScript").GetComponent<BattleSceneControl> ().smallCoin.name, false);
				Vector3 pos = new Vector3 (transform.position.x + Random.Range (-3f, 3f), transform.position.y + 0.5f, transform.position.z + Random.Range (-3f, 3f));
				coinFx.transform.position = pos;
			}

			for (int i = 0; i < 3; i++) 
			{
				GameObject coinFx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(GameObject.Find("ControlScript").GetComponent<BattleSceneControl> ().smallCoin.name, false);
				Vector3 pos = new Vector3 (transform.position.x + Random.Range (-3f, 3f), transform.position.y + 0.5f, transform.position.z + Random.Range (-3f, 3f));
				coinFx.transform.position = pos;
			}

			for (int i = 0; i < 1; i++) 
			{
				GameObject coinFx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(GameObject.Find("ControlScript").GetComponent<BattleSceneControl> ().smallCoin.name, false);
				Vector3 pos = new Vector3 (transform.position.x + Random.Range (-3f, 3f), transform.position.y + 0.5f, transform.position.z + Random.Range (-3f, 3f));
				coinFx.transform.position = pos;
			}

		}
		else if (powerUp != null) 
		{
			// An equipped power-up replaces the coin drop and appears at the first child's
			// position, 2 units up.
			GameObject coinFx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(powerUp.name);
			Vector3 pos = transform.GetChild(0).position;
			pos.y =  2.0f;
			if (coinFx != null)
				coinFx.transform.position = pos;
		}
		else if (Random.Range(0,100) > 0.3f) 
		{

			GameObject coinFx;

			int rand = Random.Range (0, 20);

			if (rand < 60)
			{
				coinFx = GameObject.Find ("ControlScript").GetComponent <BattleSceneControl>().getPooledEffect (GameObject.Find ("ControlScript").GetComponent <BattleSceneControl> ().smallCoin.name);
			} 
			else if (rand < 90)
			{
				coinFx = GameObject.Find ("ControlScript").GetComponent <BattleSceneControl>().getPooledEffect (GameObject.Find ("ControlScript").GetComponent <BattleSceneControl> ().medCoin.name);
			}
			else
			{
				coinFx = GameObject.Find ("ControlScript").GetComponent <BattleSceneControl>().getPooledEffect (GameObject.Find ("ControlScript").GetComponent <BattleSceneControl> ().bigCoin.name);
			}
			Vector3 pos = transform.position;
			pos.y = 0.5f;
			if (coinFx != null) {
				coinFx.transform.position = transform.GetChild(0).position;
			}

		}
		

		// isRobo comes from the last hit, so a kill adds point only when that final hit was
		// flagged this way.
		if (isRobo)
		{
			battleCtr.HitEnemy(isBoss);
			battleCtr.AddPoint (point);
		}

		
		//Death Fx//

		GameObject fx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().destroyEffects[destroyEffectIdx].name);
		
		if (fx != null) 
		{
			// The offset is in the enemy's own axes: (0, 0, 1) on an enemy turned 90 degrees about
			// y lands one unit along world x.
			fx.transform.position = transform.GetChild(0).position + transform.rotation * localDestroyFxAdjustment;
			fx.GetComponent<ParticleObject>().StartParticle();
		}
		
		isSinking = true;
		// The enemy goes back to the pool two seconds after sinking begins.
		Invoke ("BackToPool", 2);
	}
	
	public void BackToPool()
	{
		battleCtr.EnemyDestroyed ();
		// The enemy is handed to the EnemyPool on the object named Spawner.
		GameObject.Find("Spawner").GetComponent<EnemyPool>().PoolObject(gameObject);
		// This is the power-up effect from EquipPowerUp, not the death effect placed in
		// StartSinking.
		if (fx != null && fx.GetComponent<ParticleObject> () != null)
		{
			fx.GetComponent<ParticleObject>().ResetEffect();
		}

	}

	public void Reset()
	{
		isMundur = false;
		GetComponent<Animator>().SetTrigger("Reset");
		// Walk starts at a random normalized time between 0 and 1, so reused enemies don't walk in
		// step.
		GetComponent<Animator>().Play("Walk", -1, Random.Range(0.0f, 1.0f));

		// With no materials the enemy keeps its material, as in Start.
		if (materials.Length > 0)
		if (renderer != null) 
		{
			if (isCustomMat && custMatIdx.Length > 0)
				renderer.material = materials[custMatIdx[Random.Range(0, custMatIdx.Length)]-1];
			else
				renderer.material = materials[Random.Range(0,materials.Length)];
		} else {
			int randomIdx = 0;
			if (isCustomMat && custMatIdx.Length > 0)
				randomIdx = Random.Range (0, custMatIdx.Length);
			else
				randomIdx = Random.Range (0, materials.Length);
			foreach (MeshRenderer tempMesh in meshes) {
				if (isCustomMat && custMatIdx.Length > 0)
					tempMesh.material = materials [custMatIdx [randomIdx] - 1];
				else
					tempMesh.material = materials [randomIdx];
			}
		}

		// Releases any slot held from the previous life before the flags are cleared.
		if (indicatorIdx >= 0) {
			if (isBoss) {
				battleCtr.bIndicator.ResetIndicator (indicatorIdx);
			} else {
				battleCtr.eIndicator.ResetIndicator (indicatorIdx);
			}
			indicatorIdx = -1;
		}

		// Health is refilled to healthMax, not to startingHealth as in Awake.
		currentHealth = healthMax;
		isSinking = false;
		isDead = false;
		GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
		// Cancels every pending Invoke on this component, such as TakeDamage2, StartChasing,
		// StartSinking and BackToPool, so nothing from the previous life fires after reuse.
		CancelInvoke ();
		powerUp = null;
		fx = null;
	}

	public void EquipPowerUp(GameObject pu, GameObject effect)
	{
		powerUp = pu;
		fx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(effect.name);
		if (fx != null) 
		{
			// The effect is parented under the first child at its origin without keeping its world
			// position, so it moves with the enemy.
			fx.transform.SetParent(transform.GetChild(0),false);
			fx.transform.localPosition = Vector3.zero;
			
		}
	}
}
