/*
 * Drives the start's scenes through Program.Run text commands and checks the engine state they
 * leave behind. Each test calls TestHost.Fresh first. It then registers any scene the flow must
 * reach and alternates Play calls (load, wait, tap, show) with asserts on objects found by name.
 * Waits advance simulated time, so the asserted alpha, position and scene values are checkpoints
 * along timed fades and transitions. The language and the GAME_ADS variable are process-wide. The
 * localization and ad tests therefore restore them in finally blocks.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 1, 7 to 14, 33 and 34: the start's splash, menu, loading, win and model viewer scenes, played by
// typed commands.
public class MenuTests
{
    // Runs the typed commands and returns what they logged; a run that logs an error has not worked.
    static string Play(params string[] commands)
    {
        // Console output is captured for the whole batch of commands. The returned log covers
        // every command in this call and none from earlier Play calls.
        StringWriter output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string c in commands)
                Program.Run(c);
        }
        finally
        {
            // Restoring in finally keeps a throwing command from leaving later tests writing into
            // this buffer.
            Console.SetOut(old);
        }
        // This runs only after the console is restored, so a failing assert here still leaves
        // Console.Out intact.
        Assert.DoesNotContain("Error:", output.ToString());
        return output.ToString();
    }

    /// <summary>
    /// Finds a scene object by name or by slash-separated path, as in "CanvasOverlay/loading", and
    /// returns its T component.
    /// </summary>
    static T Get<T>(string path) where T : Component
    {
        return Scenes.Find(path).GetComponent<T>();
    }

    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    [Theory]
    [InlineData(false, "prologue")]
    [InlineData(true, "login")]
    public void SplashFadesTheLogoThenGoesToLoginOrPrologue(bool saved, string next)
    {
        TestHost.Fresh();
        // An empty login scene is registered so the splash can switch to it in the saved case.
        EngineHost.RegisterScene("login", () => { });
        // Creates the current player data so that Save has a record to write when saved is true.
        // With saved false, the fresh save folder stays empty.
        PlayerData.GetCurrent();
        if (saved)
            SaveLoad.Save();
        // At 0.1 s the logo is mid fade-in, and at 1.0 s it is fully opaque. At 1.6 s it is fading
        // out while the splash is still active, and by 2.1 s the next scene is active.
        Play("load splash", "wait 0.1");
        Image logo = Get<Image>("logo");
        Assert.InRange(logo.color.a, 0.05f, 0.95f);
        Play("wait 0.9");
        Assert.Equal(1f, logo.color.a, 2);
        Play("wait 0.6");
        Assert.InRange(logo.color.a, 0.05f, 0.95f);
        Assert.Equal("splash", Scene());
        Play("wait 0.5");
        Assert.Equal(next, Scene());
    }

    [Fact]
    public void MenuTextsComeInTheChosenLanguage()
    {
        TestHost.Fresh();
        // The language is chosen before the menu loads, so the first texts come in Indonesian.
        LocalizationText.SetLanguage("ID");
        try
        {
            Play("load loadingMenu", "wait 0.1");
            MainMenuLocalization loc = Get<MainMenuLocalization>("Localization");
            Assert.Equal("Bertempur!", loc.btnToBattle.text);
            Assert.Equal("Pengaturan", loc.lblSetting.text);
            // The leader reward label is expected to span two lines.
            Assert.Contains("\n", loc.lblLeaderReward.text);
            LocalizationText.SetLanguage("EN");
            // After the switch, the texts are read again through the RefreshAllText tap.
            Play("tap Localization RefreshAllText");
            Assert.Equal("Battle!", loc.btnToBattle.text);
            Assert.Equal("Tomat", loc.GetLblPilot(0));
            Assert.Equal("Mikha", loc.GetLblPilot(1));
            Assert.Equal("Pingy", loc.GetLblPilot(7));
        }
        finally
        {
            // English is restored even when an assert fails, since the language setting outlives
            // this test.
            LocalizationText.SetLanguage("EN");
        }
    }

    [Fact]
    public void SettingsRepaintTheirPairsAreSavedAndComeBackOnTheNextStart()
    {
        TestHost.Fresh();
        Play("load loadingMenu", "wait 0.1");
        // Each row pairs a Setting method with the prefix of its two option buttons. Value 0 goes
        // with button 1, and value 1 goes with button 2.
        string[,] pairs = { { "SetGraphic", "btnGraphic" }, { "SetSound", "btnSound" }, { "SetAim", "btnAim" }, { "SetController", "btnCtr" } };
        for (int value = 0; value < 2; value++)
        {
            for (int i = 0; i < 4; i++)
            {
                Play("tap Setting " + pairs[i, 0] + " " + value);
                Button first = Get<Button>(pairs[i, 1] + "1"), second = Get<Button>(pairs[i, 1] + "2");
                // The chosen option's button is disabled with white text, and the other stays
                // tappable with gray text. For value 0, btnGraphic1 is not interactable and its
                // label is white.
                Assert.Equal(value != 0, first.interactable);
                Assert.Equal(value == 0, second.interactable);
                Assert.Equal(value == 0 ? Color.white : Color.gray, first.transform.GetChild(0).GetComponent<Text>().color);
                Assert.Equal(value == 0 ? Color.gray : Color.white, second.transform.GetChild(0).GetComponent<Text>().color);
            }
            // The graphic choice sets the quality level to the value and the frame rate to 15 for
            // 0 or 24 for 1.
            Assert.Equal(value, QualitySettings.GetQualityLevel());
            Assert.Equal(value == 0 ? 15 : 24, Application.targetFrameRate);
        }
        // Graphic and aim go to 0 while sound and controller stay at 1 from the last loop pass, so
        // the reload below can tell the two values apart.
        Play("tap Setting SetGraphic 0", "tap Setting SetAim 0");

        // Clearing the in-memory settings and forcing quality level 1 means the 0 read after
        // LoadSetting has to come from what the taps saved.
        BattleSetting.current = null;
        QualitySettings.SetQualityLevel(1);
        SaveLoad.LoadSetting();
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        // After a fresh menu load, the disabled buttons show the saved choices: button 1 for the
        // zeros and button 2 for the ones.
        Play("load loadingMenu", "wait 0.1");
        Assert.False(Get<Button>("btnGraphic1").interactable);
        Assert.False(Get<Button>("btnAim1").interactable);
        Assert.False(Get<Button>("btnSound2").interactable);
        Assert.False(Get<Button>("btnCtr2").interactable);
    }

    [Theory]
    [InlineData(null, 2300, "You got 300 G", "")]
    [InlineData("skipped", 2000, null, "Ad skipped")]
    [InlineData("failed", 2000, null, "I swear this has never happened")]
    [InlineData("none", 2000, "Ad is unavailable, check your connection", "")]
    public void AnAdPays300CoinsOnlyWhenWatched(string ads, int coins, string alert, string logged)
    {
        TestHost.Fresh();
        LocalizationText.SetLanguage("EN");
        // GAME_ADS picks how the ad ends. Unset means watched, and the other values are skipped,
        // failed or none.
        string was = Environment.GetEnvironmentVariable("GAME_ADS");
        Environment.SetEnvironmentVariable("GAME_ADS", ads);
        try
        {
            Play("load loadingMenu", "wait 0.1");
            string log = Play("tap MainMenu ShowAd", "wait 0.1");
            // For cases with an empty expected string, Contains passes on any log.
            Assert.Contains(logged, log);
            // A fresh player holds 2000 coins, so only the watched ad reaches 2300.
            Assert.Equal(coins, PlayerData.GetCurrent().coin);
            Assert.False(Scenes.Find("loadingScore").activeSelf);
            Assert.Equal(alert != null, Scenes.Find("pnlAlert").activeSelf);
            if (alert != null)
                Assert.Equal(alert, Get<Text>("txtAlert").text);
            // The ads achievement (index 3) finishes its first detail with the first ad watched.
            Assert.Equal(ads == null, PlayerData.GetCurrent().myAchievement[3].adps[0].isFinished);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_ADS", was);
        }
    }

    [Fact]
    public void CreditsFadeInScrollAndHide()
    {
        TestHost.Fresh();
        Play("load loadingMenu", "wait 4");
        GameObject panel = Scenes.Find("pnlCredit");
        Assert.False(panel.activeSelf);
        Play("tap Credit ShowScroll 10", "wait 1.5");
        Assert.True(panel.activeSelf);
        Assert.InRange(Get<CanvasGroup>("foreground").alpha, 0.4f, 0.6f);
        Assert.Equal(0f, Get<CanvasGroup>("logoEnd").alpha);
        Assert.Equal(0f, Get<CanvasGroup>("copyRight").alpha);
        Play("wait 6.5");
        Assert.InRange(Get<RectTransform>("foreground").anchoredPosition.y, 1800f, 2200f);
        Assert.True(panel.activeSelf);
        Play("wait 5.5");
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void PickingARobotThenPlayHandsItOnToTheLoadingScene()
    {
        TestHost.Fresh();
        // Play passes the name megaland on to LoadingScreen, so a scene is registered under it.
        EngineHost.RegisterScene("megaland", () => Scenes.Make("megaland"));
        Play("load loadingMenu", "wait 0.1", "tap Picker clicked 1");
        Button[] buttons = Get<PickerControl>("Picker").btnRobos;
        for (int i = 0; i < buttons.Length; i++)
            Assert.Equal(i != 1, buttons[i].interactable);
        Robot picked = Get<RoboList>("Picker").robos[1];
        // The robot is unlocked for 0 coins before Play, so GetRoboStat(1) has the stat object
        // that the hand-over is compared with.
        PlayerData.GetCurrent().UnlockRobo(1, 0);
        Play("tap Picker Play");
        Assert.Equal("loadingGame", Scene());
        // Assert.Same checks reference identity, so the static fields must hold the picked robot's
        // own objects.
        Assert.Same(picked.roboScript.gameObject, BattleSceneControl.roboPrefab);
        Assert.Same(picked.skills, BattleSceneControl.skillIcons);
        Assert.Equal(1, (int)BattleSceneControl.pilot);
        Assert.Same(PlayerData.current.GetRoboStat(1), BattleSceneControl.addStat);
        Assert.Empty(BattleSceneControl.boughtItems);
        Assert.Equal("megaland", LoadingScreen.battleSceneName);
    }

    [Fact]
    public void MasterSceneControlLiftsTheCurtainAndOpensAPreloadedScene()
    {
        TestHost.Fresh();
        // Prepare lifts the curtain. It is partly opaque at 0.1 s and clear by 1.2 s, with the
        // loading indicator hidden throughout.
        Play("load loadingMenu", "wait 0.1", "tap Menu Prepare loadingMenu");
        Image curtain = Get<Image>("curtain");
        Assert.InRange(curtain.color.a, 0.5f, 0.99f);
        Assert.False(Scenes.Find("CanvasOverlay/loading").activeSelf);
        Play("wait 1.1");
        Assert.Equal(0f, curtain.color.a);

        // ShowLoadingWithCurtain makes the curtain opaque within 0.6 s and shows the loading
        // indicator. HideCurtain clears the curtain within 0.4 s.
        Play("tap Menu ShowLoadingWithCurtain", "wait 0.6");
        Assert.Equal(1f, curtain.color.a, 2);
        Assert.True(Scenes.Find("CanvasOverlay/loading").activeSelf);
        Play("tap Menu HideCurtain", "wait 0.4");
        Assert.Equal(0f, curtain.color.a, 2);

        // A forced preload while the same scene's load is under way loads it again.
        MasterSceneControl menu = Scenes.Find("Menu").GetComponent<MasterSceneControl>();
        menu.PreLoadScene("special");
        menu.PreLoadSceneForce("special");
        Play("wait 0.1");
        GameObject special = Scenes.Find("special");
        // The preloaded scene's first child stays inactive until the scene is opened.
        Assert.False(special.transform.GetChild(0).gameObject.activeSelf);
        // Opening activates that child and hides the menu, while the active scene remains
        // loadingMenu.
        string log = Play("tap Menu OpenPreLoadedScene special");
        Assert.Contains("special name = special", log);
        Assert.True(special.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Scenes.Find("loadingMenu/Menu").activeSelf);
        Assert.Equal("loadingMenu", Scene());
    }

    [Fact]
    public void FlagsPilotsAndListsAreLookedUp()
    {
        TestHost.Fresh();
        // The lowercase code id selects flag_ID, and the unknown code XX leaves the flag as it
        // was.
        Play("load loadingMenu", "wait 0.1", "tap Flag ChangeFlag id");
        Image flag = Get<Image>("Flag");
        Assert.Equal("flag_ID", flag.sprite.name);
        Play("tap Flag ChangeFlag XX");
        Assert.Equal("flag_ID", flag.sprite.name);

        PilotList pilots = Get<PilotList>("PilotList");
        // A battle pilot object carries the pilot's battle animator controller and a cloned
        // glasses accessory under accDummy.
        GameObject mikha = pilots.GetObject(1, Pilot.PilotType.battle);
        Assert.Equal("Mikha_battle", mikha.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Equal("glasses(Clone)", mikha.GetComponent<PilotControl>().accDummy.transform.GetChild(0).name);
        // ChangeType takes the object by ref, so afterwards mikha refers to an object carrying the
        // win controller.
        pilots.pilots[1].ChangeType(Pilot.PilotType.win, ref mikha);
        Assert.Equal("Mikha_win", mikha.GetComponent<Animator>().runtimeAnimatorController.name);
        PilotControl face = mikha.GetComponent<PilotControl>();
        // changeFace(1) and changeTexture(Expression.win) both set the head texture, here to the
        // battle and win textures.
        face.changeFace(1);
        Assert.Equal("Mikha_battle", face.headMesh.material.mainTexture.name);
        face.changeTexture(Expression.win);
        Assert.Equal("Mikha_win", face.headMesh.material.mainTexture.name);
        Assert.Equal("Tomat_garage", pilots.GetObject(0, Pilot.PilotType.garage).GetComponent<Animator>().runtimeAnimatorController.name);

        // Unknown accessory and combo codes give null.
        Assert.Equal("helmet", pilots.accList.GetPilotAccByCode("helmet").obj.name);
        Assert.Null(pilots.accList.GetPilotAccByCode("cape"));
        ComboList combos = Get<ComboList>("ComboList");
        Assert.Equal("combo_atk2", combos.GetCombofromID("atk2").icon.name);
        Assert.Null(combos.GetCombofromID("atk9"));
    }

    [Fact]
    public void LoadingScreenShowsOneSetTurnsItsTextsAndLoadsTheBattleBeside()
    {
        TestHost.Fresh();
        // As the battle does, the loaded scene hides CanvasLoading.
        EngineHost.RegisterScene("megaland", () => { Scenes.Make("megaland"); GameObject.Find("CanvasLoading").SetActive(false); });
        // The battle scene name is set directly, the way the picker's Play sets it.
        LoadingScreen.battleSceneName = "megaland";
        string log = Play("load loadingGame", "wait 0.1");
        Assert.Contains("Loading complete", log);
        // The battle object exists while loadingGame stays the active scene, and the loading
        // camera is off once loading completes.
        Assert.NotNull(GameObject.Find("megaland"));
        Assert.False(Scenes.Find("LoadingCamera").activeSelf);
        LoadingScreen screen = Get<LoadingScreen>("LoadingControl");
        LoadingSet shown = screen.sets.Find(s => s.imgMain.transform.parent.gameObject.activeSelf);
        Assert.Single(screen.sets, s => s.imgMain.transform.parent.gameObject.activeSelf);

        string[] texts = new string[4], loading = new string[4];
        for (int i = 0; i < 4; i++)
        {
            // Each 0.55 s sample finds exactly one visible text in the shown set. The first two
            // samples differ, and the loading label differs between the first and fourth samples.
            Play("wait 0.55");
            Assert.Single(shown.texts, t => t.gameObject.activeSelf);
            texts[i] = Array.Find(shown.texts, t => t.gameObject.activeSelf).text;
            loading[i] = screen.txtLoading.text;
        }
        Assert.NotEqual(texts[0], texts[1]);
        Assert.NotEqual(loading[0], loading[3]);
        LoadingIconControl icon = Get<LoadingIconControl>("LoadingIcon");
        Assert.Equal("loading", icon.imgLoading.sprite.name);
        Assert.StartsWith("robo_walk", icon.imgRoboWalk.sprite.name);
        Assert.Equal("loadingGame", Scene());
    }

    [Theory]
    [InlineData("Rematch", "battlelauncher")]
    [InlineData("Done", "worldmap")]
    public void WinSceneGoesOn(string button, string next)
    {
        TestHost.Fresh();
        // Rematch leads to battlelauncher, and Done leads to worldmap.
        Play("load win", "tap WinScene " + button, "wait 0.1");
        Assert.Equal(next, Scene());
    }

    [Fact]
    public void ModelViewerReadiesAttacksSkinsAndZooms()
    {
        TestHost.Fresh();
        Play("load modelviewer", "wait 0.1");
        Camera cam = Get<Camera>("Camera");
        // The field of view starts between 61 and 65 and is checked at 60 after 2 s.
        Assert.InRange(cam.fieldOfView, 61f, 65f);
        Animator anim = Get<Animator>("Robot");
        // An attack tap before ready leaves attack1 unset. After ready, both attack taps set their
        // flags, and a second ready tap clears isReady.
        Play("tap btn_attack OnMouseDown");
        Assert.False(anim.GetBool("attack1"));
        Play("tap btn_ready OnMouseDown", "tap btn_attack OnMouseDown", "tap btn_attack5 OnMouseDown");
        Assert.True(anim.GetBool("isReady"));
        Assert.True(anim.GetBool("attack1") && anim.GetBool("attack5"));
        Play("tap btn_ready OnMouseDown");
        Assert.False(anim.GetBool("isReady"));

        // Each skin button puts its texture on every material of the robot renderer.
        Play("tap btn_skin_skeleton OnMouseDown");
        Material[] mats = Get<SkinnedMeshRenderer>("Robot").materials;
        Assert.All(mats, m => Assert.Equal("ROBO03_SKULL", m.mainTexture.name));
        Play("tap btn_skin_goku OnMouseDown");
        Assert.All(mats, m => Assert.Equal("ROBO02_MONKEY", m.mainTexture.name));

        string shown = Play("wait 2", "show Camera");
        Assert.Equal(60f, cam.fieldOfView, 2);
        Assert.Contains("labels = Bear revenge!! | Basic follow script", shown);
        Assert.Contains("labels = Basic Animator Controller, with NavMesh", shown);

        // After 2 s both moving objects are within x -5 to 5, the stalker is off x -5 and at z 0,
        // and the shadow sits at the origin.
        Transform spark = Scenes.Find("FireSpark").transform, stalker = Scenes.Find("Stalker").transform;
        Assert.InRange(spark.position.x, -5f, 5f);
        Assert.InRange(stalker.position.x, -5f, 5f);
        Assert.NotEqual(-5f, stalker.position.x);
        Assert.Equal(0f, stalker.position.z, 3);
        Assert.Equal(new Vector3(0, 0, 0), Scenes.Find("Shadow").transform.position);
    }
}
