/*
 * Serializable accessory entry: lookup code, accessory type and object.
 */
using UnityEngine;

[System.Serializable]
public class PilotAcc{
	public string code;
	public PilotAccType type;
	public GameObject obj;
}
