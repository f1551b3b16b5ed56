/*
 * Fills the main menu's Text labels, assigned in the inspector, with strings looked up by key from
 * LocalizationText. Start runs RefreshAllText once when the component starts; because that method
 * is public, other code can call it again to rewrite every label, for example after the language
 * has changed. GetLblPilot stands apart: it returns one pilot name for a numeric code instead of
 * writing to a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLocalization : MonoBehaviour {
	/// <summary>
	/// RefreshAllText writes every Text field below, so each one must be assigned in the inspector;
	/// an unassigned field throws at its line and leaves the labels after it unset.
	/// </summary>
	public Text btnToBattle;
	public Text lblHighScore;

	public Text btnToBattleWorld;
	public Text lblHighScoreWorld;

	public Text lblRoboSkin;
	public Text lblChargeAttack;
	public Text lblScore;
	public Text lblShop;
	public Text lblRobo;
	public Text lblAchievement;
	public Text lblPleaseLoginAch;
	public Text lblFree;
	public Text lblHotDeal;
	public Text lblBest;
	public Text lblRoboListUnlockMikha;
	public Text lblRoboListUnlockPingy;
	
	public Text lblSetting;
	public Text lblGraphic;
	public Text lblAudio;
	public Text lblAim;
	public Text lblController;
	public Text lblCredit;
	public Text lblProlog;

	public Text lblChooseWorld;
	public Text lblAimWorld;
	public Text lblBuyPowerUp;

	public Text lblAchievementTitle;

	public Text lblLocalRank;
	public Text lblGlobalRank;
	public Text lblWorldNews;
	public Text lblTotalRobo;
	public Text lblTotalWar;
	public Text lblTotalKill;
	public Text lblTotalBossKill;
	public Text lblTotalMarv;
	public Text lblLongestWar;
	public Text lblMaxStage;
	public Text lblCompletedQuest;
	public Text lblClearedAchievement;
	public Text lblChooseTitle;
	public Text lblRecentWar;
	public Text lblKill;
	public Text lblGold;
	public Text lblStage;
	public Text lblTime;
	public Text lblAlienDestroyed;
	public Text lblBestCountry;
	public Text lblOtherContribution;
	public Text lblLeaderReward;

	public Text lblNoMail;

	// Use this for initialization
	void Start () {
		// Runs once before the first frame update, so the labels show the current language from
		// the start.
		RefreshAllText();
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Each label gets the string for the key passed to LocalizationText.GetText. Keys don't always
	/// match field names: lblAudio reads lblSound, lblCredit reads btnCredits and lblScore reads
	/// btnScore. When a label shows the wrong text, check the key string, not the field.
	/// </summary>
	public void RefreshAllText(){
		lblHighScore.text=LocalizationText.GetText("lblHiScore");
		btnToBattle.text=LocalizationText.GetText("btnToBattle");

		// The world screen's copies reuse the same keys as the two labels above, so both screens
		// show the same text.
		lblHighScoreWorld.text=LocalizationText.GetText("lblHiScore");
		btnToBattleWorld.text=LocalizationText.GetText("btnToBattle");

		lblRoboSkin.text=LocalizationText.GetText("lblRoboSkin");
		lblChargeAttack.text=LocalizationText.GetText("lblChargeAttack");
		lblScore.text=LocalizationText.GetText("btnScore");
		lblShop.text=LocalizationText.GetText("btnShop");
		lblRobo.text=LocalizationText.GetText("btnRobo");
		lblAchievement.text=LocalizationText.GetText("btnAchievement");
		lblPleaseLoginAch.text=LocalizationText.GetText("lblPleaseLogin");
		lblFree.text=LocalizationText.GetText("lblFree");
		lblHotDeal.text=LocalizationText.GetText("lblHotDeal");
		
		lblBest.text=LocalizationText.GetText("lblBest");
		lblRoboListUnlockMikha.text=LocalizationText.GetText("lblUnlockMikha");
		lblRoboListUnlockPingy.text=LocalizationText.GetText("lblUnlockPingy");


		lblSetting.text=LocalizationText.GetText("lblSetting");

		lblGraphic.text=LocalizationText.GetText("lblGraphic");
		lblAudio.text=LocalizationText.GetText("lblSound");
		lblAim.text=LocalizationText.GetText("lblAim");
		lblController.text=LocalizationText.GetText("lblController");
		lblCredit.text=LocalizationText.GetText("btnCredits");
		lblProlog.text=LocalizationText.GetText("btnProlog");

		lblChooseWorld.text=LocalizationText.GetText("lblChooseWorld");
		// Shares the lblAim key with the settings screen's lblAim label.
		lblAimWorld.text=LocalizationText.GetText("lblAim");
		lblBuyPowerUp.text=LocalizationText.GetText("lblBuyPowerUp");

		// Uses the same key as lblAchievement, so the achievement button and the achievement
		// screen title read the same string.
		lblAchievementTitle.text=LocalizationText.GetText("btnAchievement");
		lblTotalRobo.text=LocalizationText.GetText("lblPlayerStatTotalRobo");
		lblTotalWar.text=LocalizationText.GetText("lblPlayerStatTotalWar");
		lblTotalKill.text=LocalizationText.GetText("lblPlayerStatTotalKill");
		lblTotalBossKill.text=LocalizationText.GetText("lblPlayerStatTotalBossKill");
		lblTotalMarv.text=LocalizationText.GetText("lblPlayerStatMarvelous");
		lblLongestWar.text=LocalizationText.GetText("lblPlayerStatLongestWar");
		lblMaxStage.text=LocalizationText.GetText("lblPlayerStatFarthestStage");
		lblCompletedQuest.text=LocalizationText.GetText("lblPlayerStatQuestCompleted");
		lblClearedAchievement.text=LocalizationText.GetText("lblPlayerStatClearedAchievement");
		lblChooseTitle.text=LocalizationText.GetText("lblachievementtitle");
		lblRecentWar.text=LocalizationText.GetText("lblPlayerStatRecentWar");
		lblKill.text=LocalizationText.GetText("lblPlayerStatKill");
		lblGold.text=LocalizationText.GetText("lblPlayerStatGold");
		lblStage.text=LocalizationText.GetText("lblPlayerStatStage");
		lblTime.text=LocalizationText.GetText("lblPlayerStatTime");


		lblLocalRank.text=LocalizationText.GetText("btnLocalRank");
		lblGlobalRank.text=LocalizationText.GetText("btnGlobalRank");
		lblWorldNews.text=LocalizationText.GetText("btnWorldNews");
		lblAlienDestroyed.text=LocalizationText.GetText("lblAlienDestroyed");
		lblBestCountry.text=LocalizationText.GetText("lblBestCountry");
		lblOtherContribution.text=LocalizationText.GetText("lblOtherContribution");
		// The localized string holds the literal marker ENTERCHAR where a line break belongs, and
		// Replace turns each occurrence into a newline. For example, "A ENTERCHAR B" becomes "A ",
		// then a new line, then " B".
		lblLeaderReward.text=LocalizationText.GetText("btnlocalrankreward").Replace("ENTERCHAR","\n");

		lblNoMail.text=LocalizationText.GetText("lblnomail");



	}

	/// <summary>
	/// Maps a pilot code to a localized name: 0 gives lblPilotTomat and 1 gives lblPilotMikha.
	/// Every other value, such as 2, 5 or -1, falls through to lblPilotPingy.
	/// </summary>
	public string GetLblPilot(int kode){

		if (kode==0) {
			return LocalizationText.GetText("lblPilotTomat");
		}else if(kode==1){
			return LocalizationText.GetText("lblPilotMikha");

		}
		return LocalizationText.GetText("lblPilotPingy");
	}


}
