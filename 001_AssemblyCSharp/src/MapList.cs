using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable so Map entries can be edited in the Inspector inside MapList.
/// </summary>
[System.Serializable]
public class Map {
    public Sprite gambar;
    public string nama;
    public string desc;
    public string scene;
    public float price;
}

public class MapList : MonoBehaviour {

    public List<Map> mapList;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
