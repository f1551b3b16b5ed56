/*
 * Shows one icon with a whole-second countdown for each active buff on the player robot, polling
 * its flags every frame. Update adds or removes icons by code 1, 2 or 3, then refreshList slides
 * the column and each icon into place. The buffs list and the container's children stay in step:
 * the entry at index i is drawn by container child i+1, because child 0 is not an icon.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuffDurationIconControl : MonoBehaviour {
	public BattleSceneControl battleControl;
	public GameObject container;
	public GameObject template;
	public Sprite[] icons;
	private List<int> buffs;
	// Use this for initialization
	void Start () {
		buffs = new List<int>();
	}
	
	// Update is called once per frame
	void Update () {
		if(battleControl.roboObj.GetComponent<RoboScript>().isDD)
			addToList(1);
		else
			removeFromList(1);
		if(battleControl.roboObj.GetComponent<RoboScript>().isInvul)
			addToList(2);
		else
			removeFromList(2);
		if(battleControl.roboObj.GetComponent<RoboScript>().isHaste)
			addToList(3);
		else
			removeFromList(3);
		refreshList();
	}

	/// <summary>
	/// The codes index icons directly, so icons needs at least four entries. A new icon starts 100
	/// lower for each earlier icon, e.g. the third lands at y = -200.
	/// </summary>
	private void addToList(int kode){
		if(!buffs.Contains(kode)){
			buffs.Add(kode);
			GameObject b = GameObject.Instantiate(template) as GameObject;
			b.transform.SetParent(container.transform);
			b.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -100 * (buffs.Count-1), 0);
			b.GetComponent<RectTransform>().localScale = Vector3.one;
			b.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
			b.GetComponent<Image>().sprite = icons[kode];
		}
	}

	private void removeFromList(int kode){
		if(buffs.Contains(kode)){
			Destroy(container.transform.GetChild((buffs.IndexOf(kode) + 1)).gameObject);
			buffs.Remove(kode);
		}
	}

	private void refreshList(){
		if(battleControl.pnlQuestComplete.GetComponent<CanvasGroup>().alpha == 0){
			// While the quest-complete panel is hidden the column rises at 300 units per second
			// until it passes -280; otherwise it sinks until it is below -400.
			if(container.GetComponent<RectTransform>().anchoredPosition.y < -280){
				container.GetComponent<RectTransform>().anchoredPosition += Vector2.up * (300 * Time.deltaTime);
			}
		}
		else{
			if(container.GetComponent<RectTransform>().anchoredPosition.y > -400){
				container.GetComponent<RectTransform>().anchoredPosition -= Vector2.up * (300 * Time.deltaTime);
			}
		}

		for(int i=0; i<buffs.Count; i++){
			int durasi = 0;
			switch(buffs[i]){
			case 1:durasi = Mathf.FloorToInt(battleControl.roboObj.GetComponent<RoboScript>().ddTime);break;
			case 2:durasi = Mathf.FloorToInt(battleControl.roboObj.GetComponent<RoboScript>().invulTime);break;
			case 3:durasi = Mathf.FloorToInt(battleControl.roboObj.GetComponent<RoboScript>().hasteTime);break;
			}

			GameObject b = container.transform.GetChild(i+1).gameObject;
			b.transform.GetChild(0).GetComponent<Text>().text = ""+durasi;
			// Icons only ever move up, so after a removal the later ones close the gap: an icon at
			// -200 that becomes index 1 climbs to -100 in about a third of a second.
			if(b.GetComponent<RectTransform>().anchoredPosition.y < -100*i){
				b.GetComponent<RectTransform>().anchoredPosition = b.GetComponent<RectTransform>().anchoredPosition + Vector2.up * Time.deltaTime * 300;
			}
		}
	}
}
