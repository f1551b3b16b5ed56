/*
 * Keeps the game options in one static Setting shared by every caller and drives a settings panel
 * of paired buttons for graphics, aim, sound and controller. Each Set method stores the chosen
 * value, calls Awake again to redraw the panel, then calls SaveLoad.SaveSetting. Awake marks the
 * selected button of each pair as non-interactable with a white label and the other as
 * interactable with a grey label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSetting : MonoBehaviour {

	public static Setting current;
	public Button btnGraphic1;
	public Button btnGraphic2;
	public Button btnAim1;
	public Button btnAim2;
	public Button btnSound1;
	public Button btnSound2;
	public Button btnCtr1;
	public Button btnCtr2;

	// Use this for initialization
	void Start () {
		GetCurrent();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Creates the Setting on first use and overwrites its language from LocalizationText on every
    /// call, so callers always see the current language.
    /// </summary>
    public static Setting GetCurrent()
    {
        if (current == null)
            current = new Setting();
        current.language = LocalizationText.GetLanguage();

        return current;
    }

	/// <summary>
	/// 0 selects quality level 0 at 15 fps, and any other value selects level 1 at 24 fps, but the
	/// raw value is what gets stored.
	/// </summary>
	public void SetGraphic(int g){
		if(g == 0){
			QualitySettings.SetQualityLevel(0);
			Application.targetFrameRate = 15;
		}
		else{
			QualitySettings.SetQualityLevel(1);
			Application.targetFrameRate = 24;
		}

		current.graphic = g;
		Awake();
		SaveLoad.SaveSetting();
	}

	public void SetSound(int g){
		current.sound = g;
		Awake();
		SaveLoad.SaveSetting();
	}

	public void SetAim(int g){
		current.aim = g;
		Awake();
		SaveLoad.SaveSetting();
	}

	public void SetController(int g){
		current.controller = g;
		Awake();
		SaveLoad.SaveSetting();
	}
	
	void Awake () {
		GetCurrent();
		// Only 0 selects the first button of a pair; any nonzero value, including the default 1
		// from Setting, selects the second.
		if(current.graphic == 0){
			btnGraphic1.interactable = false;
			btnGraphic2.interactable = true;
			btnGraphic1.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			btnGraphic2.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
		}
		else{
			btnGraphic1.interactable = true;
			btnGraphic2.interactable = false;
			btnGraphic1.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
			btnGraphic2.transform.GetChild(0).GetComponent<Text>().color = Color.white;
		}

		if(current.aim == 0){
			btnAim1.interactable = false;
			btnAim2.interactable = true;
			btnAim1.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			btnAim2.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
		}
		else{
			btnAim2.interactable = false;
			btnAim1.interactable = true;
			btnAim1.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
			btnAim2.transform.GetChild(0).GetComponent<Text>().color = Color.white;
		}

		if(current.sound == 0){
			btnSound1.interactable = false;
			btnSound2.interactable = true;
			btnSound1.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			btnSound2.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
		}
		else{
			btnSound1.interactable = true;
			btnSound2.interactable = false;
			btnSound1.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
			btnSound2.transform.GetChild(0).GetComponent<Text>().color = Color.white;
		}

		if(current.controller == 0){
			btnCtr1.interactable = false;
			btnCtr2.interactable = true;
			btnCtr1.transform.GetChild(0).GetComponent<Text>().color = Color.white;
			btnCtr2.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
		}
		else{
			btnCtr1.interactable = true;
			btnCtr2.interactable = false;
			btnCtr1.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
			btnCtr2.transform.GetChild(0).GetComponent<Text>().color = Color.white;
		}
	}

	/// <summary>
	/// Uses the stored graphic value directly as the quality index, which matches SetGraphic for 0
	/// and 1; the frame rate is not changed here.
	/// </summary>
	public static void Apply(){
		QualitySettings.SetQualityLevel(GetCurrent().graphic);
	}
}
