/*
 * RoboList
 * menyimpan data robot
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RoboList : MonoBehaviour {
	/// <summary>
	/// Robot specs, filled in on this component in the Inspector.
	/// </summary>
	public Robot[] robos;
}
