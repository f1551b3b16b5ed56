using UnityEngine;

public class PilotList : MonoBehaviour {
	public PilotAccList accList;
	public Pilot[] pilots;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// id must be a valid index into pilots.
	/// </summary>
	public GameObject GetObject(int id,Pilot.PilotType pilotType)
	{
		return pilots[id].GetObject(pilotType);
	}
}
