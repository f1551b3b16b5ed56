/*
 * Fills the battle settings and tips labels once at start with localized strings, looked up by key
 * from LocalizationText.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleLocalization : MonoBehaviour {

    public Text lblSetting, lblGraphic, lblAudio, lblAim, lblController,
                lblCharge, lblAttack, lblGold, lblPause, lblScore, lblControl,
                lblHP, lblTips, lblDontShow;

	// Use this for initialization
	void Start () {
        lblSetting.text = LocalizationText.GetText("lblSetting");
        lblGraphic.text = LocalizationText.GetText("lblGraphic");
        lblAudio.text = LocalizationText.GetText("lblSound");
        lblAim.text = LocalizationText.GetText("lblAim");
        lblController.text = LocalizationText.GetText("lblController");

        // Some keys differ from the label names: lblAudio reads "lblSound" and lblHP reads the
        // shield-and-health tip.
        lblHP.text = LocalizationText.GetText("lblBattleTipsShiedlAndHealth");
        lblScore.text = LocalizationText.GetText("lblBattleTipsScoreBoard");
        lblGold.text = LocalizationText.GetText("lblBattleTipsGold");
        lblPause.text = LocalizationText.GetText("lblBattleTipsPausebtn");
        lblCharge.text = LocalizationText.GetText("lblBattleTipsChargebtn");
        lblAttack.text = LocalizationText.GetText("lblBattleTipsAttackbtn");
        // The page-two tips text holds placeholder tokens that become line breaks and Unity
        // rich-text color tags. The colors only render if lblTips has rich text enabled; otherwise
        // the tags show as literal text.
        lblTips.text = LocalizationText.GetText("lblBattleTipsPage2")
                        .Replace("ENTERCHAR", "\n")
                        .Replace("YELLOWCOLOROPEN", "<color=#DBDB10FF>")
                        .Replace("REDCOLOROPEN", "<color=#B00313FF>")
                        .Replace("ORANGECOLOROPEN", "<color=#D5591FFF>")
                        .Replace("COLORCLOSE", "</color>");
        lblDontShow.text = LocalizationText.GetText("lblBattleTipsDontShow");
        lblControl.text = LocalizationText.GetText("lblBattleTipsControlbtn");
    }

    // Update is called once per frame
    void Update () {
	}
}
