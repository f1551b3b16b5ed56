using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The menu's part that other scripts call: the play count and banners handed on by the login,
/// the menu's achievements, the score's loading sign and the alert panel.
/// </summary>
public class MainMenuControl : MonoBehaviour
{
    public static int playCount;
    public static List<Banner> banners;

    public AchievementManager achivMgr;
    public GameObject loadingScore;
    public GameObject pnlAlert;
    public Text txtAlert;

    void Start()
    {
        achivMgr.Init();
    }

    public void HideLoadinScore()
    {
        loadingScore.SetActive(false);
    }

    /// <summary>
    /// tipe is the alert's kind as the callers pass it (2 for a notice); the panel shows message.
    /// </summary>
    public void ShowAlert(int tipe, string message)
    {
        txtAlert.text = message;
        pnlAlert.SetActive(true);
    }
}
