// The login scene: StartUp, and LoginControl with its buttons, panels, flags, language list and click
// sound. Its server addresses come from env GAME_SERVER (default http://127.0.0.1:5080, where
// stubs/GameServer listens).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    public static class LoginScene
    {
        /// <summary>
        /// Hands Build to EngineHost under the name "login"; nothing in this class calls Build
        /// itself.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterScene("login", Build);
        }

        static void Build()
        {
            Make("StartUp").AddComponent<StartUp>();
            GameObject canvas = Make("Canvas");
            GameObject go = Make("LoginControl");
            // The AudioSource is added to the same object before LoginControl, so it is already
            // there by the time LoginControl is attached.
            go.AddComponent<AudioSource>();
            LoginControl login = go.AddComponent<LoginControl>();
            login.audioClick = new AudioClip { name = "click" };
            login.fb = Make("fb", canvas);
            login.guest = Make("guest", canvas);
            login.loading = Make("loading", canvas);
            login.pnlSelectBahasa = Make("pnlSelectBahasa", canvas);
            login.pnlSelectBahasa.SetActive(false);
            login.imgSelectedBahasa = Add<Image>("imgSelectedBahasa", canvas);
            login.txtLanguage = Label("txtLanguage", canvas);
            login.pnlError = Make("pnlError", canvas);
            login.pnlError.SetActive(false);
            login.txtDebug = Label("txtDebug", canvas);
            login.pnlPopUp = Make("pnlPopUp", canvas);
            login.imgPopUp = Make("imgPopUp", login.pnlPopUp);
            login.loadingPopUp = Make("loadingPopUp", login.pnlPopUp);
            // The panel is hidden only after imgPopUp and loadingPopUp are made under it, so
            // hiding the parent hides both children as well.
            login.pnlPopUp.SetActive(false);

            // Flags in LoginControl.ChangeLanguage's order; each language with its ISO 639-2 code,
            // as java.util.Locale's getISO3Language gives it.
            string[] codes = { "EN", "ID", "KR", "JP" };
            string[] code3s = { "eng", "ind", "kor", "jpn" };
            // The flags array is sized from codes, so flag i and language i in langList.list
            // describe the same language.
            login.benderas = new Sprite[codes.Length];
            login.langList = go.AddComponent<LanguageList>();
            login.langList.list = new List<Language>();
            for (int i = 0; i < codes.Length; i++)
            {
                login.benderas[i] = new Sprite { name = "flag_" + codes[i] };
                // Each Language gets a list holding just the one three-letter code at the same
                // index, for example "KR" with "kor".
                login.langList.list.Add(new Language { code = codes[i], code3s = new List<string> { code3s[i] } });
            }

            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            // An unset or empty GAME_SERVER falls back to the default. Trailing slashes are
            // trimmed, so a value ending in "/" or "//" still joins with "/API/..." below without
            // a doubled slash.
            server = (string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server).TrimEnd('/');
            login.URLPLAYERDETAIL = server + "/API/player/getplayerdetail.php";
            login.URLSETPLAYER = server + "/API/player/setplayerdetail.php";
            login.URLBANNER = server + "/API/banner/getbanner.php";
            // Unlike the three PHP endpoints above, this one keeps a trailing slash.
            login.URLCOUNTRY = server + "/json/";
        }
    }
}
