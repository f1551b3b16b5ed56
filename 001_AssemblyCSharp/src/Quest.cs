/*
 * A quest's goal and counter; it is complete once progress reaches num, so a num of zero or less
 * counts as complete from the start.
 */
using UnityEngine;

[System.Serializable]
public class Quest {

	public Sprite Icon;
	public QuestType tipe;
	public GameObject target;
	public int num;
	public int reward;
	public string desc;
	public int progress;

	public enum QuestType{survive, kill, collect, defeat};

	public bool IsComplete(){
		return progress >= num;
	}

	public void AddProgress(){
		progress++;
	}

	public void SetProgress(int p){
		progress = p;
	}

	public void Reset(){
		progress = 0;
	}
}
