/*
 * Runs the login screen and chains the calls that fill PlayerData.GetCurrent() before the menu
 * scene loads. Start initialises AppsFlyer, Play Games and the ServerConnection and picks a
 * language. It then either loads the local save and goes straight to CheckBanner, or authenticates
 * the social user and runs GetCountry and then GetUser. GetUser leads to UserExist or to UserNew
 * and RegisterUser, and each path ends in CheckBanner and GoToMenu; guest login also jumps to
 * CheckBanner. Network and authentication failures show pnlError, from which Retry reloads the
 * login scene, and serconn is created in Start, so every server call depends on Start having run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class LoginControl : MonoBehaviour {
    public GameObject fb;
    public GameObject guest;
    public GameObject loading;
    public AudioClip audioClick;
    public GameObject pnlSelectBahasa;
    public Image imgSelectedBahasa;
    public Text txtLanguage;
    public GameObject pnlError;
    public Sprite[] benderas;
    public Text txtDebug;
    public LanguageList langList;
    bool isNew = true;

    /// <summary>
    /// Public serialized fields, so a value set in the Inspector replaces these initial endpoints.
    /// </summary>
    public string URLPLAYERDETAIL = "http://203.0.113.10/API/player/getplayerdetail.php";
    public string URLSETPLAYER = "http://203.0.113.10/API/player/setplayerdetail.php";
    public string URLBANNER = "http://203.0.113.10/API/banner/getbanner.php";
    public string URLCOUNTRY = "http://pro.ip-api.com/json/?key=YOUR_IP_API_KEY";
    private ServerConnection serconn;

    public GameObject pnlPopUp;
    public GameObject imgPopUp;
    public GameObject loadingPopUp;

    void Start () {
        MainMenuControl.playCount = 0;
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setIsDebug(true);
        AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
        AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks", "didReceiveConversionData", "didReceiveConversionDataWithError");
        AppsFlyer.trackAppLaunch();
        // Keeps the screen awake during login instead of letting the device dim it.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        txtDebug.text = "loading";
        PlayGamesPlatform.Activate();
        // serconn must exist before any SendPost call in GetUser, RegisterUser or CheckBanner.
        serconn = new ServerConnection(this);
        fb.SetActive(false);
        guest.SetActive(false);
        loading.SetActive(true);
        // With a local save, social sign-in and the server lookup are skipped: the saved data is
        // loaded and the flow jumps straight to fetching banners.
        if (SaveLoad.IsSaveDataExist())
        {
            if (SaveLoad.IsSavedSettingExist())
            {
                SaveLoad.LoadSetting();
            } else
            {
                // Defaults to "EN"; each list entry whose code3s contains the device's lowercased
                // three-letter language overrides it, so the last match wins. Off Android,
                // GetLanguage returns "Error", lowercased to "error", and the default stays unless
                // an entry matches that.
                string selected = "EN";
                foreach (Language lang in langList.list)
                {
                    if (lang.code3s.Contains(GetLanguage().ToLower()))
                    {
                        selected = lang.code;
                    }
                }
                LocalizationText.SetLanguage(selected);
            }
            SaveLoad.Load();
            CheckBanner();
        }
        else
        {
            if (SaveLoad.IsSavedSettingExist())
            {
                SaveLoad.LoadSetting();
            }
            else
            {
                string selected = "EN";
                string lang = GetLanguage().ToLower();
                txtDebug.text = "lang = " + lang;
                foreach (Language l in langList.list)
                {
                    if (l.code3s.Contains(lang))
                    {
                        selected = l.code;
                    }
                }
                txtDebug.text = "lang = " + selected;
                LocalizationText.SetLanguage(selected);
            }
            // Goes through Play Games after PlayGamesPlatform.Activate; on success the platform
            // user id is stored as fbid and becomes the key that GetUser and RegisterUser send as
            // userid.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    txtDebug.text = "Success";
                    PlayerData.GetCurrent().fbid = Social.localUser.id;
                    PlayerData.GetCurrent().nama = Social.localUser.userName;
                    StartCoroutine(GetCountry());
                }
                else
                {
                    pnlError.SetActive(true);
                }
            });
        }
    }

    // Update is called once per frame
    void Update () {
	
	}

    void Awake()
    {
        if (FB.IsInitialized)
        {
            // Initialises the Facebook SDK once and records an app activation, either immediately
            // or from the init callback.
            FB.ActivateApp();
        }
        else
            FB.Init(
                () =>
                {
                    FB.ActivateApp();
                }, null);
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // timeScale 0 freezes scaled time while the game is hidden; 1 resumes normal speed.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void LogInGuest() {
        GetComponent<AudioSource>().PlayOneShot(audioClick);
        // Guests skip country lookup and server registration and go straight to banners.
        PlayerData.GetCurrent().isGuest = true;
        PlayerData.GetCurrent().nama = "Guest";
        CheckBanner();
    }

    public void UserExist() {
        // Stores the server-loaded PlayerData locally before moving on to banners.
        SaveLoad.Save();
        CheckBanner();
    }

    public void UserNew() {
        RegisterUser();
    }

    public void GoToMenu() {
        Application.LoadLevelAsync("loadingMenu");
    }

    public void GetUser() {
        txtDebug.text = "Get User";
        print("Get User");
        WWWForm form = new WWWForm();
        form.AddField("userid", PlayerData.GetCurrent().fbid);
        serconn.SendPost(URLPLAYERDETAIL, form,
            delegate (string result) {
                txtDebug.text = "get user done";
                SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(result);
                // A result of 1 means the user exists and data holds the stored profile; any other
                // value is treated as a new user.
                int status = json["result"].AsInt;
                if (status == 1) {
                    txtDebug.text = "exist";
                    SimpleJSON.JSONNode data = json["data"];
                    PlayerData.GetCurrent().nama = data["nama"].Value;
                    PlayerData.GetCurrent().coin = data["coin"].AsInt;
                    PlayerData.GetCurrent().highScore = data["highscore"].AsInt;
                    PlayerData.GetCurrent().roboHighScore = data["robohighscore"].AsInt;
                    PlayerData.GetCurrent().SetUnlockedRobo(data["unlockedrobo"].Value);
                    PlayerData.GetCurrent().SetMyAchievement(data["myachievement"].Value);
                    PlayerData.GetCurrent().playCount = data["playcount"].AsInt;
                    PlayerData.GetCurrent().pickedRobo = data["pickedrobo"].AsInt;
                    PlayerData.GetCurrent().pickedMap = data["pickedmap"].AsInt;
                    PlayerData.GetCurrent().isMikhaUnlocked = (data["ismikhaunlocked"].AsInt == 1);
                    PlayerData.GetCurrent().isPingyUnlocked = (data["ispingyunlocked"].AsInt == 1);
                    // unlockedmap is a ';'-separated list with empty entries dropped, e.g. "0;2;"
                    // becomes [0, 2]. A non-numeric entry makes Convert.ToInt32 throw, and the
                    // rest of this callback, including the Invoke, does not run.
                    string[] maps = data["unlockedmap"].Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    PlayerData.GetCurrent().unlockedMap = new List<int>();
                    foreach (string s in maps)
                    {
                        print(s);
                        PlayerData.GetCurrent().unlockedMap.Add(Convert.ToInt32(s));
                    }
                    // An empty or missing list is replaced by [0], so at least map 0 is unlocked.
                    if (PlayerData.GetCurrent().unlockedMap.Count == 0)
                    {
                        PlayerData.GetCurrent().unlockedMap = new List<int>();
                        PlayerData.GetCurrent().unlockedMap.Add(0);
                    }
                    PlayerData.GetCurrent().countryCode = data["countrycode"].Value;
                    PlayerData.GetCurrent().title = data["title"].Value;
                    PlayerData.GetCurrent().totalKill = data["totalkill"].AsInt;
                    PlayerData.GetCurrent().totalBossKill = data["totalbosskill"].AsInt;
                    PlayerData.GetCurrent().totalMarv = data["totalmarv"].AsInt;
                    PlayerData.GetCurrent().longestWar = data["longestwar"].AsInt;
                    PlayerData.GetCurrent().maxStage = data["maxstage"].AsInt;
                    PlayerData.GetCurrent().puPickup = data["pupickup"].AsInt;
                    PlayerData.GetCurrent().totalQuest = data["totalquest"].AsInt;
                    PlayerData.GetCurrent().totalAchievement = data["totalachievement"].AsInt;
                    PlayerData.GetCurrent().lastMap = data["lastmap"].AsInt;
                    PlayerData.GetCurrent().lastRobo = data["lastrobo"].AsInt;
                    PlayerData.GetCurrent().lastKill = data["lastkill"].AsInt;
                    PlayerData.GetCurrent().lastGold = data["lastgold"].AsInt;
                    PlayerData.GetCurrent().lastStage = data["laststage"].AsInt;
                    PlayerData.GetCurrent().lastTime = data["lasttime"].AsInt;
                    // Invoke with zero delay runs UserExist through Unity's invoke scheduling
                    // instead of directly inside the network callback.
                    Invoke("UserExist", 0f);
                } else {
                    txtDebug.text = "notexist";
                    Invoke("UserNew", 0f);
                }
            },
            delegate (string error) {
                txtDebug.text = error;
                pnlError.SetActive(true);
            });
    }

    public void RegisterUser() {
        txtDebug.text = "RegisterUser";
        print("nama " + PlayerData.GetCurrent().nama);
        WWWForm form = new WWWForm();
        form.AddField("userid", PlayerData.GetCurrent().fbid);
        form.AddField("nama", PlayerData.GetCurrent().nama);
        form.AddField("coin", PlayerData.GetCurrent().coin);
        form.AddField("highscore", PlayerData.GetCurrent().highScore);
        form.AddField("robohighscore", PlayerData.GetCurrent().roboHighScore);
        form.AddField("unlockedrobo", PlayerData.GetCurrent().GetUnlockedRobo());
        form.AddField("countrycode", PlayerData.GetCurrent().countryCode);
        form.AddField("myachievement", PlayerData.GetCurrent().GetMyAchievement());
        form.AddField("playcount", PlayerData.GetCurrent().playCount);
        form.AddField("pickedrobo", PlayerData.GetCurrent().pickedRobo);
        form.AddField("pickedmap", PlayerData.GetCurrent().pickedMap);
        form.AddField("ismikhaunlocked", (PlayerData.GetCurrent().isMikhaUnlocked ? 1 : 0));
        form.AddField("ispingyunlocked", (PlayerData.GetCurrent().isPingyUnlocked ? 1 : 0));
        form.AddField("unlockedmap", PlayerData.GetCurrent().GetUnlockedMap());
        form.AddField("title", PlayerData.GetCurrent().title);
        // The career statistics are sent as literal zeros rather than read from PlayerData; only
        // the profile fields above and toprobo come from the current player.
        form.AddField("totalkill", 0);
        form.AddField("totalbosskill", 0);
        form.AddField("totalmarv", 0);
        form.AddField("longestwar", 0);
        form.AddField("maxstage", 0);
        form.AddField("pupickup", 0);
        form.AddField("totalrobo", 0);
        form.AddField("toprobo", PlayerData.GetCurrent().getTopRobo());
        form.AddField("totalmarvelous", 0);
        form.AddField("totalquest", 0);
        form.AddField("totalachievement", 0);
        form.AddField("lastmap", 0);
        form.AddField("lastrobo", 0);
        form.AddField("lastkill", 0);
        form.AddField("lastgold", 0);
        form.AddField("laststage", 0);
        form.AddField("lasttime", 0);
        serconn.SendPost(URLSETPLAYER, form, 
            delegate (string result) {
                print(string.Empty + result);
                SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(result);
                int status = json["result"].AsInt;
                // Only a result of 1 continues to CheckBanner; anything else, like a transport
                // error, stops at the error panel.
                if (status == 1) {
                    CheckBanner();
                } else
                {
                    pnlError.SetActive(true);
                }
            },
            delegate (string error) {
                txtDebug.text = error;
                pnlError.SetActive(true);
            });
    }

    public void CheckBanner()
    {
        WWWForm form = new WWWForm();
        // A single placeholder field is posted; only the response matters.
        form.AddField("tes", 0);
        serconn.SendPost(URLBANNER, form,
        delegate (string result) {
            List<Banner> banners = null;
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(result);
            int status = json["result"].AsInt;
            if (status == 1)
            {
                banners = new List<Banner>();
                SimpleJSON.JSONArray arr = json["data"].AsArray;
                foreach (SimpleJSON.JSONNode node in arr.Childs)
                {
                    Banner b = new Banner(node["url"].Value, node["imgurl"].Value);
                    banners.Add(b);
                }
            }
            // banners stays null when result is not 1 and is also null on a transport error, and
            // both paths still call GoToMenu, so a failed banner request still leads into the
            // menu.
            MainMenuControl.banners = banners;
            GoToMenu();
        },
        delegate (string error) {
            MainMenuControl.banners = null;
            GoToMenu();
        });
    }

    public void OpenLanguageSelector()
    {
        pnlSelectBahasa.SetActive(true);
    }

    public void ChangeLanguage(string kode)
    {
        LocalizationText.SetLanguage(kode);
        // Only EN, ID, KR and JP have flags, at benderas indices 0 to 3; any other code leaves the
        // previous flag sprite showing.
        if (LocalizationText.GetLanguage() == "EN")
        {
            imgSelectedBahasa.sprite = benderas[0];
        }
        if (LocalizationText.GetLanguage() == "ID")
        {
            imgSelectedBahasa.sprite = benderas[1];
        }
        if (LocalizationText.GetLanguage() == "KR")
        {
            imgSelectedBahasa.sprite = benderas[2];
        }
        if (LocalizationText.GetLanguage() == "JP")
        {
            imgSelectedBahasa.sprite = benderas[3];
        }
        txtLanguage.text = LocalizationText.GetText("lblLanguage");
        pnlSelectBahasa.SetActive(false);
        // Saved so that Start's IsSavedSettingExist branch restores this choice instead of
        // re-detecting the device language.
        SaveLoad.SaveSetting();
    }

    public void Retry()
    {
        Application.LoadLevel("login");
    }

    public IEnumerator GetCountry()
    {
        txtDebug.text = "GetCountry";
        WWW www = new WWW(URLCOUNTRY);
        yield return www;

        if (www.error == null)
        {
            string cc = www.text;
            SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(cc);
            if (json["status"].Value.Equals("success"))
            {
                cc = (string)json["countryCode"];
                // IndexOf does a substring search on the comma-joined list: a two-letter code such
                // as "JP" is found and kept, while "MX" is not found and becomes "global".
                if ("CA,ID,JP,KR,CN,TH,VN,PH,US,GB,DE,RU,ES,IT,NL,FR,NO,SE,TW,BR,AR,MY,SG,AU".IndexOf(cc) < 0)
                {
                    cc="global";
                }
                PlayerData.GetCurrent().countryCode = cc;
                txtDebug.text = "lang = " + cc;
                // The country code is set before GetUser so that, for a new user, RegisterUser
                // sends it as countrycode.
                GetUser();
            } else
            {
                pnlError.SetActive(true);
            }
        } else
        {
            pnlError.SetActive(true);
        }
    }
    public static string GetLanguage()
    {
        try
        {
            // Reads the Android default locale through JNI; getISO3Language yields a three-letter
            // ISO 639-2 code such as "eng".
            AndroidJavaClass cls = new AndroidJavaClass("java.util.Locale");
            AndroidJavaObject loc = cls.CallStatic<AndroidJavaObject>("getDefault");
            string name = loc.Call<string>("getISO3Language");
            return name;
        }
        catch (Exception)
        {
            // Any failure, including running where the Android classes are unavailable, yields
            // "Error" instead of throwing to the caller.
            return "Error";
        }
    }
}
