/*
 * Checks game logic without a scene file: texts per language, the object pool and its particle
 * effects, enemy melee timing, achievement progress across a save, and score uploads. Each test
 * starts with TestHost.Fresh and builds its GameObjects in code. Logged swaps Console.Out around a
 * test's body so logged error lines can be checked, and Effect makes a pooled particle prefab with
 * a given duration. Frames advance through EngineHost, so timers follow game time and not the wall
 * clock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using AssemblyCSharp;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using AT = Achievement.AchievType;

public class LogicTests
{
    /// <summary>
    /// Captures console output only while run executes; finally puts the old writer back even when
    /// an assertion inside run throws.
    /// </summary>
    static string Logged(Action run)
    {
        StringWriter output = new StringWriter();
        TextWriter old = Console.Out;
        Console.SetOut(output);
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    /// <summary>
    /// A particle prefab whose duration sets how long a pooled copy stays active after
    /// StartParticle.
    /// </summary>
    static GameObject Effect(string name, float duration)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<ParticleSystem>().duration = duration;
        go.AddComponent<ParticleObject>();
        return EngineHost.MakePrefab(go);
    }

    [Fact]
    public void TextsFollowTheLanguageAndAnUnknownKeyComesBackAsItself()
    {
        TestHost.Fresh();
        LocalizationText.SetLanguage("ID");
        string language = LocalizationText.GetLanguage();
        // Read before switching back, since GetText follows the current language.
        string id = LocalizationText.GetText("btnCredits");
        LocalizationText.SetLanguage("EN");
        Assert.Equal("ID", language);
        Assert.Equal("Kredit", id);
        Assert.Equal("Credits", LocalizationText.GetText("btnCredits"));
        // An unknown key comes back unchanged.
        Assert.Equal("noSuchKey", LocalizationText.GetText("noSuchKey"));
    }

    [Fact]
    public void PoolHoldsACopyPerEntryAndTakesAnEffectBackAfterItsDuration()
    {
        TestHost.Fresh();
        GameObject spark = Effect("spark", 0.5f);
        ObjectPool pool = new GameObject("ControlScript").AddComponent<ObjectPool>();
        // Three entries of the same prefab give three pooled copies, requested by the prefab's
        // name "spark".
        pool.objectPrefabs.AddRange(new[] { spark, spark, spark });
        pool.PopulateThePool();

        List<GameObject> copies = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject copy = pool.GetObjectForType("spark", true);
            // Each copy handed out is active, unparented, distinct from the prefab and from the
            // others, and named without a suffix.
            Assert.True(copy != null && copy.activeSelf && copy.transform.parent == null && copy != spark);
            Assert.Equal("spark", copy.name);
            Assert.DoesNotContain(copy, copies);
            copies.Add(copy);
        }
        // With true as the second argument an exhausted type yields null, while with false the
        // pool makes a new copy; an unknown name yields null either way.
        Assert.Null(pool.GetObjectForType("spark", true));
        GameObject extra = pool.GetObjectForType("spark", false);
        Assert.True(extra != null && !copies.Contains(extra));
        Assert.Null(pool.GetObjectForType("nothing", true));
        Assert.Null(pool.GetObjectForType("nothing", false));

        string log = Logged(() =>
        {
            // A 0.5 s effect is still active at 0.4 s and inactive by 0.6 s, back in the pool, so
            // the next request hands out that same object.
            copies[0].GetComponent<ParticleObject>().StartParticle();
            EngineHost.RunFor(0.4f);
            Assert.True(copies[0].activeSelf);
            EngineHost.RunFor(0.2f);
        });
        Assert.DoesNotContain("Error:", log);
        Assert.False(copies[0].activeSelf);
        Assert.Same(copies[0], pool.GetObjectForType("spark", true));
    }

    [Fact]
    public void EnemyHitsTheRobotOnlyWithinReachAndOnceItsTimerHasRun()
    {
        TestHost.Fresh();
        GameObject control = new GameObject("ControlScript");
        control.AddComponent<ObjectPool>();
        BattleSceneControl battle = control.AddComponent<BattleSceneControl>();
        // The battle, the robot and the enemy's health are disabled, so only the enemy's attack
        // runs each frame.
        battle.enabled = false;
        battle.hitEffects = new[] { Effect("hit", 0.5f) };
        // Registers the hit effect with the pool before PopulateThePool builds its copies.
        battle.addPooledEffect(battle.hitEffects[0]);
        control.GetComponent<ObjectPool>().PopulateThePool();
        GameObject lens = new GameObject("lens");
        lens.AddComponent<Image>();
        battle.lensFilter = lens.AddComponent<BattleLensFilter>();

        // Flinched reads the battle, the HP and shield left, and the body bone's first child.
        GameObject robot = new GameObject("robot");
        RoboScript robo = robot.AddComponent<RoboScript>();
        robo.enabled = false;
        robo.battleScript = battle;
        robo.HPrem = 1000;
        // RoboAnatomy is created without running a constructor, and only body is filled in.
        robo.roboAnatomy = (RoboAnatomy)RuntimeHelpers.GetUninitializedObject(typeof(RoboAnatomy));
        robo.roboAnatomy.body = new GameObject("body");
        new GameObject("spine").transform.SetParent(robo.roboAnatomy.body.transform);
        battle.roboObj = robot;

        GameObject enemy = new GameObject("enemy");
        enemy.AddComponent<EnemyHealth>().enabled = false;
        EnemyAttack attack = enemy.AddComponent<EnemyAttack>();
        attack.attackDamage = 50;
        attack.attackRange = 3;
        attack.timeBetweenAttacks = 1;
        // Ten units away is outside the 3-unit reach, so two seconds pass with no damage.
        enemy.transform.position = new Vector3(10, 0, 0);

        string log = Logged(() =>
        {
            EngineHost.RunFor(2);
            Assert.Equal(1000f, (float)robo.HPrem);
            // In reach, the first frame lands 50 damage because the timer is long past
            // timeBetweenAttacks, and it resets the timer; the next hit needs a full second: none
            // at 0.9 s, one by 1.1 s.
            enemy.transform.position = new Vector3(2, 0, 0);
            EngineHost.RunFrames(1);
            Assert.Equal(950f, (float)robo.HPrem);
            Assert.True(attack.timer < 0.1f);
            EngineHost.RunFor(0.9f);
            Assert.Equal(950f, (float)robo.HPrem);
            EngineHost.RunFor(0.2f);
            Assert.Equal(900f, (float)robo.HPrem);
        });
        Assert.DoesNotContain("Error:", log);
    }

    /// <summary>
    /// One detail per goal, in order, titled ACH_ plus the goal; target and mapID are matched
    /// against the object and map passed to AddProgress, as the test below shows.
    /// </summary>
    static Achievement Ach(AT type, string target, int mapID, params int[] goals)
    {
        Achievement a = new Achievement { type = type, target = target, mapID = mapID, details = new List<Achievement.Detail>() };
        foreach (int goal in goals)
        {
            a.details.Add(new Achievement.Detail { title = "ACH_" + goal, goal = goal });
        }
        return a;
    }

    [Fact]
    public void AchievementsAdvanceFinishDetailsAndSurviveASave()
    {
        TestHost.Fresh();
        AchievementManager mgr = new GameObject("achievements").AddComponent<AchievementManager>();
        mgr.achievementList = mgr.gameObject.AddComponent<AchievementList>();
        // Six achievements; each one's index here is its index in myAchievement.
        mgr.achievementList.list = new List<Achievement>
        {
            Ach(AT.mob, "", -1, 2, 5), Ach(AT.mob, "boss", -1, 1), Ach(AT.completion, "", 3, 1),
            Ach(AT.play, "", -1, 1, 3), Ach(AT.ads, "", -1, 1), Ach(AT.score, "", -1, 100, 500, 1000)
        };
        mgr.Init();
        IList<AchProgress> p = PlayerData.GetCurrent().myAchievement;
        Assert.Equal(6, p.Count);
        Assert.Equal(3, p[5].adps.Count);

        GameObject grunt = new GameObject("grunt"), boss = new GameObject("boss");
        // grunt, boss, grunt: the any-mob achievement counts 3, which finishes goal 2 and leaves
        // goal 5 active at 3; the "boss" one counts only the boss and finishes its single goal.
        mgr.AddProgress(AT.mob, grunt);
        mgr.AddProgress(AT.mob, boss);
        mgr.AddProgress(AT.mob, grunt);
        // Map 1 does not match mapID 3, so completion stays on detail 0 until the map-3 call
        // below.
        mgr.AddProgress(AT.completion, null, 1);
        mgr.AddProgress(AT.play, null, -1);
        mgr.AddProgress(AT.ads, null);
        // Score takes the highest value, not a sum: 600 finishes 100 and 500 and leaves 1000
        // active at 600, and the later 50 changes nothing.
        mgr.EditHighestScore(600);
        mgr.EditHighestScore(50);

        Assert.Equal(1, p[0].currActive);
        Assert.True(p[0].adps[0].isFinished);
        Assert.Equal(3, p[0].adps[1].currProgress);
        Assert.Equal(1, p[1].currActive);
        Assert.Equal(0, p[2].currActive);
        mgr.AddProgress(AT.completion, null, 3);
        Assert.Equal(1, p[2].currActive);
        Assert.Equal(1, p[3].currActive);
        Assert.Equal(1, p[4].currActive);
        Assert.Equal(2, p[5].currActive);
        Assert.Equal(600, p[5].adps[2].currProgress);

        // Save, drop the player in memory, load and Init again: active indexes and finished
        // details come back as they were.
        SaveLoad.Save();
        PlayerData.current = null;
        SaveLoad.Load();
        mgr.Init();
        p = PlayerData.GetCurrent().myAchievement;
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 2 }, new[] { p[0].currActive, p[1].currActive, p[2].currActive, p[3].currActive, p[4].currActive, p[5].currActive });
        Assert.True(p[5].adps[1].isFinished);
        // Two more grunts bring the count to 5 and finish the second goal; the total of 8 is the
        // finished details, 2+1+1+1+1+2.
        mgr.AddProgress(AT.mob, grunt);
        mgr.AddProgress(AT.mob, grunt);
        Assert.Equal(2, p[0].currActive);
        Assert.True(p[0].adps[1].isFinished);
        Assert.Equal(8, PlayerData.GetCurrent().GetTotalAchievement());
    }

    // Job 29.
    [Fact]
    public void EachQueuedScoreIsUploadedOnceAsAGameScore()
    {
        TestHost.Fresh();
        // Cleared so saves from earlier tests do not count.
        ParseObject.SavedObjects.Clear();
        ScoreHelper helper = new GameObject("score").AddComponent<ScoreHelper>();
        string log = Logged(() =>
        {
            helper.SaveData("fb1", 1200, 80, 2);
            helper.SaveData("fb2", 900, 40, 1);
            // Ten frames for the helper to upload what was queued; each SaveData call yields
            // exactly one GameScore.
            EngineHost.RunFrames(10);
        });
        Assert.DoesNotContain("Error:", log);
        Assert.Equal(2, ParseObject.SavedObjects.Count);
        Assert.All(ParseObject.SavedObjects, o => Assert.Equal("GameScore", o.ClassName));
        ParseObject first = ParseObject.SavedObjects[0], second = ParseObject.SavedObjects[1];
        // SaveData's arguments map to fbid, score, coin and roboId, as 1200, 80 and 2 show.
        Assert.Equal(new object[] { 1200, 2, 80, "fb1" }, new[] { first["score"], first["roboId"], first["coin"], first["fbid"] });
        Assert.Equal(new object[] { 900, 1, 40, "fb2" }, new[] { second["score"], second["roboId"], second["coin"], second["fbid"] });
    }
}
