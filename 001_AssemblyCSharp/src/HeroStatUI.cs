/*
 * Draws the player's health and shield bars as rows of segment images spread across 360 units.
 * InitUI must run first: it stores the robot and clones segments from a template nested under each
 * panel. LateUpdate then sets the fill of each panel's first child image to the remaining
 * fraction, skipping it while no robot is set or the remaining value is negative.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroStatUI : MonoBehaviour {
    public RoboScript robo;
    public GameObject pnlHeart;
    private GameObject[] hearts;

    public GameObject pnlShield;
    private GameObject[] shields;

    // Use this for initialization
    void Start () {
	
	}

    void LateUpdate()
    {
		if (robo != null && robo.HPrem >= 0)
			pnlHeart.transform.GetChild (0).GetComponent<Image> ().fillAmount = (float)robo.HPrem / (float)robo.HP;
		if (robo != null && robo.shieldRem >= 0)
			pnlShield.transform.GetChild (0).GetComponent<Image> ().fillAmount = (float)robo.shieldRem / (float)robo.shield;
    }

    public void InitUI(RoboScript robo)
    {
        this.robo = robo;
        GameObject template = pnlHeart.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
		// One segment per 500 HP at 360/HP units per HP. For HP 1200: three segments at x 0, 150
		// and 300; the first two are 145 wide, leaving a 5 unit gap, and the last covers the
		// leftover 200 HP and is 60 wide.
		hearts = new GameObject[Mathf.CeilToInt((float)robo.HP / 500)];
        float unit = 360f / (float)(robo.HP);
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i] = GameObject.Instantiate(template);
            hearts[i].transform.SetParent(template.transform.parent);
			hearts[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(unit * 500 * i, 0);
            hearts[i].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            hearts[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			if(i == hearts.Length-1){
				if(robo.HP == (500 * (i+1))){//pasti 500
					hearts[i].GetComponent<RectTransform>().sizeDelta = new Vector2(500 * unit, 22);
				}
				else{//sisa hp/500
					hearts[i].GetComponent<RectTransform>().sizeDelta = new Vector2((robo.HP % 500) * unit, 22);
				}
			}else{
				hearts[i].GetComponent<RectTransform>().sizeDelta = new Vector2(500 * unit - 5, 22);
			}
        }

        this.robo = robo;
        template = pnlShield.transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
		// One segment per shield point over the same width, e.g. shield 4 gives segments 85 wide
		// at x 0, 90, 180 and 270.
		shields = new GameObject[Mathf.CeilToInt((float)robo.shield)];
		unit = 360/robo.shield;
        for (int i = 0; i < shields.Length; i++)
        {
            shields[i] = GameObject.Instantiate(template);
            shields[i].transform.SetParent(template.transform.parent);
            shields[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(unit * i, 0);
            shields[i].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            shields[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
			shields[i].GetComponent<RectTransform>().sizeDelta = new Vector2(unit - 5, 22);
        }
    }
}
