using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class Language{
	public string code;
	public List<string> code3s;
	public Sprite flag;
	public string nama;
}

/// <summary>
/// Entries are filled in the Inspector; each holds code, code3s, flag and nama.
/// </summary>
public class LanguageList : MonoBehaviour {

	public List<Language> list;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
