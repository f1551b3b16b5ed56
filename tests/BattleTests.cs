// Jobs 15 to 29: the battle scene "megaland" played through the start's typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using Example.Scenes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A battle as PickerControl.Play starts it (the picked robot, its skills, upgrades and the bought
// items handed on), the scene loaded over loadingGame's CanvasLoading, with the log captured. The menu
// it goes back to is a blank "loadingMenu" here.
sealed class Battle : IDisposable
{
    /// <summary>
    /// Collects everything written to Console while the battle runs. NoError reads it, and Job18,
    /// Job19 and Job25 check it for the words "shoot", "RoboDash" and "Quest Complete".
    /// </summary>
    public readonly StringWriter Log = new StringWriter();
    /// <summary>
    /// Field initializers run before the constructor body, so this holds the writer that was in
    /// place before Console.SetOut(Log). Dispose puts it back.
    /// </summary>
    readonly TextWriter old = Console.Out;
    public readonly string Dir;
    /// <summary>
    /// The scene's ControlScript component, looked up once the first frame has run. Every test
    /// reads panels, counters and pooled effects through it.
    /// </summary>
    public readonly BattleSceneControl Bsc;
    /// <summary>
    /// The player's robot, taken from the roboObj the control script spawned. Tests read its HP,
    /// shield, stun and buff flags through it, and call Flinched on it directly.
    /// </summary>
    public readonly RoboScript Robo;

    /// <summary>
    /// Positional use such as Battle(0, false, 0, 1) means level 0, tutorial skipped, aim 0 and
    /// bought items {1}. The params array becomes the bought-items list.
    /// </summary>
    public Battle(int level = 0, bool tutorial = false, int aim = 0, params int[] items)
    {
        Dir = TestHost.Fresh();
        Console.SetOut(Log);
        // Seeding Unity's random generator with a fixed value makes random draws repeat from run
        // to run. The exact enemy counts and timings asserted below depend on that.
        UnityEngine.Random.InitState(7);
        // A fresh PlayerData means no progress carries over from an earlier test, because
        // PlayerData.current is static.
        PlayerData.current = new PlayerData();
        // Index 0 matches pickedRobo below, so the upgraded stats belong to the robot that is
        // launched.
        RoboStat stat = PlayerData.current.GetRoboStat(0);
        // A chained assignment gives hp, atk and sld the same level. With level 1, Job15 expects
        // 1600 HP, 72 base damage and 4 shield.
        stat.hp = stat.atk = stat.sld = level;
        // The flag is inverted: tutorial true stores skipTutorial 0, so the tutorial shows. The
        // default false stores 1, so it is skipped.
        BattleSetting.current = new Setting { skipTutorial = tutorial ? 0 : 1, aim = aim };
        Robot r = Robots.All()[0];
        BattleSceneControl.pickedRobo = 0;
        // These statics are what the battle scene reads when it starts, so they are all set before
        // LoadScene below.
        BattleSceneControl.roboPrefab = r.roboScript.gameObject;
        BattleSceneControl.skillIcons = r.skills;
        BattleSceneControl.pilot = r.pilot;
        BattleSceneControl.addStat = stat;
        // A new list built from the params array. With no items it is empty; Job24's single 1 puts
        // a double-damage icon in itemList.
        BattleSceneControl.boughtItems = new List<int>(items);
        // Retry and the menu path load a scene named "loadingMenu". Registering it as a plain Menu
        // makes Job27's final active-scene check possible.
        EngineHost.RegisterScene("loadingMenu", () => Scenes.Make("Menu"));
        EngineHost.LoadScene("megaland");
        // CanvasLoading is built after megaland is loaded and before the first frame runs.
        Scenes.Make("CanvasLoading");
        // One frame runs before the lookups below. If no object named ControlScript exists, Find
        // returns null and the chained GetComponent throws, so a broken scene fails here in the
        // constructor.
        EngineHost.RunFrames(1);
        Bsc = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();
        Robo = Bsc.roboObj.GetComponent<RoboScript>();
    }

    /// <summary>
    /// Each line is handed to Program.Run in order. Order matters: an "input mouse ... down" must
    /// come before the "tap pnlJoystick ..." whose handler reads that pointer.
    /// </summary>
    public void Run(params string[] lines)
    {
        foreach (string line in lines)
            Program.Run(line);
    }

    // Runs a tenth of a second at a time until the condition holds, at most that long.
    public bool WaitFor(Func<bool> done, float seconds)
    {
        // Checks the condition before each tenth of a second. For seconds 8 that is at most 80
        // "wait 0.1" steps, and none at all if it already holds. A fractional limit rounds up:
        // 0.25 allows three steps.
        for (int i = 0; i < seconds * 10 && !done(); i++)
            Program.Run("wait 0.1");
        // The condition is checked once more after the loop, so a limit reached on the last step
        // still counts as success.
        return done();
    }

    /// <summary>
    /// Looked up on every access rather than cached. Job25 assigns qs through it before the first
    /// wait.
    /// </summary>
    public QuestHandler Quests { get { return Bsc.GetComponent<QuestHandler>(); } }

    /// <summary>
    /// GameObject.Find only returns active objects, so a pooled effect such as fxSlash counts as in
    /// use only while it is switched on.
    /// </summary>
    public static bool InUse(string name)
    {
        return GameObject.Find(name) != null;
    }

    public void NoError()
    {
        // Read once so the search and the excerpt below use the same text.
        string log = Log.ToString();
        // The failure message is a window of the log around the first "Error:". It starts 1500
        // characters earlier and is at most 2500 long. For a 4000-character log with the error at
        // 3000, that is characters 1500 to 3999. When there is no error, IndexOf gives -1, the
        // start clamps to 0 and the length stays within the log, so the message is still computed
        // without throwing.
        Assert.True(!log.Contains("Error:"), log.Substring(Math.Max(0, log.IndexOf("Error:") - 1500), Math.Min(2500, log.Length - Math.Max(0, log.IndexOf("Error:") - 1500))));
    }

    public void Dispose()
    {
        // Restores the console writer saved at construction, so output from later tests is no
        // longer sent to this battle's log.
        Console.SetOut(old);
    }
}

/// <summary>
/// Every Fact builds its own Battle, which resets PlayerData, BattleSetting and the
/// BattleSceneControl statics before loading megaland. Times in the command strings are game
/// seconds driven by "wait".
/// </summary>
public class BattleTests
{
    [Fact]
    public void Job15_StartRobotHudPoolsQuestsTutorialAndSpawning()
    {
        using Battle b = new Battle(level: 1, tutorial: true);
        // Level 1 raises HP, damage and shield together. These three values pin the upgrade
        // formula for one level.
        Assert.Equal(1600f, (float)b.Robo.HP);
        Assert.Equal(72, (int)b.Robo.baseDamage);
        Assert.Equal(4, (int)b.Robo.shieldRem);
        Assert.Equal("ROBO01_skin0", b.Robo.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material.name);
        // Five heart and five shield icons are laid out under the robot UI, independent of the
        // four shield points actually held.
        Assert.Equal(5, b.Bsc.roboUI.pnlHeart.transform.GetChild(0).GetChild(0).childCount);
        Assert.Equal(5, b.Bsc.roboUI.pnlShield.transform.GetChild(0).GetChild(0).childCount);
        Assert.Equal("skill_ROBO01_special", b.Bsc.pnlChargeBar.transform.GetChild(3).GetComponent<Image>().sprite.name);
        List<GameObject> pooled = b.Bsc.GetComponent<ObjectPool>().pooledObjects;
        Assert.Equal(4, pooled.FindAll(o => o.name == "coinSmall").Count);
        Assert.Equal(5, pooled.FindAll(o => o.name == "fxSlash").Count);
        Assert.Single(pooled.FindAll(o => o.name == "fxCone"));
        // The three quest slots hold three distinct quest indices.
        Assert.Equal(3, new HashSet<int>(b.Quests.qs).Count);

        b.Run("wait 1.2");
        // With tutorial on, the battle is frozen by a zero time scale once the tutorial panel
        // appears.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(b.Bsc.bgTutorial.activeSelf && b.Bsc.pnlTutorial.activeSelf);
        b.Run("tap ControlScript ShowTips");
        Assert.True(b.Bsc.pnlTips.activeSelf && !b.Bsc.pnlTutorial.activeSelf);
        b.Run("tap ControlScript DismissTutorial true");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(b.Bsc.bgTutorial.activeSelf || b.Bsc.pnlTips.activeSelf);
        // Clearing the setting and reloading it from the save shows that dismissing with true
        // wrote skipTutorial 1 to disk.
        BattleSetting.current = null;
        SaveLoad.LoadSetting();
        Assert.Equal(1, BattleSetting.current.skipTutorial);

        b.Run("wait 3");
        // Slot 2's text is the localized description of the quest indexed by qs[2].
        Assert.Equal(LocalizationText.GetText(b.Quests.quests[b.Quests.qs[2]].desc), b.Bsc.allQuests[2].transform.GetChild(2).GetComponent<Text>().text);
        Assert.True(b.Bsc.pnlReady.transform.GetChild(0).GetComponent<Image>().color.a > 0.9f);
        // No enemies exist 4.2 seconds in; by 8.3 seconds the pause button is up and two have
        // spawned.
        Assert.Empty(b.Bsc.enemies);
        b.Run("wait 4.1");
        Assert.True(b.Bsc.btnPause.activeSelf);
        Assert.Equal(2, b.Bsc.enemies.Count);
        b.NoError();
    }

    [Fact]
    public void Job16_StagesBannersLightAndMapCompletion()
    {
        using Battle b = new Battle(level: 5, aim: 1);
        // Holding attack for the whole loop lets the robot clear stages on its own at level 5 with
        // aim 1.
        b.Run("input button Attack down");
        Transform stage = b.Bsc.pnlReady.transform.GetChild(2);
        HashSet<string> banners = new HashSet<string>();
        float darkest = 1;
        // At most 120 one-second waits. The loop ends early when the area-complete panel sets the
        // time scale to 0.
        for (int i = 0; i < 120 && Time.timeScale > 0; i++)
        {
            b.Run("wait 1");
            // The stage banner is child 1 of the ready panel's stage slot. Collected names show
            // that stages 1 to 3 each appeared.
            if (stage.childCount > 1)
                banners.Add(stage.GetChild(1).GetComponent<Image>().sprite.name);
            // Tracks the dimmest red value of the scene light across the run. It must drop below
            // 0.3 once stage 2 has passed.
            darkest = Math.Min(darkest, b.Bsc.light.color.r);
            foreach (GameObject e in b.Bsc.enemies)
                Assert.True(e.transform.position.y == 0 && e.transform.parent == null);
        }
        Assert.Equal(new HashSet<string> { "num_1", "num_2", "num_3" }, banners);
        Assert.True(darkest < 0.3f, "dusk after stage 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(b.Bsc.pnlReady.transform.GetChild(5).gameObject.activeSelf);
        Assert.Contains(0, PlayerData.current.completedMap);

        // Releasing attack and closing the panel resumes play at stage 4 and counts one map
        // completion toward achievement 2.
        b.Run("input button Attack up", "tap ControlScript CloseAreaComplete", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(b.Bsc.pnlReady.transform.GetChild(5).gameObject.activeSelf);
        Assert.Equal("num_4", stage.GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Equal(1, PlayerData.current.myAchievement[2].adps[0].currProgress);
        Assert.True(b.WaitFor(() => b.Bsc.enemies.Count > 0, 20));
        b.NoError();
    }

    [Fact]
    public void Job17_StickDpadAndCameraFollow()
    {
        using Battle b = new Battle();
        // Pressing at (200,200), then dragging to (260,200), pushes the stick along +x, which
        // gives a yaw of 90.
        b.Run("wait 1", "input mouse 200 200 down", "tap pnlJoystick ShowJoystick", "input mouse 260 200 down", "tap pnlJoystick DragJoystick", "wait 1");
        Assert.Equal(90f, b.Robo.transform.eulerAngles.y, 1);
        Assert.InRange(b.Robo.transform.position.x, 10.5f, 11.5f);
        Assert.True(b.Bsc.joystick.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(new Vector3(260, 200, 0), b.Bsc.joystick.transform.GetChild(0).GetChild(0).position);
        Vector3 cam = b.Bsc.myCamera.transform.position;
        // The camera's ground position matches the robot's with z lowered by 25.
        Assert.True(Vector3.Distance(b.Robo.transform.position - new Vector3(0, 0, 25), new Vector3(cam.x, 0, cam.z)) < 0.2f, "the camera follows");

        // Dragging straight down to (200,140) turns the robot to yaw 180.
        b.Run("input mouse 200 140 down", "tap pnlJoystick DragJoystick", "wait 0.5");
        Assert.Equal(180f, b.Robo.transform.eulerAngles.y, 1);
        b.Run("input mouse 200 140 up", "tap pnlJoystick HideJoystick");
        Vector3 stop = b.Robo.transform.position;
        b.Run("wait 1");
        Assert.False(b.Bsc.joystick.transform.GetChild(0).gameObject.activeSelf);
        // After the stick is hidden the robot stops; it drifts under 0.3 units in the next second.
        Assert.True(Vector3.Distance(stop, b.Robo.transform.position) < 0.3f);

        // A touch moved up from (200,200) to (200,260) steers to yaw 0.
        b.Run("input touch 0 200 200 began", "tap pnlJoystick ShowJoystick", "input touch 0 200 260 moved", "tap pnlJoystick DragJoystick", "wait 0.5");
        Assert.Equal(0f, b.Robo.transform.eulerAngles.y, 1);
        b.Run("input touch 0 200 260 ended", "tap pnlJoystick HideJoystick", "wait 0.5");
        Assert.False(b.Bsc.joystick.transform.GetChild(0).gameObject.activeSelf);

        // A second finger takes the stick while the first holds a button: the stick follows it and
        // lets go when it lifts.
        b.Run("input touch 0 1000 200 began", "wait 0.1", "input touch 1 200 200 began", "tap pnlJoystick ShowJoystick", "input touch 1 260 200 moved", "tap pnlJoystick DragJoystick", "wait 0.5");
        Assert.Equal(90f, b.Robo.transform.eulerAngles.y, 1);
        b.Run("input touch 1 260 200 ended", "tap pnlJoystick HideJoystick");
        Assert.False(b.Bsc.joystick.transform.GetChild(0).gameObject.activeSelf);

        // Touches read by Update: the steering finger lifting while the other stays releases the
        // stick, and the next finger steers.
        Scenes.Find("pnlJoystick").GetComponent<JoystickControl>().isMouse = false;
        b.Run("input touch 2 200 200 began", "wait 0.1", "input touch 2 200 260 moved", "wait 0.5");
        Assert.Equal(0f, b.Robo.transform.eulerAngles.y, 1);
        b.Run("input touch 2 200 260 ended", "wait 0.1");
        // Lifting the steering finger while finger 0 still holds hides the stick and stops the
        // robot.
        Assert.False(b.Bsc.joystick.transform.GetChild(0).gameObject.activeSelf || b.Robo.IsRunning());
        b.Run("input touch 3 200 200 began", "wait 0.1", "input touch 3 260 200 moved", "wait 0.5");
        Assert.Equal(90f, b.Robo.transform.eulerAngles.y, 1);
        b.Run("input touch 3 260 200 ended", "input touch 0 1000 200 ended", "wait 0.5");
        Scenes.Find("pnlJoystick").GetComponent<JoystickControl>().isMouse = true;
        stop = b.Robo.transform.position;

        // Pausing, choosing controller 1 in settings and unpausing swaps the joystick for the
        // d-pad.
        b.Run("tap ControlScript Pause", "tap ControlScript openSetting", "tap pnlSetting SetController 1", "tap ControlScript Pause", "wait 1");
        Assert.True(b.Bsc.dpad.activeSelf && !b.Bsc.joystick.activeSelf);
        // A press at (320,220) on the d-pad turns the robot to 90. Moving the press to (220,120)
        // turns it to 180.
        b.Run("input mouse 320 220 down", "tap pnlJoystick DPadDown", "wait 0.5");
        Assert.Equal(90f, b.Robo.transform.eulerAngles.y, 0);
        b.Run("input mouse 220 120 down", "wait 0.5", "tap pnlJoystick DPadUp");
        Assert.Equal(180f, b.Robo.transform.eulerAngles.y, 0);
        Vector3 moved = b.Robo.transform.position;
        // The d-pad moves the robot more than 2 units from where the stick left it, then stops it
        // within 0.3 after release.
        Assert.True(Vector3.Distance(stop, moved) > 2);
        b.Run("wait 1");
        Assert.True(Vector3.Distance(moved, b.Robo.transform.position) < 0.3f);
        b.NoError();
    }

    [Fact]
    public void Job18_AttackHitsShootsDashesAndAims()
    {
        using Battle b = new Battle(aim: 1);
        // Eight seconds is enough for the first enemies to have spawned.
        b.Run("wait 8");
        EnemyHealth alien = b.Bsc.enemies[0].GetComponent<EnemyHealth>();
        b.Run("input button Attack down", "wait 0.25");
        Assert.True(Battle.InUse("fxSlash"));
        b.Run("wait 0.1");
        Assert.Contains("shoot", b.Log.ToString());
        Vector3 to = alien.transform.position - b.Robo.transform.position;
        // The bullet's yaw is the bearing to the alien: atan2 of x over z, in degrees, shifted
        // into the 0 to 360 range of eulerAngles. An alien straight along +x gives atan2(1,0),
        // which is 90.
        Assert.Equal((Math.Atan2(to.x, to.z) * 180 / Math.PI + 360) % 360, GameObject.Find("bullet").transform.eulerAngles.y, 0);
        Assert.True(b.WaitFor(() => alien.currentHealth < alien.healthMax, 8));
        b.Run("input button Attack up", "wait 1");
        Assert.False(b.Robo.GetComponent<Animator>().GetBool("isAttack"));

        // The toggle is switched on first, so ToggleAutoAim reacts to the new state and hides the
        // toggle's image.
        b.Bsc.tglAutoAim.isOn = true;
        b.Run("tap ControlScript ToggleAutoAim");
        Assert.False(b.Bsc.tglAutoAim.transform.GetChild(0).GetComponent<Image>().enabled);
        b.NoError();
    }

    [Fact]
    public void Job19_ChargeBarTiersSpecialAndCooldown()
    {
        using Battle b = new Battle();
        // After one second of charging, the bar is about half full and tier 1 is fully lit.
        b.Run("wait 3", "input button Charge down", "wait 1");
        Assert.True(b.Bsc.pnlChargeBar.activeSelf);
        Assert.InRange(b.Bsc.pnlChargeBar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Assert.Equal(1f, b.Bsc.pnlChargeBar.transform.GetChild(1).GetComponent<CanvasGroup>().alpha, 2);
        Assert.True(b.Bsc.asCharge.isPlaying);
        // At 4.4 seconds of charging, tier 3 is lit and the special effect is playing.
        b.Run("wait 3.4");
        Assert.Equal(1f, b.Bsc.pnlChargeBar.transform.GetChild(3).GetComponent<CanvasGroup>().alpha, 2);
        Assert.True(Battle.InUse("fxChargeSpecial") && b.Robo.chargeAOE[2].isPlaying);
        // Releasing at full charge fires the cone special and a dash, clears the bar and starts a
        // cooldown. It is about 90% left half a second in.
        b.Run("input button Charge up", "wait 0.5");
        Assert.True(Battle.InUse("fxCone"));
        Assert.Contains("RoboDash", b.Log.ToString());
        Assert.False(b.Bsc.pnlChargeBar.activeSelf || Battle.InUse("fxChargeSpecial"));
        Assert.False(b.Bsc.btnCharge.interactable);
        Assert.InRange(b.Bsc.imgChargeDisable.fillAmount, 0.85f, 0.95f);

        // A press during the cooldown does not open the bar; the button is usable again about five
        // seconds after release.
        b.Run("input button Charge down", "wait 1");
        Assert.False(b.Bsc.pnlChargeBar.activeSelf);
        b.Run("input button Charge up", "wait 4");
        Assert.True(b.Bsc.btnCharge.interactable);
        b.NoError();
    }

    [Fact]
    public void Job20_AliensChaseHitRecoilDieDropAndReturn()
    {
        using Battle b = new Battle();
        b.Run("wait 7.2");
        GameObject alien = b.Bsc.enemies[0];
        Vector3 from = alien.transform.position;
        // Walking away leaves an alien behind the camera's view: a marker shows it at the edge.
        b.Run("input mouse 200 200 down", "tap pnlJoystick ShowJoystick", "input mouse 200 260 down", "tap pnlJoystick DragJoystick", "wait 3.5", "tap pnlJoystick HideJoystick");
        Assert.True(Array.Exists(b.Bsc.eIndicator.GetComponentsInChildren<Image>(), i => i.name == "marker(Clone)"), "off-screen marker");
        Assert.True(Vector3.Distance(alien.transform.position, from) > 3, "the alien chases");
        // Hits take the shield first. HP stays at the full 1200 while shield remains and only
        // drops once the shield reaches 0.
        Assert.True(b.WaitFor(() => b.Robo.shieldRem < 3, 10));
        Assert.Equal(1200f, (float)b.Robo.HPrem);
        Assert.True(b.WaitFor(() => b.Robo.HPrem < 1200, 10));
        Assert.Equal(0, (int)b.Robo.shieldRem);

        b.Run("input button Attack down");
        // A hit alien can be pushed back (isMundur) while still alive before it is killed.
        Assert.True(b.WaitFor(() => b.Bsc.enemies.Exists(e => e.GetComponent<EnemyHealth>().isMundur && !e.GetComponent<EnemyHealth>().isDead), 10), "recoil");
        Assert.True(b.WaitFor(() => b.Bsc.point > 0, 10));
        b.Run("input button Attack up", "wait 3");
        Assert.True((int)b.Bsc.coin > 0);
        EnemyPool pool = GameObject.Find("Spawner").GetComponent<EnemyPool>();
        // A dead alien goes back under its pool parent, inactive and flagged dead, ready for
        // reuse.
        Assert.Contains(pool.enemyObjects[0], e => e.transform.parent != null && !e.activeSelf && e.GetComponent<EnemyHealth>().isDead);
        b.NoError();
    }

    [Fact]
    public void Job21_BossChasesAttacksShowsItsMarkerDiesAndPays()
    {
        using Battle b = new Battle(level: 5);
        b.Run("wait 1");
        // The boss comes out of the pool as the spawner takes it.
        GameObject boss = GameObject.Find("Spawner").GetComponent<EnemyPool>().GetObjectForType("robots_Gorgon", true);
        boss.transform.position = new Vector3(7.4f, 0, -20);
        boss.GetComponent<RoboScript>().Reset();
        b.Bsc.enemies.Add(boss);
        b.Run("wait 0.1");
        Transform marker = b.Bsc.bIndicator.transform.GetChild(2);
        // Off screen, the marker shows only its arrow (child 0). In view it shows the panel (child
        // 1) with the boss name and a bar of four children.
        Assert.True(marker.GetChild(0).gameObject.activeSelf && !marker.GetChild(1).gameObject.activeSelf, "off-screen arrow");
        Assert.True(b.WaitFor(() => marker.GetChild(1).gameObject.activeSelf, 10));
        Assert.Equal("Gorgon", marker.GetChild(1).GetChild(1).GetComponent<Text>().text);
        Assert.Equal(4, marker.GetChild(1).GetChild(0).GetChild(0).childCount);
        Assert.True(b.WaitFor(() => b.Robo.isStun, 20), "the boss's hit stuns");
        // By the time the robot is stunned, the boss has chased past z -50.
        Assert.True(boss.transform.position.z < -50);

        b.Run("input button Attack down");
        Assert.True(b.WaitFor(() => boss.GetComponent<RoboScript>().isDead, 40));
        Assert.True(marker.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount < 0.2f);
        Assert.True(b.Bsc.point >= 500);
        // Killing the boss gives at least 500 points and one step on quest 3. Its coins, at least
        // 9, arrive within four seconds.
        Assert.Equal(1, b.Quests.quests[3].progress);
        b.Run("input button Attack up", "wait 4");
        Assert.True(b.Bsc.coin >= 9);
        Assert.False(boss.activeSelf || marker.gameObject.activeSelf);
        b.NoError();
    }

    [Fact]
    public void Job22_ScoreChainAndMultiplier()
    {
        using Battle b = new Battle(level: 5);
        b.Run("wait 6", "input button Attack down");
        Assert.True(b.WaitFor(() => b.Bsc.point > 0, 10));
        b.Run("input button Attack up", "wait 1.5");
        Assert.True(b.Bsc.pnlChain.activeSelf);
        int chain = int.Parse(b.Bsc.txtChain.text);
        float point = b.Bsc.point;
        // Before the multiplier starts, each kill in the chain is worth 10 points.
        Assert.Equal(chain * 10f, point);
        Assert.Equal("1X", b.Bsc.txtMulti.text);
        Assert.Equal(point.ToString(), b.Bsc.txtScore.text);
        // Nine more kills reach a chain of 10: 1.2 times the points from then on.
        for (int i = chain; i < 10; i++)
            b.Bsc.HitEnemy(false, true);
        b.Bsc.AddPoint(100);
        b.Run("wait 0.5");
        Assert.Equal("1.2X", b.Bsc.txtMulti.text);
        Assert.Equal("multi_good", b.Bsc.multiText.transform.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.Equal((point + 120).ToString(), b.Bsc.txtScore.text);
        b.Run("wait 5");
        // Five seconds without kills ends the chain and resets the multiplier to 1.
        Assert.False(b.Bsc.pnlChain.activeSelf);
        Assert.Equal(1f, (float)b.Bsc.mult);
        b.NoError();
    }

    [Fact]
    public void Job23_CoinsFlyToTheRobotAndAreCredited()
    {
        using Battle b = new Battle();
        b.Run("wait 1");
        GameObject coin = b.Bsc.getPooledEffect("coinMed");
        // A medium coin set out at height 0.5 lifts off with its trail active, is credited as 5
        // within 1.1 seconds, then deactivates.
        coin.transform.position = new Vector3(0, 0.5f, -55);
        b.Run("wait 0.6");
        Assert.True(coin.GetComponent<Xft.XWeaponTrail>().isActive);
        Assert.True(coin.transform.position.y > 0.6f);
        b.Run("wait 0.5");
        Assert.Equal(5, (int)b.Bsc.coin);
        Assert.Equal("5", b.Bsc.txtCoinGame.text);
        Assert.True(b.Bsc.asCoin.isPlaying);
        b.Run("wait 0.6");
        Assert.False(coin.activeSelf || coin.GetComponent<Xft.XWeaponTrail>().isActive);
        b.NoError();
    }

    [Fact]
    public void Job24_PowerUpsCountdownIconsAndBoughtItems()
    {
        using Battle b = new Battle(0, false, 0, 1);
        b.Run("wait 1");
        Transform buffs = Scenes.Find("buffList").transform;
        Assert.Equal("item_doubleDamage", Scenes.Find("itemList").transform.GetChild(0).GetComponent<Image>().sprite.name);
        GameObject pu = b.Bsc.getPooledEffect("puHaste");
        // The haste pickup is placed 2 units from the robot and taken within a tenth of a second.
        pu.transform.position = b.Robo.transform.position + new Vector3(2, 2, 0);
        b.Run("wait 0.1");
        Assert.True(b.Robo.isHaste);
        Assert.True(b.Bsc.asPowerUp.isPlaying);
        b.Run("wait 1");
        Assert.False(pu.activeSelf);
        // Child 1 of buffList is the haste icon, counting down from about 9 seconds.
        Assert.Equal(2, buffs.childCount);
        Assert.Equal("buff_haste", buffs.GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Equal("8", buffs.GetChild(1).GetChild(0).GetComponent<Text>().text);

        // Using bought item 0 adds a double-damage buff at child 2, reading 13.
        b.Run("tap pnlItems UseItem 0", "wait 1");
        Assert.True(b.Robo.isDD);
        Assert.Equal("13", buffs.GetChild(2).GetChild(0).GetComponent<Text>().text);
        b.Run("wait 9");
        Assert.False(b.Robo.isHaste);
        // When haste runs out its icon is removed and double damage moves up to child 1.
        Assert.Equal("buff_doubleDamage", buffs.GetChild(1).GetComponent<Image>().sprite.name);
        Assert.Equal(2, buffs.childCount);
        b.NoError();
    }

    [Fact]
    public void Job25_QuestCompletesWithBannerAndReward()
    {
        using Battle b = new Battle();
        // Set before the first frame runs, so quest 2 fills slot 0 and takes the pickups counted
        // below.
        b.Quests.qs = new[] { 2, 1, 0 };
        b.Run("wait 1");
        for (int i = 0; i < 2; i++)
        {
            // Two health pickups are dropped on the robot, one second and then 0.2 seconds apart,
            // completing the slot-0 quest.
            b.Bsc.getPooledEffect("puHealth").transform.position = b.Robo.transform.position;
            b.Run(i == 0 ? "wait 1" : "wait 0.2");
        }
        Assert.Equal(2, b.Quests.qstats[0]);
        Assert.Equal(0, b.Quests.qstats[1]);
        Assert.Contains("Quest Complete", b.Log.ToString());
        Assert.Equal("quest_collect", b.Bsc.pnlQuestComplete.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite.name);
        b.Run("wait 1");
        Assert.Equal("complete", b.Bsc.pnlQuestComplete.transform.GetChild(1).GetComponent<Text>().text);
        Assert.True(b.Bsc.pnlQuestComplete.GetComponent<CanvasGroup>().alpha > 0.9f);
        b.Run("wait 3");
        // The quest banner is fully shown after one second and faded out three seconds later.
        Assert.Equal(0f, b.Bsc.pnlQuestComplete.GetComponent<CanvasGroup>().alpha, 2);
        b.NoError();
    }

    [Fact]
    public void Job26_PauseSettingsHitFlashAndPortraits()
    {
        using Battle b = new Battle();
        b.Run("wait 1");
        // Portrait index 0 is the idle face, 1 appears while attacking and 2 after a hit.
        Assert.True(b.Bsc.bgTomats[0].activeSelf && !b.Bsc.bgMikhas[0].activeSelf && !b.Bsc.bgPingyLows[0].activeSelf);
        b.Run("input button Attack down", "wait 0.1");
        Assert.True(b.Bsc.bgTomats[1].activeSelf && !b.Bsc.bgTomats[0].activeSelf);
        b.Run("input button Attack up", "wait 1");
        // A 900-damage hit tints the lens filter red at 180/255 with alpha 156/255, fading to near
        // zero within 1.5 seconds.
        b.Robo.Flinched(Vector3.zero, -1, Vector2.zero, 900);
        Assert.Equal(new Color(180f / 255, 0, 0, 156f / 255), b.Bsc.lensFilter.filter.color);
        b.Run("wait 0.5");
        Assert.True(b.Bsc.bgTomats[2].activeSelf);
        Assert.InRange(b.Bsc.lensFilter.filter.color.r, 0.2f, 0.5f);
        b.Run("wait 1");
        Assert.InRange(b.Bsc.lensFilter.filter.color.r, 0f, 0.05f);
        // With no shield, the same hit lands on HP and switches to the low-health background and
        // portraits.
        b.Robo.shieldRem = 0;
        b.Robo.Flinched(Vector3.zero, -1, Vector2.zero, 900);
        b.Run("wait 1.5");
        Assert.True(b.Bsc.bgLow.activeSelf && b.Bsc.bgTomatLows[0].activeSelf && !b.Bsc.bg.activeSelf);

        b.Run("wait 3", "tap ControlScript Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(b.Bsc.pnlPause.activeSelf && !b.Bsc.btnPause.activeSelf);
        Text reward = b.Bsc.pnlPause.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<Text>();
        // The pause panel shows the reward of the quest in slot 1 followed by " G".
        Assert.Equal(b.Quests.quests[b.Quests.qs[1]].reward + " G", reward.text);
        b.Run("tap ControlScript openSetting", "tap pnlSetting SetAim 1");
        Assert.False(Scenes.Find("pnlSetting").GetComponent<BattleSetting>().btnAim2.interactable);
        b.Run("tap ControlScript closeSetting", "tap ControlScript Pause", "wait 0.6");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(b.Bsc.pnlPause.activeSelf || b.Bsc.pnlSetting.activeSelf);
        Assert.True(b.Bsc.isAutoFind && b.Bsc.btnPause.activeSelf);
        // Escape pauses the game the same way as the Pause button.
        b.Run("input key Escape down", "wait 0.1", "input key Escape up", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        // Pause toggles: this tap resumes, and OnApplicationPause true pauses again. A second call
        // keeps the game paused with the panel up.
        b.Run("tap ControlScript Pause", "wait 0.6", "tap ControlScript OnApplicationPause true");
        Assert.Equal(0f, Time.timeScale);
        b.Run("tap ControlScript OnApplicationPause true");
        Assert.True(Time.timeScale == 0 && b.Bsc.pnlPause.activeSelf);
        b.NoError();
    }

    [Fact]
    public void Job27_GameOverRecapContinueByAdAndRetry()
    {
        using Battle b = new Battle();
        // A high score of 50 makes 100 points a new best. The big coin adds a 10-coin bounty, and
        // the score turns into 6 coins, for a total of 16.
        PlayerData.current.highScore = 50;
        b.Bsc.AddPoint(100);
        b.Bsc.AddCoin(CoinType.big);
        b.Robo.shieldRem = 0;
        b.Robo.Flinched(Vector3.zero, -1, Vector2.zero, 5000);
        b.Run("wait 3");
        Assert.True(b.Bsc.pnlGameOver.activeSelf && !b.Bsc.pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().interactable);
        Assert.Equal("100", b.Bsc.txtFinalScore.text);
        Assert.Equal("10", b.Bsc.txtCoinBounty.text);
        Assert.Equal("6", b.Bsc.txtCoinScore.text);
        Assert.Equal("16", b.Bsc.txtTotalCoin.text);
        Assert.True(b.Bsc.imgBest.activeSelf);
        Assert.Null(b.Robo.GetPilot());
        Assert.Equal("Tomat", b.Bsc.pilotPlace.transform.GetChild(0).name);

        // The failed GAME_ADS value makes Continue show the ad-failed panel. The variable is
        // cleared right after so the second attempt goes through.
        Environment.SetEnvironmentVariable("GAME_ADS", "failed");
        b.Run("tap ControlScript btnContinueClicked", "wait 0.1");
        Environment.SetEnvironmentVariable("GAME_ADS", null);
        Assert.True(b.Bsc.pnlAdFailed.activeSelf && !b.Bsc.loadingGameOver.activeSelf);
        b.Run("tap ControlScript DismissAdFailed", "tap ControlScript btnContinueClicked", "wait 0.1");
        // Continuing revives the robot with 1200 HP and its pilot back, invulnerable for under 5.5
        // seconds.
        Assert.False(b.Bsc.pnlGameOver.activeSelf || b.Bsc.btnContinue.interactable || b.Robo.isDead);
        Assert.True(b.Robo.isInvul && b.Bsc.myCamera.activeSelf);
        Assert.NotNull(b.Robo.GetPilot());
        Assert.Equal(1200f, (float)b.Robo.HPrem);
        b.Run("wait 5.5");
        Assert.False(b.Robo.isInvul);

        b.Robo.shieldRem = 0;
        b.Robo.Flinched(Vector3.zero, -1, Vector2.zero, 5000);
        b.Run("wait 3", "tap ControlScript Retry");
        // Dropping the in-memory data and reloading shows that Retry saved coin, high score and
        // last gold.
        PlayerData.current = null;
        SaveLoad.Load();
        Assert.Equal(2016, PlayerData.current.coin);
        Assert.Equal(100, PlayerData.current.highScore);
        Assert.Equal(16, PlayerData.current.lastGold);
        b.Run("wait 2.1");
        // Retry leads to the loadingMenu scene registered in the constructor.
        Assert.Equal("loadingMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        b.NoError();
    }

    [Fact]
    public void Job28_AchievementsOfKillsPlaysAndBestScoreKeptInTheSave()
    {
        using Battle b = new Battle(level: 5, aim: 1);
        b.Run("input button Attack down");
        // Holding attack until 30 points means at least three kills at 10 each, all recorded in
        // achievement 0.
        Assert.True(b.WaitFor(() => b.Bsc.point >= 30, 30));
        b.Run("input button Attack up", "wait 1.5");
        int kills = PlayerData.current.myAchievement[0].adps[0].currProgress;
        Assert.True(kills >= 3);
        b.Bsc.AddPoint(1000);
        b.Robo.shieldRem = 0;
        // A 50000-damage hit with no shield ends the game. Retry then saves the kills, a finished
        // first step of achievement 1 and a best score over 1000 in achievement 4.
        b.Robo.Flinched(Vector3.zero, -1, Vector2.zero, 50000);
        b.Run("wait 3", "tap ControlScript Retry");
        PlayerData.current = null;
        SaveLoad.Load();
        IList<AchProgress> ach = PlayerData.current.myAchievement;
        Assert.Equal(kills, ach[0].adps[0].currProgress);
        Assert.Equal(1, ach[1].currActive);
        Assert.True(ach[1].adps[0].isFinished);
        Assert.Equal(1, ach[4].currActive);
        Assert.True(ach[4].adps[1].currProgress > 1000);
        b.NoError();
    }
}
