/*
 * Drives wave spawning in battle. After StartSpawning, Update waits for isReadySpawn, then places
 * each enemy of the current SpawnStage event from EnemyPool on a NavMesh point that has a full
 * path to sceneCtr.roboObj. Enemies get stage-scaled stats and are counted by BattleSceneControl
 * and the stage. EnemyDestroyed counts them down and, on a cleared stage, advances activeStage,
 * cycling spawnStages so stages replay stronger.
 */
using UnityEngine;

[System.Serializable]
public class EnemySpawn
{
	public GameObject prefab;
	public int amount;
	public int[] custMatIdx;
	public bool isCustMat;
}

[System.Serializable]
public class SpawnEvent
{
	public EnemySpawn[] spawns;
	public float expiredTime;
}

public class EnemySpawner : MonoBehaviour {

	public EnemyPool 	ePool;
	public SpawnStage[]	spawnStages;
	public Vector3		min;
	public Vector3  	max;

	public float powerUpInterval;
	private float lastPowerUpSpawn;

	/// <summary>
	/// Read by isReadySpawn: a spawn is due lastTimeout seconds after lastSpawnTime, or 3 s after
	/// wipedTime when it is positive; -1 turns that shortcut off.
	/// </summary>
	private float lastSpawnTime = 5;
	private float lastTimeout = 3;
	private bool isStarted;
	private float wipedTime = -1;
	
	private int activeStage;
	private SpawnStage currStage;
	private bool isStageOver = true;

	private BattleSceneControl sceneCtr;

	// Use this for initialization
	void Start () {
		ePool.PopulateThePool();
		sceneCtr = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();
	}
	
	// Update is called once per frame
	void Update () {
		if (isStarted) {
			//GetStage
			currStage = spawnStages[activeStage%spawnStages.Length];

			if(isReadySpawn()){
				// Only the first spawn of a stage announces it; the second argument is true only
				// when activeStage equals spawnStages.Length, the first stage of the first replay.
				if(isStageOver){
					sceneCtr.ShowStage(activeStage,(activeStage==spawnStages.Length));
				}
				isStageOver = false;
				//Reset the wiped time after a while
				wipedTime = -1;

				//Spawn only when there is still an event
				if (currStage.GetCurrEvent() == null ) return;
						
				// The next spawn check waits this event's expiredTime, counted from now.
				lastTimeout = currStage.GetCurrEvent().expiredTime;
				lastSpawnTime = Time.time;
				
				foreach (EnemySpawn spawn in currStage.GetCurrEvent().spawns) {
					for (int i = 0; i < spawn.amount; i++) {
						Vector3 spawnPos = new Vector3();
						bool found = false;
						// Up to 30 random points in the min/max box at y = 0. A point counts only
						// if SamplePosition finds mesh within 10 units and the path to
						// sceneCtr.roboObj is complete; the path is still computed from the raw
						// point when sampling fails. If every try fails, this enemy is skipped.
						for(var cpt=0;cpt<30 && (!found);++cpt){
							Debug.Log (cpt);
							spawnPos = new Vector3(Random.Range(min.x, max.x), 0, Random.Range(min.z, max.z));

							NavMeshHit hit;
							if (NavMesh.SamplePosition (spawnPos, out hit,10.0f,1)) {
								spawnPos = hit.position;
								Debug.Log("onNavMesh");
								found = true;
							}
							NavMeshPath nav = new NavMeshPath();
							NavMesh.CalculatePath(spawnPos,sceneCtr.roboObj.transform.position,1,nav);
							if(nav.status == NavMeshPathStatus.PathPartial || nav.status == NavMeshPathStatus.PathInvalid){
								found = false;
							}
							Debug.Log("isReachable = "+found);
							
						}//END POINTLOOP

						if (!found) continue;

						//Get pooled object from its name
						GameObject justSpawneds = ePool.GetObjectForType(spawn.prefab.name,true);
						if (justSpawneds != null) {

							// EnemyHealth's size wins when both components exist; sml, med and big
							// pick spawnEffects 0, 1 and 2, with med as default.
							EnemySize sz = EnemySize.med;
							if (justSpawneds.GetComponent<RoboScript>() != null)
								sz = justSpawneds.GetComponent<RoboScript>().size;

							if (justSpawneds.GetComponent<EnemyHealth>() != null)
								sz = justSpawneds.GetComponent<EnemyHealth>().size;

							int szCode = 1;
							if (sz == EnemySize.sml) szCode = 0;
							if (sz == EnemySize.med) szCode = 1;
							if (sz == EnemySize.big) szCode = 2;


							GameObject spwnEfct = sceneCtr.getPooledEffect(sceneCtr.spawnEffects[szCode].name);
							if (spwnEfct!=null) {
								spwnEfct.transform.position = spawnPos;
								spwnEfct.GetComponent<ParticleObject>().StartParticle();
							}

							justSpawneds.transform.position = spawnPos;

							if (justSpawneds.GetComponent<EnemyHealth>() != null) {
								// Health grows 10% per stage reached, e.g. startingHealth 100 at
								// activeStage 3 gives (int)(1.3 * 100) = 130.
								justSpawneds.GetComponent<EnemyHealth>().healthMax = (int)( (1 + 0.1f*activeStage) * justSpawneds.GetComponent<EnemyHealth>().startingHealth);
								justSpawneds.GetComponent<EnemyHealth>().isCustomMat = spawn.isCustMat;
								justSpawneds.GetComponent<EnemyHealth>().custMatIdx = spawn.custMatIdx;
								justSpawneds.GetComponent<EnemyAttack>().attackDamage = (int)(1) * justSpawneds.GetComponent<EnemyAttack>().attackDamage ;
								justSpawneds.GetComponent<EnemyHealth>().Reset();

								// At most one power-up per powerUpInterval; Random.Range(0,100)
								// returns 0 to 99, so only 51 to 99 pass, a 49% chance.
								if (Time.time - lastPowerUpSpawn > powerUpInterval && Random.Range(0,100) > 50) {
									lastPowerUpSpawn = Time.time;
									int rn = Random.Range(0,sceneCtr.powerUps.Length);
									justSpawneds.GetComponent<EnemyHealth>().EquipPowerUp(sceneCtr.powerUps[rn],sceneCtr.puEffects[rn]);
								}

								justSpawneds.transform.LookAt(sceneCtr.roboObj.transform);
							}
							if (justSpawneds.GetComponent<RoboScript>() != null) {
								RoboScript rs = justSpawneds.GetComponent<RoboScript>();
								// Scaled from the prefab's values. Integer division: this factor
								// only rises after each full cycle of stages, e.g. 3 stages and
								// activeStage 4 give 4/3 = 1, factor 1.5.
								rs.HP = spawn.prefab.GetComponent<RoboScript>().HP * (1 + 0.5f*(activeStage/spawnStages.Length) );
								justSpawneds.GetComponent<RoboScript>().baseDamage = (int) (spawn.prefab.GetComponent<RoboScript>().baseDamage * (1 + 0.5f*(activeStage/spawnStages.Length) ) ) ;
								justSpawneds.GetComponent<RoboScript>().Reset();
							}

							// Each counted enemy must later reach EnemyDestroyed once, or the
							// stage never ends.
							sceneCtr.enemies.Add(justSpawneds);
							currStage.AddActiveCount();

						}//END PREFAB_EXIST CHECK
					}//END COUNT_LOOP
				}//END ENEMYSPAWN_LOOP

				// Advances to the next event even when some enemies found no spawn point.
				currStage.Spawn();

			}//END_READYSPAWN_CHECK

		}//END ISSTARTED

	}//END UPDATE


	/// <summary>
	/// Tries up to 30 points within range of center, each snapped to any NavMesh area within 1
	/// unit; on failure returns false with Vector3.zero.
	/// </summary>
	private bool RandomPoint(Vector3 center, float range, out Vector3 result) {
		for (int i = 0; i < 30; i++) {
			Vector3 randomPoint = center + Random.insideUnitSphere * range;
			NavMeshHit hit;
			if (NavMesh.SamplePosition(randomPoint, out hit, 1.0f, NavMesh.AllAreas)) {
				result = hit.position;
				return true;
			}
		}
		result = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Example: StartSpawning at time 10 sets lastSpawnTime to 11, so with the initial lastTimeout
	/// of 3 the first spawn comes after time 14.
	/// </summary>
	public bool isReadySpawn(){

		if (lastSpawnTime < 0) return true;

		if (wipedTime > 0) {
			if (Time.time - wipedTime > 3f) {
				return true;
			}
		}

		if (Time.time - lastSpawnTime > lastTimeout) {
			return true;
		}
		return false;
	}

	public void StartSpawning(){
		isStarted = true;
		lastSpawnTime = Time.time + 1f;
	}

	/// <summary>
	/// Uses currStage as set by Update. An emptied stage records wipedTime; it ends only once its
	/// events are also done.
	/// </summary>
	public void EnemyDestroyed(){
		if (currStage.EnemyDestroyed()) {
			wipedTime = Time.time ;

			if (currStage.isStageOver() && !isStageOver) {
				isStageOver = true;

				// The light changes when leaving the stage at cycle position 1 or 2.
				if(activeStage%spawnStages.Length == 1){
					sceneCtr.ChangeLight(1);
				}
				if(activeStage%spawnStages.Length == 2){
					sceneCtr.ChangeLight(0);
				}
				//mod stage (to replay)
				activeStage++;
				
				//change currstage
				currStage = spawnStages[activeStage%spawnStages.Length];
				// Five seconds more than the last event's timeout before the next stage; the
				// wipe's 3 s shortcut is cleared so it does not cut this pause. Its sequence is
				// reset to 0 so a replayed stage spawns from its first event.
				wipedTime = -1;
				lastSpawnTime = Time.time + 5f;
				spawnStages[activeStage%spawnStages.Length].currSeq=0;
				
			}
		}
	}

}
