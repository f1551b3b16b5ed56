/*
 * Hands out a stage's spawn events in order, looping spawnEvents until maxRecurrence full passes
 * are used. EnemySpawner advances currSeq with Spawn and tracks live enemies through
 * AddActiveCount and EnemyDestroyed.
 */
using UnityEngine;

public class SpawnStage : MonoBehaviour {

	public SpawnEvent[] spawnEvents;
	public int currSeq;

	public int maxRecurrence = 1;
	private int activeCount;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public SpawnEvent GetCurrEvent ()
	{
		// Example: 3 events and maxRecurrence 2 give events 0,1,2,0,1,2, then null at currSeq 6.
		if (currSeq/(spawnEvents.Length) >= maxRecurrence) {
			return null;
		}
		return spawnEvents[currSeq % spawnEvents.Length];
	}

	public bool EnemyDestroyed(){
		activeCount--;
		if (activeCount <= 0) return true;
		else return false;
	}


	public void AddActiveCount(){
		activeCount ++;
	}

	public void Spawn(){
		currSeq++;
	}

	public bool isStageOver(){
		if (activeCount <= 0 && ((currSeq + 1)/spawnEvents.Length) >= maxRecurrence ) {
			return true;
		}
		return false;
	}
}
