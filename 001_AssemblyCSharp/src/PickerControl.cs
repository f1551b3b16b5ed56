/*
* PickerControl
*/
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class PickerControl : MonoBehaviour {

	public Button[] btnRobos;


	// Use this for initialization
	void Start () {
		// Clears the static stats so that only Play sets them again.
		BattleSceneControl.addStat = null;
		// Button i stands for robot i; only the already picked robot's button is disabled, showing
		// it as selected.
		for (int i = 0; i < btnRobos.Length; i++) {
			if(i==(int)BattleSceneControl.pickedRobo)
			{
				btnRobos[i].interactable=false;
			}else{
				btnRobos[i].interactable=true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Takes a button index, stores it as the picked robot and disables only that button.
	/// </summary>
	public void clicked(int id)
	{
		GetComponent<AudioSource>().Play();
		BattleSceneControl.pickedRobo = (ObscuredInt)id;
		for (int i = 0; i < btnRobos.Length; i++) {
			if(i==id)
			{
				btnRobos[i].interactable=false;
			}else{
				btnRobos[i].interactable=true;
			}
		}
	}

	/// <summary>
	/// Copies the picked robot's prefab, skills, pilot and saved stats into BattleSceneControl
	/// statics, starts an empty bought-items list, sets the picked map's scene as the target and
	/// opens the loading scene.
	/// </summary>
	public void Play()
	{
		GetComponent<AudioSource>().Play();
		Robot robo = GetComponent<RoboList>().robos[(int)BattleSceneControl.pickedRobo];
		BattleSceneControl.roboPrefab = robo.roboScript.gameObject;
		BattleSceneControl.skillIcons = robo.skills;
		BattleSceneControl.pilot = robo.pilot;
		BattleSceneControl.addStat = PlayerData.GetCurrent().GetRoboStat(BattleSceneControl.pickedRobo);
		BattleSceneControl.boughtItems = new System.Collections.Generic.List<int>();
		LoadingScreen.battleSceneName = GetComponent<MapList>().mapList[PlayerData.GetCurrent().pickedMap].scene;
		Application.LoadLevel("loadingGame");
	}
}
