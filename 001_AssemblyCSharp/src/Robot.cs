/*
* Robot
* menyimpan spec robo
*/
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// PickerControl copies pilot, skills and the script's GameObject into BattleSceneControl when
/// starting a battle.
/// </summary>
[System.Serializable]
public class Robot {
	public string nama;
	public string desc;
	public RoboScript roboScript;
	public Sprite imgHiScore;
	public Sprite[] imgMains;
	public Sprite[] skins;
	public ObscuredInt price;
	public ObscuredInt pilot;
	public Skill[] skills;
}
