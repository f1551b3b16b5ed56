/*
 * Builds the in-battle item bar: Start widens the container by 150 per bought item and puts each
 * item's icon on the matching child, which must already exist; UseItem hands the item code to
 * BattleSceneControl.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonControl : MonoBehaviour {

	public BattleSceneControl battleControl;
	public GameObject container;
	public Sprite[] icons;
	// Use this for initialization
	void Start () {
		container.GetComponent<RectTransform>().sizeDelta = new Vector2(BattleSceneControl.boughtItems.Count * 150, 300);
		for (int i=0; i<BattleSceneControl.boughtItems.Count; i++) {
			container.transform.GetChild(i).GetComponent<Image>().sprite = icons[BattleSceneControl.boughtItems[i]];
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UseItem(int kode){
		battleControl.UseItem (kode);		
	}
}
