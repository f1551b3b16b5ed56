// The rules the battle's jobs rest on, in the battle scene: coins, chain, stages, quests, charge
// tiers, power-up timers, hits on the robot, enemy deaths and the recap's gold.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds a fresh Battle in a using block, drives it with Run scripts of waits and input,
/// and reads the battle scene through Bsc, Robo and Quests.
/// </summary>
public class BattleRulesTests
{
    [Fact]
    public void AddCoinPaysPerMapAndCoinSize()
    {
        using Battle b = new Battle();
        // Rows are maps 0 to 2 and columns the coin sizes 0 to 2, in the order the CoinType cast
        // below relies on.
        int[,] pays = { { 1, 5, 10 }, { 3, 10, 20 }, { 7, 15, 30 } };
        for (int map = 0; map < 3; map++)
        {
            b.Bsc.mapID = map;
            for (int size = 0; size < 3; size++)
            {
                int before = b.Bsc.coin;
                b.Bsc.AddCoin((CoinType)size);
                Assert.Equal(pays[map, size], b.Bsc.coin - before);
            }
        }
        // mapID is still 2 from the loop, so a big coin adds 30, giving 1990 + 30 = 2020, which
        // the coin label shows with a dot between the thousands.
        b.Bsc.coin = 1990;
        b.Bsc.AddCoin(CoinType.big);
        Assert.Equal("2.020", b.Bsc.txtCoinGame.text);
    }

    [Fact]
    public void ChainRaisesTheMultiplierByTiersWithBannersAndEndsAfterFiveSeconds()
    {
        using Battle b = new Battle();
        b.Run("wait 1");
        Dictionary<int, float> mults = new Dictionary<int, float>();
        List<string> banners = new List<string>();
        // The tier banner is the Image on multiText's first child; each sprite name is recorded
        // the first time it appears, so the list keeps the order in which the tiers were reached.
        Image banner = b.Bsc.multiText.transform.GetChild(0).GetComponent<Image>();
        for (int hits = 1; hits <= 55; hits++)
        {
            b.Bsc.HitEnemy(false, true);
            mults[hits] = b.Bsc.mult;
            if (banner.sprite != null && !banners.Contains(banner.sprite.name))
                banners.Add(banner.sprite.name);
        }
        // Each value pairs with the hit count at the same index: the multiplier steps up at 10,
        // 20, 40 and 50 hits and holds its old value one hit before each step.
        float[] expected = { 1, 1.2f, 1.2f, 1.5f, 1.5f, 1.7f, 1.7f, 2 };
        int[] at = { 9, 10, 19, 20, 39, 40, 49, 50 };
        for (int i = 0; i < at.Length; i++)
            Assert.Equal(expected[i], mults[at[i]]);
        Assert.Equal(new[] { "multi_good", "multi_great", "multi_awesome", "multi_marvelous" }, banners);
        // With the multiplier at 2 after 55 hits, 10 points add 20.
        b.Bsc.AddPoint(10);
        Assert.Equal(20f, (float)b.Bsc.point);

        // A kill that is not the robot's counts for the quests only.
        b.Bsc.HitEnemy(false, false);
        Assert.Equal("55", b.Bsc.txtChain.text);
        // All the robot hits land in one frame, so the chain's five seconds count from them: after
        // 4.9 s the multiplier still holds, and after 5.1 s it is back to 1 with the panel hidden.
        b.Run("wait 4.9");
        Assert.Equal(2f, (float)b.Bsc.mult);
        b.Run("wait 0.2");
        Assert.Equal(1f, (float)b.Bsc.mult);
        Assert.False(b.Bsc.pnlChain.activeSelf);
    }

    [Fact]
    public void StageEventsRunOutAndAStageEndsWhenItsLastEnemyGoes()
    {
        using Battle b = new Battle();
        SpawnStage first = b.Bsc.spawner.spawnStages[0];
        // These asserts trace a first stage of two events. With one recurrence, seq 1 is the
        // second event and seq 2 runs out. With two recurrences, seq 2 wraps to the first event
        // and seq 4 runs out.
        Assert.Same(first.spawnEvents[1], Event(first, 1, 1));
        Assert.Null(Event(first, 2, 1));
        Assert.Same(first.spawnEvents[0], Event(first, 2, 2));
        Assert.Null(Event(first, 4, 2));
        // Puts the stage back at its first event with one recurrence before the battle plays on.
        Event(first, 0, 1);

        // The first event's two aliens spawn; once both are gone the stage is over, even though its
        // second event never came, and the next stage starts 13 seconds after the last one went:
        // five more than that event's timeout of 8.
        b.Run("wait 7.2");
        Assert.Equal(2, b.Bsc.enemies.Count);
        Assert.False(first.isStageOver());
        foreach (GameObject e in b.Bsc.enemies.ToArray())
            e.GetComponent<EnemyHealth>().TakeDamage(1000, Vector3.zero);
        // The stage does not end at the kills. It reports over between 2.8 and 3.2 s after them,
        // with currSeq only at 1.
        b.Run("wait 2.8");
        Assert.False(first.isStageOver());
        b.Run("wait 0.4");
        Assert.True(first.isStageOver());
        Assert.Equal(1, first.currSeq);
        b.Run("wait 12.6");
        Assert.Empty(b.Bsc.enemies);
        b.Run("wait 0.4");
        Assert.Equal(12, b.Bsc.enemies.Count);
        // The ready panel's third child holds the stage number image as its second child.
        Assert.Equal("num_2", b.Bsc.pnlReady.transform.GetChild(2).GetChild(1).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ABossSpawnedAgainInALaterCycleIsScaledFromItsPrefab()
    {
        using Battle b = new Battle();
        EnemySpawner spawner = b.Bsc.spawner;
        // activeStage is private, so reflection sets it. currSeq on the third stage goes back to 0
        // so its events run again on each pass.
        FieldInfo activeStage = typeof(EnemySpawner).GetField("activeStage", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int spawn = 0; spawn < 2; spawn++)
        {
            // The third stage of the second cycle: half as strong again.
            activeStage.SetValue(spawner, 5);
            spawner.spawnStages[2].currSeq = 0;
            Assert.True(b.WaitFor(() => b.Bsc.enemies.Exists(e => e.name == "robots_Gorgon"), 30));
            RoboScript boss = b.Bsc.enemies.Find(e => e.name == "robots_Gorgon").GetComponent<RoboScript>();
            // Both passes expect 2250 HP and 225 damage. The second pass gets the pooled Gorgon
            // back, so equal values show that the cycle's scaling starts from the prefab each time
            // instead of stacking on the first pass.
            Assert.Equal(2250f, (float)boss.HP);
            Assert.Equal(225, (int)boss.baseDamage);
            // Every enemy goes back to the pool and the list is emptied, so the second pass starts
            // with none out.
            foreach (GameObject e in b.Bsc.enemies)
                spawner.ePool.PoolObject(e);
            b.Bsc.enemies.Clear();
        }
        b.NoError();
    }

    /// <summary>
    /// Sets the stage's sequence position and recurrence limit and returns what GetCurrEvent gives
    /// for them. It changes the stage, so callers put it back afterwards.
    /// </summary>
    static SpawnEvent Event(SpawnStage stage, int seq, int recurrence)
    {
        stage.currSeq = seq;
        stage.maxRecurrence = recurrence;
        return stage.GetCurrEvent();
    }

    [Fact]
    public void EachKindOfQuestCompletesOnceAndIsAnnounced()
    {
        using Battle b = new Battle();
        QuestHandler qh = b.Quests;
        // qs picks a quest kind for each of the three slots. qstats follows slot order: 0 while
        // open, 1 once completed, 2 once announced.
        qh.qs = new[] { 0, 1, 2 };
        // Each quest is left one step short: survive 2, 19 kills and one power-up. Survive 3, the
        // 20th kill and the second power-up then complete all three.
        qh.Survive(2);
        for (int i = 0; i < 19; i++)
            qh.KillEnemy();
        qh.CollectPU();
        Assert.Equal(new[] { 0, 0, 0 }, qh.qstats);
        qh.Survive(3);
        qh.KillEnemy();
        qh.CollectPU();
        Assert.Equal(new[] { 1, 1, 1 }, qh.qstats);
        // A kill after completion leaves the kill quest's progress at its goal of 20.
        qh.KillEnemy();
        Assert.Equal(20, qh.quests[1].progress);
        b.Run("wait 0.1");
        Assert.Equal(new[] { 2, 2, 2 }, qh.qstats);

        // Slot 0 now holds kind 3, which completes on robots_Gorgon but not on Alien. The fresh
        // qstats start every slot open.
        qh.qs = new[] { 3, 0, 1 };
        qh.qstats = new int[3];
        qh.DefeatBoss("Alien");
        Assert.Equal(0, qh.qstats[0]);
        qh.DefeatBoss("robots_Gorgon");
        Assert.Equal(1, qh.qstats[0]);
    }

    [Fact]
    public void TheHoldPicksTheAttackOnRelease()
    {
        using Battle b = new Battle();
        string[] used = { "fxRay", "fxShock", "fxCone" };
        // Each hold, from press to release, lands in a different tier. After 0.5 s exactly one
        // attack effect is in use, and the 5 s wait lets it clear before the next hold.
        float[] holds = { 1.5f, 3, 4.5f };
        b.Run("wait 3");
        for (int i = 0; i < 3; i++)
        {
            b.Run("input button Charge down", "wait " + holds[i], "input button Charge up", "wait 0.5");
            for (int j = 0; j < 3; j++)
                Assert.Equal(i == j, Battle.InUse(used[j]));
            b.Run("wait 5");
        }

        // A hard hit while charging breaks the charge: its effects go and the release does nothing.
        b.Run("input button Charge down", "wait 2.5");
        Assert.True(Battle.InUse("fxChargeNormal"));
        b.Robo.Flinched(b.Robo.transform.position + Vector3.forward, 1, Vector2.zero, 10);
        b.Run("input button Charge up", "wait 0.5");
        Assert.False(Battle.InUse("fxShock") || Battle.InUse("fxChargeNormal") || b.Bsc.pnlChargeBar.activeSelf);
        b.NoError();
    }

    [Fact]
    public void TheSpecialsConeHitsWhatIsAheadOfTheRobotOnly()
    {
        using Battle b = new Battle();
        b.Run("wait 1");
        EnemyPool pool = b.Bsc.spawner.ePool;
        RoboScript r = b.Robo;
        // Yaw 90 turns the robot's forward from +z to +x, so +8 on x is straight ahead, -8 on x is
        // behind and +8 on z is square to its side.
        r.transform.eulerAngles = new Vector3(0, 90, 0);
        EnemyHealth ahead = Spawned(pool, "Alien", r.transform.position + new Vector3(8, 0, 0)).GetComponent<EnemyHealth>();
        EnemyHealth behind = Spawned(pool, "Alien", r.transform.position + new Vector3(-8, 0, 0)).GetComponent<EnemyHealth>();
        EnemyHealth side = Spawned(pool, "Alien", r.transform.position + new Vector3(0, 0, 8)).GetComponent<EnemyHealth>();
        // The boss sits about 27 degrees off the robot's forward (atan of 3 over 6) and about 6.7
        // away, unlike the side alien at 90 degrees.
        RoboScript boss = Spawned(pool, "robots_Gorgon", r.transform.position + new Vector3(6, 0, 3)).GetComponent<RoboScript>();
        b.Run("wait 0.05");

        // The special released before its clip's first hit.
        r.doSpecialAttack();
        r.specialAttack();
        b.Run("wait 0.05");
        Assert.True(ahead.isDead && boss.HPrem < boss.HP);
        // The behind alien is checked against ahead's healthMax, since both come from the Alien
        // pool type; full health means it took no damage.
        Assert.Equal(ahead.healthMax, behind.currentHealth);
        Assert.Equal(side.healthMax, side.currentHealth);
        b.NoError();
    }

    /// <summary>
    /// Takes an enemy of the given type from the pool, places it, and sends Reset so its state
    /// starts over at the new place.
    /// </summary>
    static GameObject Spawned(EnemyPool pool, string name, Vector3 at)
    {
        GameObject e = pool.GetObjectForType(name, true);
        e.transform.position = at;
        e.SendMessage("Reset");
        return e;
    }

    [Fact]
    public void APowerUpTimerIsExtendedButNeverShortened()
    {
        using Battle b = new Battle();
        // Slot 0 gets kind 2, the power-up quest, so the SetPU calls below can show on its
        // progress.
        b.Quests.qs = new[] { 2, 0, 1 };
        b.Run("wait 1");
        b.Robo.SetPU(PowerUpType.doubleDamage, 10);
        b.Run("wait 2");
        b.Robo.SetPU(PowerUpType.doubleDamage, 5);
        // At 3 s the 10 s timer has 8 s left; a new 5 s is shorter, so 8 stays.
        Assert.InRange((float)b.Robo.ddTime, 7.9f, 8.1f);
        b.Run("wait 7.9");
        Assert.True(b.Robo.isDD);
        b.Run("wait 0.2");
        Assert.False(b.Robo.isDD);

        b.Robo.SetPU(PowerUpType.haste, 5, true);
        b.Run("wait 1");
        // The haste timer has 4 s left when the 10 s call comes, so it becomes 10.
        b.Robo.SetPU(PowerUpType.haste, 10, true);
        b.Run("wait 9.9");
        Assert.True(b.Robo.isHaste);
        b.Run("wait 0.2");
        Assert.False(b.Robo.isHaste);
        // Progress 2 after four SetPU calls matches the two calls that passed true.
        Assert.Equal(2, b.Quests.quests[2].progress);

        b.Robo.HPrem = 1000;
        b.Robo.SetPU(PowerUpType.health, 10, true);
        // From 1000, the health power-up brings HPrem to 1200, the HP the robot starts the hit
        // test with.
        Assert.Equal(1200f, (float)b.Robo.HPrem);
    }

    [Fact]
    public void HitsTakeTheShieldFirstThenHpAndInvulnerabilityTakesNothing()
    {
        using Battle b = new Battle();
        RoboScript r = b.Robo;
        b.Run("wait 1");
        // A shielded hit costs one shield whatever its damage, here 300, leaving 2 shields and HP
        // at 1200.
        r.Flinched(Vector3.zero, -1, Vector2.zero, 300);
        Assert.Equal(2, (int)r.shieldRem);
        Assert.Equal(1200f, (float)r.HPrem);
        Assert.True(Battle.InUse("fxHitShield") && Battle.InUse("fxShield"));
        r.shieldRem = 0;
        // With no shield left, the 300 comes off HP: 1200 - 300 = 900.
        r.Flinched(Vector3.zero, -1, Vector2.zero, 300);
        Assert.Equal(900f, (float)r.HPrem);
        Assert.False(r.isStun);

        // Shields come back one every two seconds, three seconds after the last hit.
        b.Run("wait 2.9");
        Assert.Equal(0, (int)r.shieldRem);
        b.Run("wait 0.2");
        Assert.Equal(1, (int)r.shieldRem);
        b.Run("wait 2.1");
        Assert.Equal(2, (int)r.shieldRem);

        // While invulnerable, a hit costs neither shield nor HP.
        r.SetPU(PowerUpType.invul, 3, true);
        r.Flinched(Vector3.zero, 1, Vector2.zero, 300);
        Assert.Equal(2, (int)r.shieldRem);
        Assert.Equal(900f, (float)r.HPrem);

        // A hard hit with stun: the robot turns to the hit and ignores the stick until it is over.
        r.Flinched(r.transform.position + new Vector3(1, 0, 0), 1, Vector2.zero, 300, 1);
        Assert.True(r.isStun);
        // A hit from +x turns the robot to face it, which is yaw 90. A zero joystick update while
        // stunned leaves that yaw as it is.
        Assert.Equal(90f, r.transform.eulerAngles.y, 1);
        b.Bsc.JoystickUpdate(0);
        Assert.Equal(90f, r.transform.eulerAngles.y, 1);
        b.Run("wait 1.1");
        Assert.False(r.isStun);

        // With every hit effect in use, the hit still lands.
        b.Run("wait 2");
        // Taking fxHit effects until the pool gives null leaves none free for the next hit.
        while (b.Bsc.getPooledEffect("fxHit") != null)
        {
        }
        r.shieldRem = 0;
        // 900 damage on the 900 HP left kills the robot. 1.1 s later the joystick is hidden and
        // the spawner disabled.
        r.Flinched(Vector3.zero, -1, Vector2.zero, 900);
        Assert.True(r.isDead);
        b.Run("wait 1.1");
        Assert.False(b.Bsc.joystick.activeSelf || b.Bsc.spawner.enabled);
        b.NoError();
    }

    [Fact]
    public void DeadEnemiesSinkDropAndGoBackToThePool()
    {
        using Battle b = new Battle();
        // Slot 0 gets kind 1, the kill quest, whose progress is checked once the alien is pooled.
        b.Quests.qs = new[] { 1, 2, 0 };
        b.Run("wait 7.2");
        EnemyPool pool = b.Bsc.spawner.ePool;
        EnemyHealth alien = b.Bsc.enemies[0].GetComponent<EnemyHealth>();
        // powerUps[3] with puEffects[3] is what later shows as puHaste and fxPuHaste.
        alien.EquipPowerUp(b.Bsc.powerUps[3], b.Bsc.puEffects[3]);
        alien.TakeDamage(60, Vector3.zero);
        b.Run("wait 0.1");
        Assert.True(alien.isMundur && !alien.isDead);
        // From full health, 60 damage leaves 40, so the alien starts at 100. It recoils but lives.
        Assert.Equal(40f, alien.currentHealth);
        b.Run("wait 1");
        Assert.False(alien.isMundur);
        alien.TakeDamage(60, Vector3.zero, 0.5f);
        b.Run("wait 0.6");
        Assert.True(alien.isDead && !alien.GetComponent<NavMeshAgent>().enabled);
        Assert.DoesNotContain(alien.gameObject, b.Bsc.enemies);
        b.Run("wait 1");
        Assert.True(Battle.InUse("puHaste") && Battle.InUse("fxExplode"));
        // The kill adds 10 points, and the body sinks below y = 0 before going back to the pool.
        Assert.Equal(10f, (float)b.Bsc.point);
        Assert.True(alien.transform.position.y < 0);
        b.Run("wait 2");
        Assert.False(alien.gameObject.activeSelf || Battle.InUse("fxPuHaste"));
        // The Alien goes back to enemyObjects[0]; the simple alien below returns to
        // enemyObjects[1].
        Assert.Contains(alien.gameObject, pool.enemyObjects[0]);
        Assert.Equal(1, b.Quests.quests[1].progress);

        // The simple alien recoils even from the killing hit and drops a coin.
        GameObject simple = pool.GetObjectForType("AlienSimple", true);
        simple.transform.position = new Vector3(0, 0, -50);
        simple.GetComponent<EnemyHealthSimple>().Reset();
        b.Run("wait 0.1");
        simple.GetComponent<EnemyHealthSimple>().TakeDamage(100, Vector3.zero);
        b.Run("wait 0.05");
        Assert.True(simple.GetComponent<EnemyHealthSimple>().isDead && simple.GetComponent<EnemyHealthSimple>().isMundur);
        b.Run("wait 1");
        Assert.True(Battle.InUse("coinSmall"));
        // The simple alien adds 5 more points: 10 + 5 = 15.
        Assert.Equal(15f, (float)b.Bsc.point);
        b.Run("wait 2");
        Assert.Contains(simple, pool.enemyObjects[1]);
        simple.GetComponent<EnemyHealthSimple>().Reset();
        // After Reset it is back at 60, its full health, which the 100-damage hit went past.
        Assert.Equal(60f, simple.GetComponent<EnemyHealthSimple>().currentHealth);
        b.NoError();
    }

    [Fact]
    public void TheRecapPaysBountyCompletedQuestsAndAFifteenthOfTheScore()
    {
        using Battle b = new Battle();
        // Set above the 1000 scored, so the best-score image stays hidden.
        PlayerData.current.highScore = 5000;
        b.Quests.qs = new[] { 1, 2, 0 };
        // Slots hold kinds 1, 2 and 0. The kill quest at its goal of 20 and the survive quest at 3
        // are complete, while the power-up quest in slot 1 stays open.
        b.Quests.quests[1].progress = 20;
        b.Quests.quests[0].progress = 3;
        b.Bsc.AddPoint(1000);
        b.Bsc.AddCoin(CoinType.med);
        b.Robo.shieldRem = 0;
        b.Robo.Flinched(Vector3.zero, -1, Vector2.zero, 5000);
        b.Run("wait 3");
        // Score gold is 1000 / 15 = 66.7, shown as 66. The quests give 500: 200 from slot 0 and
        // 300 from the other completed slot. Adding the medium coin's 5 gives 66 + 500 + 5 = 571.
        Assert.Equal("66", b.Bsc.txtCoinScore.text);
        Assert.Equal("500", b.Bsc.txtCoinQuest.text);
        Assert.Equal("571", b.Bsc.txtTotalCoin.text);
        Transform done = b.Bsc.finalQuests[0].transform, open = b.Bsc.finalQuests[1].transform;
        // A finished quest shows child 0, hides child 2 and shows its reward in child 3. An open
        // quest hides child 0 and shows its description in child 2.
        Assert.True(done.GetChild(0).gameObject.activeSelf && !done.GetChild(2).gameObject.activeSelf && done.GetChild(3).gameObject.activeSelf);
        Assert.Equal("200", done.GetChild(3).GetComponent<Text>().text);
        Assert.True(!open.GetChild(0).gameObject.activeSelf && open.GetChild(2).gameObject.activeSelf);
        Assert.Equal("Collect 2 power-ups", open.GetChild(2).GetComponent<Text>().text);
        Assert.Equal("Total Gold", b.Bsc.lblGoldTotal.text);
        Assert.False(b.Bsc.imgBest.activeSelf);
        b.NoError();
    }
}
