/*
 * Picks three different quests and routes game events to them. RandomQuest must run before any
 * event method, since all of them index through qs. qs holds the chosen quest indices and qstats
 * marks each slot 0 while open and 1 once complete; completed slots take no further progress.
 */
using UnityEngine;

public class QuestHandler : MonoBehaviour {
	public Quest[] quests;
	public int[] qs;
	public int[] qstats;

	public void RandomQuest(){
		qs = new int[3];
		qstats = new int[3];
		for (int q = 0; q < qs.Length; q++) {
			qs[q] = -1;
		}
		foreach (int q in qstats) {
			qstats[q] = 0;
		}
		qs[0] = Random.Range(0, quests.Length);
		// qs starts at -1 so each loop runs at least once; quests needs at least three entries or
		// these loops never end.
		while (qs[1] < 0 || qs[1] == qs[0]) {
			qs[1] = Random.Range(0, quests.Length);
		}
		while (qs[2] < 0 || qs[2] == qs[1] || qs[2] == qs[0]) {
			qs[2] = Random.Range(0, quests.Length);
		}
	}

	public void CollectPU(){
		for (int i=0; i<qs.Length; i++) {
			if (quests [qs [i]].tipe == Quest.QuestType.collect && qstats[i] == 0) {
				quests [qs [i]].AddProgress ();
				if(quests[qs[i]].IsComplete())
					qstats[i] = 1;
			}
		}
	}

	public void KillEnemy(){
		for (int i=0; i<qs.Length; i++) {
			if (quests [qs [i]].tipe == Quest.QuestType.kill && qstats[i] == 0) {
				quests [qs [i]].AddProgress ();
				if(quests[qs[i]].IsComplete())
					qstats[i] = 1;
			}
		}
	}

	public void DefeatBoss(string boss){
		for (int i=0; i<qs.Length; i++) {
			if (quests [qs [i]].tipe == Quest.QuestType.defeat && boss == quests[qs[i]].target.name && qstats[i] == 0) {
				quests [qs [i]].AddProgress ();
				if(quests[qs[i]].IsComplete())
					qstats[i] = 1;
			}
		}
	}

	/// <summary>
	/// Sets progress to the stage number instead of adding one.
	/// </summary>
	public void Survive(int stageNum){
		for (int i=0; i<qs.Length; i++) {
			if (quests [qs [i]].tipe == Quest.QuestType.survive && qstats[i] == 0) {
				quests [qs [i]].SetProgress (stageNum);
				if(quests[qs[i]].IsComplete())
					qstats[i] = 1;
			}
		}
	}
}
