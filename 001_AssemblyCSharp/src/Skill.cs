/*
 * Serializable record of a skill's icon, name and description, editable in the Unity inspector.
 */
using UnityEngine;

[System.Serializable]

public class Skill {
	public Sprite icon;
	public string nama;
	public string desc;
}
