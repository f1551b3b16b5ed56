// Jobs 2 to 6 (login) through the login scene, against the game server stand-in started on a free
// loopback port; and the branches LoginControl has.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts with a fresh engine, a registered loadingMenu scene, English, no banners, and
/// player p1 named Ann in the environment; Dispose undoes the culture, the environment variables
/// and any server process.
/// </summary>
public class LoginTests : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    readonly CultureInfo culture = CultureInfo.CurrentCulture;
    /// <summary>
    /// Set only by Serve; Dispose kills it together with its child processes.
    /// </summary>
    Process server;

    public LoginTests()
    {
        TestHost.Fresh();
        EngineHost.RegisterScene("loadingMenu", () => new GameObject("menu"));
        LocalizationText.SetLanguage("EN");
        MainMenuControl.banners = null;
        SetPlayer("p1", "Ann");
        // Until Serve starts one, the game points at a free port where nothing listens.
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://" + IPAddress.Loopback + ":" + FreePort());
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        CultureInfo.CurrentCulture = culture;
        SetPlayer(null, null);
        Environment.SetEnvironmentVariable("GAME_SERVER", null);
        if (server != null)
        {
            server.Kill(true);
            server.WaitForExit();
            server.Dispose();
        }
    }

    static void SetPlayer(string id, string name)
    {
        Environment.SetEnvironmentVariable("GAME_PLAYER_ID", id);
        Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", name);
    }

    static int FreePort()
    {
        // Binding to port 0 makes the OS pick a free port, which is read back and released at
        // once.
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // Starts the built stand-in (stubs/GameServer) on a free port and points GAME_SERVER at it.
    void Serve(params string[] args)
    {
        int port = FreePort();
        string dir = AppContext.BaseDirectory;
        // The test output's parent folder names the build configuration, so the server DLL is
        // taken from the same configuration folder.
        string config = new DirectoryInfo(dir).Parent.Name;
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.GetFullPath(Path.Combine(dir, "../../../../stubs/GameServer/bin", config, "net10.0/GameServer.dll")));
        start.ArgumentList.Add("--port");
        start.ArgumentList.Add(port.ToString());
        foreach (string a in args)
            start.ArgumentList.Add(a);
        server = Process.Start(start);
        // Connects every 100 ms until the server accepts; the filter stops catching at i = 100, so
        // the 101st failed connect throws and fails the test.
        for (int i = 0; ; i++)
        {
            try
            {
                using (TcpClient c = new TcpClient())
                    c.Connect(IPAddress.Loopback, port);
                break;
            }
            catch (SocketException) when (i < 100)
            {
                Thread.Sleep(100);
            }
        }
        // GAME_SERVER is repointed only once the port accepts connections.
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://" + IPAddress.Loopback + ":" + port);
    }

    void Login()
    {
        Program.Run("load login");
        Program.Run("wait 1");
    }

    /// <summary>
    /// Saves the player with the given coin count, and the settings too when a language is given;
    /// then clears both from memory and resets to EN, so the next Login has to read them from disk.
    /// </summary>
    static void SaveGame(int coin, string language)
    {
        PlayerData.GetCurrent().coin = coin;
        SaveLoad.Save();
        PlayerData.current = null;
        if (language != null)
        {
            LocalizationText.SetLanguage(language);
            SaveLoad.SaveSetting();
            BattleSetting.current = null;
        }
        LocalizationText.SetLanguage("EN");
    }

    void AssertAt(string scene)
    {
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // A logged exception fails the check whatever scene was reached.
        Assert.DoesNotMatch(@"Error: \w*Exception", log.ToString());
    }

    static GameObject Find(string name)
    {
        return Scenes.Find(name);
    }

    [Fact]
    public void ReturningPlayerLoadsSaveSettingsAndBannersThenMenu()
    {
        // One banner, given as the link and then the image.
        Serve("--banner", "http://shop.test/", "http://shop.test/b.png");
        SaveGame(77, "KR");
        Login();
        AssertAt("loadingMenu");
        Assert.Equal(77, PlayerData.current.coin);
        Assert.Equal("KR", LocalizationText.GetLanguage());
        Assert.Equal("http://shop.test/", MainMenuControl.banners[0].url);
        Assert.Equal("http://shop.test/b.png", MainMenuControl.banners[0].imgUrl);
    }

    [Theory]
    [InlineData(true, true, "KR")]
    [InlineData(true, false, "JP")]
    [InlineData(false, true, "KR")]
    [InlineData(false, false, "JP")]
    public void SavedSettingsWinOverTheLanguagePickedFromTheLocale(bool game, bool settings, string expected)
    {
        CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
        SaveGame(0, settings ? "KR" : null);
        if (!game)
            File.Delete(Path.Combine(Application.persistentDataPath, "savedGames.gd"));
        SetPlayer(null, null);
        Login();
        Assert.Equal(expected, LocalizationText.GetLanguage());
        AssertAt(game ? "loadingMenu" : "login");
    }

    [Fact]
    public void FirstRunRegistersAnUnknownPlayerThenFindsItOnTheServer()
    {
        // The unknown id p1 is registered under the name Ann; this first run leaves no local save
        // and no banners.
        Serve();
        Login();
        AssertAt("loadingMenu");
        Assert.Contains("nama Ann", log.ToString());
        Assert.Equal("p1", PlayerData.current.fbid);
        Assert.Equal("ID", PlayerData.current.countryCode);
        Assert.False(SaveLoad.IsSaveDataExist());
        Assert.Null(MainMenuControl.banners);

        // The same account on a fresh device: the server's player is taken and saved.
        PlayerData.current = null;
        SetPlayer("p1", "Bob");
        Login();
        AssertAt("loadingMenu");
        Assert.Equal("Ann", PlayerData.current.nama);
        Assert.True(SaveLoad.IsSaveDataExist());
    }

    [Fact]
    public void CountryOutsideTheListBecomesGlobal()
    {
        // The server reports a country code outside the game's list, and the player gets "global".
        Serve("--country", "XX");
        Login();
        AssertAt("loadingMenu");
        Assert.Equal("global", PlayerData.current.countryCode);
    }

    [Fact]
    public void FailedSignInOrServerDownShowsErrorAndRetryReloadsLogin()
    {
        SetPlayer(null, null);
        Login();
        // With no player, sign-in fails and pnlError shows.
        Assert.True(Find("pnlError").activeSelf);

        SetPlayer("p1", "Ann");
        GameObject before = Find("pnlError");
        // Retry reloads the login scene, so the old panel is gone; this time sign-in works but
        // nothing listens at GAME_SERVER, and txtDebug shows the run stopped at GetCountry.
        Program.Run("tap LoginControl Retry");
        Program.Run("wait 1");
        Assert.True(before == null);
        Assert.True(Find("pnlError").activeSelf);
        Assert.Equal("GetCountry", Find("txtDebug").GetComponent<Text>().text);

        Serve();
        // With a server up, the same Retry reaches the menu.
        Program.Run("tap LoginControl Retry");
        Program.Run("wait 1");
        AssertAt("loadingMenu");
    }

    [Fact]
    public void GuestLogsInWithAClickAndGoesToMenu()
    {
        Serve();
        SetPlayer(null, null);
        Login();
        AudioSource audio = Find("LoginControl").GetComponent<AudioSource>();
        Assert.False(audio.isPlaying);
        // The click plays the control's sound before the guest login goes on.
        Program.Run("tap LoginControl LogInGuest");
        Assert.True(audio.isPlaying);
        Program.Run("wait 1");
        AssertAt("loadingMenu");
        Assert.True(PlayerData.current.isGuest);
        Assert.Equal("Guest", PlayerData.current.nama);
    }

    [Fact]
    public void ChosenLanguageShowsItsFlagAndLabelAndIsSaved()
    {
        SetPlayer(null, null);
        Login();
        Program.Run("tap LoginControl OpenLanguageSelector");
        Assert.True(Find("pnlSelectBahasa").activeSelf);
        Program.Run("tap LoginControl ChangeLanguage JP");
        Assert.False(Find("pnlSelectBahasa").activeSelf);
        Assert.Equal("flag_JP", Find("imgSelectedBahasa").GetComponent<Image>().sprite.name);
        Assert.Equal("日本語", Find("txtLanguage").GetComponent<Text>().text);
        // Reset to EN and drop the settings in memory, then reload from disk to show JP was saved.
        LocalizationText.SetLanguage("EN");
        BattleSetting.current = null;
        SaveLoad.LoadSetting();
        Assert.Equal("JP", LocalizationText.GetLanguage());
        AssertAt("login");
    }

    [Fact]
    public void StartUpCallsReachAnalyticsFacebookAndSignIn()
    {
        // Values the startup has to reset: playCount back to 0 and the sleep timeout to never
        // sleep.
        MainMenuControl.playCount = 5;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        SetPlayer(null, null);
        Login();
        string text = log.ToString();
        Assert.Matches(@"(?s)setAppsFlyerKey YOUR_APPSFLYER_DEV_KEY_HERE\n.*AppsFlyerId = local-", text);
        foreach (string call in new[] { "setIsDebug True", "createValidateInAppListener", "loadConversionData", "trackAppLaunch" })
            Assert.Contains("AppsFlyer." + call, text);
        Assert.Contains("FB.ActivateApp", text);
        Assert.Contains("PlayGamesPlatform.Activate", text);
        Assert.True(FB.IsInitialized);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(0, MainMenuControl.playCount);
        AssertAt("login");
    }
}
