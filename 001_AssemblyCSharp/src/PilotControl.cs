/*
 * Swaps the head mesh's main texture to a pilot expression, chosen by enum or by int, and skips
 * any expression whose texture is unset.
 */
using UnityEngine;

public class PilotControl : MonoBehaviour {
	public SkinnedMeshRenderer headMesh;
	public Texture normal;
	public Texture battle;
	public Texture win;
	public GameObject accDummy;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int ActiveAccessory;
	
	public void RefreshAccessories()
	{
	}

	public void changeTexture(Expression exp)
	{
		if(exp==Expression.normal && normal!=null){
			headMesh.material.mainTexture = normal;
		}
		if(exp==Expression.battle && battle!=null){
			headMesh.material.mainTexture = battle;
		}
		if(exp==Expression.win && win!=null){
			headMesh.material.mainTexture = win;
		}
	}

	/// <summary>
	/// Int form of changeTexture: 0 normal, 1 battle, 2 win; any other value changes nothing.
	/// </summary>
	public void changeFace(int exp)
	{
		if(exp==0 && normal!=null){
			headMesh.material.mainTexture = normal;
		}
		if(exp==1 && battle!=null){
			headMesh.material.mainTexture = battle;
		}
		if(exp==2 && win!=null){
			headMesh.material.mainTexture = win;
		}
	}
}
