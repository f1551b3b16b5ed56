/*
 * Sets this object's Image to the sprite of the first flag whose code matches without regard to
 * case; an unknown code leaves the image unchanged.
 */
using UnityEngine;

public class FlagSelector : MonoBehaviour {

	public Flag[] flags;

	[System.Serializable]
	public struct Flag{
		public string code;
		public Sprite sprite;
	}

	public void ChangeFlag(string code){
		foreach(Flag f in flags){
			if(f.code.ToUpper()==code.ToUpper()){
				GetComponent<UnityEngine.UI.Image>().sprite=f.sprite;
				return;
			}
		}
	}
}
