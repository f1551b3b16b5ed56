/*
 * A lighter enemy health script that follows the same hit, death and pooling path as EnemyHealth.
 * TakeDamage queues TakeDamage2, and a killing hit calls Death; StartSinking runs one second later
 * and BackToPool two seconds after that, and Reset readies a pooled enemy. It has no boss
 * handling, and its Update only claims and releases an eIndicator slot while the enemy is alive
 * and off-screen. A surviving hit sets isMundur for 0.1 s through StartChasing and leaves the
 * agent's turning speed alone.
 */
using UnityEngine;
using Parse;

public class EnemyHealthSimple : MonoBehaviour
{
	public float point = 1;
	public int startingHealth = 100;              
	public float sinkSpeed = 2.5f;          
	public int scoreValue = 10;
	public AudioClip deathClip;

	public bool isCustomMat = false;
	/// <summary>
	/// These are 1-based positions in materials, as in EnemyHealth: a value of 1 picks
	/// materials[0].
	/// </summary>
	public int[] custMatIdx;

	public EnemySize size = EnemySize.med;
	
	
	public int destroyEffectIdx = 0;
	public Material[] materials;
	public MeshRenderer[] meshes;
	public Vector3 localDestroyFxAdjustment;

	
	BattleSceneControl battleCtr;
	Animator anim;                              
	AudioSource enemyAudio;                     
	ParticleSystem hitParticles;                
	CapsuleCollider capsuleCollider;            
	public bool isDead;                            
	bool isSinking;  
	bool offScreen;
	
	public float currentHealth;
	float dmgAmount;
	Vector3 hitSource;
	bool isRobo;

	public bool isMundur;

	/// <summary>
	/// -1 means no eIndicator slot is held.
	/// </summary>
	int indicatorIdx = -1;

	GameObject powerUp;
	GameObject fx;

	void Start()
	{
		battleCtr = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();

		if (materials.Length > 0) 
		{
			// Each mesh draws its own random material, so the parts of one enemy can differ.
			foreach (MeshRenderer tempMesh in meshes) 
			{
				if (isCustomMat && custMatIdx.Length > 0)
					tempMesh.material = materials[custMatIdx[Random.Range(0, custMatIdx.Length)]-1];
				else
					tempMesh.material = materials[Random.Range(0,materials.Length)];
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
			Vector2 pos = battleCtr.myCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
			// The viewport position is recentred on the indicator panel; any coordinate at or past
			// half the panel size counts as off-screen.
			Vector2 RelativePixelPos = new Vector2(pos.x * battleCtr.indicatorPanel.sizeDelta.x - battleCtr.indicatorPanel.sizeDelta.x * 0.5f, pos.y * battleCtr.indicatorPanel.sizeDelta.y - battleCtr.indicatorPanel.sizeDelta.y * 0.5f); 
			if (RelativePixelPos.x <= -battleCtr.indicatorPanel.sizeDelta.x*0.5f || RelativePixelPos.y <= -battleCtr.indicatorPanel.sizeDelta.y*0.5f || RelativePixelPos.x >= battleCtr.indicatorPanel.sizeDelta.x*0.5f || RelativePixelPos.y >= battleCtr.indicatorPanel.sizeDelta.y*0.5f) 
			{
				// A -1 from GetIndicatorIdx means every slot is taken; the claim is tried again on
				// the next frame.
				if (indicatorIdx < 0)
					indicatorIdx = battleCtr.eIndicator.GetIndicatorIdx();

				if (indicatorIdx >= 0) 
				{
					battleCtr.eIndicator.SetIndicatorPos(gameObject, indicatorIdx);
				}
			} else {
				if (indicatorIdx >= 0) 
				{
					battleCtr.eIndicator.ResetIndicator(indicatorIdx);
					indicatorIdx = -1;
				}
			}
		}

		if (isSinking) 
		{
			transform.Translate(-Vector3.up * sinkSpeed * Time.deltaTime);
		}
	}
	
	
	/// <summary>
	/// A second hit before the delayed TakeDamage2 adds its amount, which the first TakeDamage2
	/// applies with the rest.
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
		// The amount is cleared before the isDead check, so damage queued at death is discarded.
		float amount = dmgAmount;
		dmgAmount = 0;
		if(isDead)
			return;
		
		// Flinch is triggered before the health check, so a killing hit also flinches.
		GetComponent<Animator>().SetTrigger("Flinch");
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


		//tembus peluru
		
		if (Random.Range(0.0f,1.0f) < 0.2f) 
		{
			// This runs on about one hit in five, when the random value in 0 to 1 is below 0.2. It
			// adds hitEffects[2] at the same spot as the first effect.
			GameObject fx2 = sceneCtr.getPooledEffect(sceneCtr.hitEffects[2].name);
			
			if (fx2 != null) 
			{
				fx2.transform.position = transform.position + new Vector3(0,3.0f,-2.0f);
				fx2.GetComponent<ParticleObject>().StartParticle();
			}
		}

		// A killing hit takes Death's longer 0.3 s recoil instead of the one below.
		if(currentHealth <= 0f)
		{
			Death ();
			return;
		}

		isMundur = true;

		// Pushes the enemy back at 6 units per second. StartChasing clears isMundur 0.1 s later,
		// and cancelling first restarts that window on each hit.
		GetComponent<UnityEngine.NavMeshAgent>().velocity = transform.forward*(-6);
		CancelInvoke("StartChasing");
		Invoke("StartChasing",0.1f);
	}

	void StartChasing()
	{
		isMundur = false;
	}



	void Death ()
	{
		isMundur = true;

		GetComponent<UnityEngine.NavMeshAgent>().velocity = transform.forward*(-6);
		CancelInvoke("StartChasing");
		Invoke("StartChasing",0.3f);


		// isDead is set after the recoil is queued; StartChasing still runs at 0.3 s but only
		// clears isMundur.
		isDead = true;

		GetComponent<Animator>().SetBool("isDead", true);
        
		if (enemyAudio != null)
		{
			enemyAudio.clip = deathClip;
			enemyAudio.Play ();
		}
		
		// Sinking, with its drop and scoring, starts one second after death.
		Invoke ("StartSinking", 1);
	}
	
	
	public void StartSinking ()
	{
		
		// Find and disable the Nav Mesh Agent.
		GetComponent<UnityEngine.NavMeshAgent>().enabled = false;

		// An equipped power-up replaces the coin and appears at the enemy's position at height
		// 0.5.
		if (powerUp != null) 
		{
			GameObject coinFx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(powerUp.name);
			Vector3 pos = transform.position;
			pos.y =  0.5f;
			if (coinFx != null)
				coinFx.transform.position = pos;
		}
		else if (Random.Range(0,100) > 0) 
		{
			GameObject coinFx;
			
			int rand = Random.Range (0, 20);
			
			if (rand < 60)
			{
				coinFx = GameObject.Find ("ControlScript") .GetComponent <BattleSceneControl>().getPooledEffect (GameObject.Find ("ControlScript").GetComponent <BattleSceneControl> ().smallCoin.name);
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
			if (coinFx != null)
				coinFx.transform.position = pos;
			
		}
		
		if (isRobo) 
		{
			// HitEnemy always receives true here; the kill adds point only when the last hit had
			// isRobo set.
			battleCtr.HitEnemy(true);
			battleCtr.AddPoint (point);
		}
		
		
		//Death Fx//
		
		GameObject fx = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().getPooledEffect(GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().destroyEffects[destroyEffectIdx].name);
		if (fx != null) 
		{
			// The offset is rotated into the enemy's facing before it is added to the enemy's
			// position.
			fx.transform.position = transform.position + transform.rotation * localDestroyFxAdjustment;
			fx.GetComponent<ParticleObject>().StartParticle();
		}
		
		isSinking = true;
		Invoke ("BackToPool", 2);
	}
	
	public void BackToPool()
	{
		battleCtr.EnemyDestroyed ();

        GameObject.Find("Spawner").GetComponent<EnemyPool>().PoolObject(gameObject);
		// This is the power-up effect from EquipPowerUp; the death effect in StartSinking is a
		// local that hides this field.
		if (fx != null && fx.GetComponent<ParticleObject> () != null)
		{
			fx.GetComponent<ParticleObject>().ResetEffect();
		}
	}

	public void Reset()
	{
		if (materials.Length > 0)
		{
			// Reset recolours only a Renderer on this object itself, while Start colours the
			// meshes array.
			if (GetComponent<Renderer> () != null)
			{
				if (isCustomMat && custMatIdx.Length > 0)
					GetComponent<Renderer>().material = materials[custMatIdx[Random.Range(0, custMatIdx.Length)]-1];
				else
					GetComponent<Renderer>().material = materials[Random.Range(0,materials.Length)];
			}
		}
		if (indicatorIdx >= 0) 
		{
			battleCtr.eIndicator.ResetIndicator(indicatorIdx);
			indicatorIdx = -1;
		}
			
		// Health returns to startingHealth, as in Awake.
		currentHealth = startingHealth;
		isSinking = false;
		isDead = false;
		GetComponent<UnityEngine.NavMeshAgent>().enabled = true;		
		// Cancels every pending Invoke of the previous life, including TakeDamage2, StartSinking
		// and BackToPool.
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
			// The effect is parented under the first child at local zero, so it moves with the
			// enemy.
			fx.transform.SetParent(transform.GetChild(0),false);
			fx.transform.localPosition = Vector3.zero;
			
		}
	}


		
	
}
