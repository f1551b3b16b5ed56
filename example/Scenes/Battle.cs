// The battle scene of map 0, "megaland", which LoadingScreen loads additively over loadingGame: the
// ControlScript object (BattleSceneControl with its panels, QuestHandler, ObjectPool, AdManager tipe 1,
// AchievementManager, Moveset, BattleLocalization, ScoreHelper), the Spawner (BattleEnemies.cs), the
// pooled effects, coins, power-ups and projectiles, the camera, the HUD, the light and the rain. The
// robot comes from the menu: PickerControl.Play hands BattleSceneControl.roboPrefab on (Robots.cs).
using System.Collections.Generic;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    public static class BattleScene
    {
        public static void Register()
        {
            // Build is handed to EngineHost.RegisterScene as the builder for the scene name
            // "megaland".
            EngineHost.RegisterScene("megaland", Build);
        }

        static void Build()
        {
            // The name matters: EnemyAttack finds "ControlScript" by name to reach
            // BattleSceneControl.roboObj, so renaming this object leaves enemies without their
            // target.
            GameObject control = Make("ControlScript");
            BattleSceneControl bsc = control.AddComponent<BattleSceneControl>();
            bsc.mapID = 0;
            GameObject boss;
            // Spawner also hands out the boss object, which the defeat quest below takes as its
            // target.
            bsc.spawner = BattleEnemies.Spawner(out boss);
            ObjectPool pool = control.AddComponent<ObjectPool>();
            control.AddComponent<AdManager>().tipe = 1;
            control.AddComponent<ScoreHelper>();
            bsc.achievementMgr = control.AddComponent<AchievementManager>();
            bsc.achievementMgr.achievementList = control.AddComponent<AchievementList>();
            // This is the menu's achievement list, so index i names the same achievement here as
            // in PlayerData.myAchievement. AddProgress and EditHighestScore read myAchievement[i]
            // by that index, so a different or reordered list would advance the wrong entries.
            bsc.achievementMgr.achievementList.list = MenuScene.Achievements();
            QuestHandler qh = control.AddComponent<QuestHandler>();
            // Only the defeat quest gets a target: the boss from Spawner.
            qh.quests = new[]
            {
                new Quest { tipe = Quest.QuestType.survive, num = 3, reward = 300, desc = "QUEST_SURVIVE_3", Icon = Sp("quest_survive") },
                new Quest { tipe = Quest.QuestType.kill, num = 20, reward = 200, desc = "QUEST_KILL_20", Icon = Sp("quest_kill") },
                new Quest { tipe = Quest.QuestType.collect, num = 2, reward = 250, desc = "QUEST_COLLECT_2", Icon = Sp("quest_collect") },
                new Quest { tipe = Quest.QuestType.defeat, num = 1, reward = 500, desc = "QUEST_DEFEAT_BOSS", target = boss, Icon = Sp("quest_defeat") }
            };
            bsc.moveset = Moves(control);

            // Effects, coins, power-ups and projectiles: prefabs the ObjectPool copies.
            bsc.spawnEffects = new[] { Robots.Effect("fxSpawnSmall", 0.5f, true), Robots.Effect("fxSpawnMed", 0.5f, true), Robots.Effect("fxSpawnBig", 0.8f, true) };
            bsc.hitEffects = new[] { Robots.Effect("fxHit", 0.3f, true), Robots.Effect("fxHitShield", 0.3f, true), Robots.Effect("fxHitPierce", 0.3f, true) };
            bsc.shieldEffects = new[] { Robots.Effect("fxShield", 0.5f, true) };
            bsc.destroyEffects = new[] { Robots.Effect("fxExplode", 1f, true) };
            // Both projectiles use the first hit effect. Only the missile has a trail, so only it
            // gets a ParticleSystem in Projectile.
            bsc.projectiles = new[] { Projectile("bullet", 60, 30, false, bsc.hitEffects[0]), Projectile("missile", 40, 20, true, bsc.hitEffects[0]) };
            string[] pus = { "Health", "DoubleDamage", "Invul", "Haste" };
            bsc.powerUps = new GameObject[4];
            bsc.puEffects = new GameObject[4];
            // i is cast to PowerUpType, so pus must keep the enum's order; e.g. i = 1 builds
            // "puDoubleDamage" with PowerUpType.doubleDamage and "fxPuDoubleDamage". Reordering
            // pus would pair names with the wrong types.
            for (int i = 0; i < 4; i++)
            {
                bsc.powerUps[i] = PowerUp("pu" + pus[i], (PowerUpType)i);
                bsc.puEffects[i] = Robots.Effect("fxPu" + pus[i], 1f, true);
            }
            // Start adds one of each power-up to the pool, four of each hit effect and three shields. Two
            // more power-ups each let a kind drop again while one still waits on the ground; six more
            // hits and shields serve the whole pool of aliens striking the robot in one frame.
            pool.objectPrefabs.AddRange(bsc.powerUps);
            pool.objectPrefabs.AddRange(bsc.powerUps);
            // Each pass adds one fxHit, one fxHitShield and one fxShield entry, six of each in
            // all; fxHitPierce gets no extra entries here.
            for (int i = 0; i < 6; i++)
                pool.objectPrefabs.AddRange(new[] { bsc.hitEffects[0], bsc.hitEffects[1], bsc.shieldEffects[0] });
            // One coin prefab per CoinType value, small, med and big.
            bsc.smallCoin = Coin("coinSmall", CoinType.small);
            bsc.medCoin = Coin("coinMed", CoinType.med);
            bsc.bigCoin = Coin("coinBig", CoinType.big);

            // Sounds.
            GameObject audio = Make("Audio", control);
            bsc.battleAudio = Clip("bgm_battle");
            bsc.gameOverAudio = Clip("bgm_gameover");
            bsc.continueAudio = Clip("bgm_continue");
            bsc.menuAudio = Clip("bgm_menu");
            bsc.gameOverAudioSource = Sound("gameOver", audio);
            bsc.asExplode = Sound("explode", audio);
            bsc.asCoin = Sound("coin", audio);
            bsc.asSpawn = Sound("spawn", audio);
            bsc.asPowerUp = Sound("powerUp", audio);
            bsc.asCharge = Sound("charge", audio);
            bsc.asCharge2 = Sound("charge2", audio);

            // The camera follows the robot from behind and above.
            bsc.myCamera = Make("Main Camera");
            bsc.myCamera.tag = "MainCamera";
            // The camera starts behind and above the origin and is pitched 40 degrees down.
            // CameraControl then keeps it 25 away, with x between -20 and 35 and z no lower than
            // -110.
            bsc.myCamera.transform.position = new Vector3(7.4f, 22, -84.3f);
            bsc.myCamera.transform.eulerAngles = new Vector3(40, 0, 0);
            bsc.myCamera.AddComponent<Camera>().fieldOfView = 40;
            CameraControl cc = bsc.myCamera.AddComponent<CameraControl>();
            cc.camDist = 25;
            cc.minX = -20;
            cc.maxX = 35;
            cc.minZ = -110;
            // The camera's own AudioSource holds the battle music clip.
            bsc.myCamera.AddComponent<AudioSource>().clip = bsc.battleAudio;

            bsc.light = Add<Light>("Directional Light");
            bsc.kunang2 = Make("Fireflies");
            // Fireflies and rain are built inactive; only their objects exist here.
            bsc.kunang2.SetActive(false);
            bsc.ujan = Make("Rain");
            bsc.ujan.SetActive(false);
            bsc.roboPlace = Make("RoboPlace");
            bsc.pilotPlace = Make("PilotPlace");

            Hud(bsc, control);
        }

        static void Hud(BattleSceneControl bsc, GameObject control)
        {
            bsc.UICanvas = Add<Canvas>("Canvas");
            GameObject canvas = bsc.UICanvas.gameObject;
            // The canvas is given a 1280 by 720 RectTransform, the same size as the two indicator
            // panels below.
            canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);

            // pnlMain: 0 score and chain, 1 robot's hearts, shields and pilot, 2 stick and d-pad,
            // 3 the buttons (a CanvasGroup that game over turns off).
            bsc.pnlMain = Make("pnlMain", canvas);
            bsc.pnlMain.AddComponent<CanvasGroup>();
            GameObject top = Make("pnlTop", bsc.pnlMain);
            bsc.txtScore = Label("txtScore", top, "0");
            bsc.txtCoinGame = Label("txtCoinGame", top, "0");
            // The pause button starts hidden, and so does the chain panel below it.
            bsc.btnPause = Add<Button>("btnPause", top).gameObject;
            bsc.btnPause.SetActive(false);
            bsc.pnlChain = Make("pnlChain", top);
            bsc.pnlChain.SetActive(false);
            bsc.imgChainCD = Add<Image>("imgChainCD", bsc.pnlChain);
            bsc.txtChain = Label("txtChain", bsc.pnlChain, "0");
            bsc.txtMulti = Label("txtMulti", bsc.pnlChain);
            bsc.txtChainEffect = Label("txtChainEffect", bsc.pnlChain);
            // Being a Text, the chain effect gets a CanvasGroup and NewGUICanvasGroupControl for
            // its alpha, where Popup gives images a NewGUIImageControl.
            bsc.txtChainEffect.gameObject.AddComponent<CanvasGroup>();
            bsc.txtChainEffect.gameObject.AddComponent<NewGUICanvasGroupControl>();
            bsc.txtChainEffect.gameObject.AddComponent<NewGUITransformControl>();
            bsc.txtChainEffect.gameObject.AddComponent<ImagePopupControl>();

            GameObject hero = Make("pnlHero", bsc.pnlMain);
            bsc.roboUI = hero.AddComponent<HeroStatUI>();
            bsc.roboUI.pnlHeart = Bar("pnlHeart", hero);
            bsc.roboUI.pnlShield = Bar("pnlShield", hero);
            bsc.bg = Make("bg", hero);
            bsc.bgLow = Make("bgLow", hero);
            // Each pilot gets three hidden portraits in its normal set and three in its low set,
            // in BattlePhotoState order.
            bsc.bgTomats = Faces(bsc.bg, "Tomat");
            bsc.bgMikhas = Faces(bsc.bg, "Mikha");
            bsc.bgPingys = Faces(bsc.bg, "Pingy");
            bsc.bgTomatLows = Faces(bsc.bgLow, "TomatLow");
            bsc.bgMikhaLows = Faces(bsc.bgLow, "MikhaLow");
            bsc.bgPingyLows = Faces(bsc.bgLow, "PingyLow");

            // The stick shows where the mouse or finger went down; the d-pad is read from its centre.
            GameObject pad = Make("pnlJoystick", bsc.pnlMain);
            JoystickControl jc = pad.AddComponent<JoystickControl>();
            jc.battleControl = bsc;
            bsc.joystick = Make("joystick", pad);
            jc.joystickObject = Add<Image>("stick", bsc.joystick).gameObject;
            jc.joystickButton = Add<Image>("knob", jc.joystickObject).gameObject;
            // The stick's knob moves within a radius of 60.
            jc.radius = 60;
            jc.txtDebug = Label("txtDebug", pad);
            Image dpad = Add<Image>("dpad", pad);
            dpad.rectTransform.sizeDelta = new Vector2(240, 240);
            dpad.transform.position = new Vector3(100, 100, 0);
            // The same d-pad object is stored in both BattleSceneControl and JoystickControl; it
            // starts hidden.
            bsc.dpad = jc.dPad = dpad.gameObject;
            bsc.dpad.SetActive(false);

            GameObject buttons = Make("pnlButtons", bsc.pnlMain);
            buttons.AddComponent<CanvasGroup>();
            // The attack button is not stored in any field; the charge button carries
            // imgChargeDisable as its child.
            Add<Button>("btnAttack", buttons);
            bsc.btnCharge = Add<Button>("btnCharge", buttons);
            bsc.imgChargeDisable = Add<Image>("imgChargeDisable", bsc.btnCharge.gameObject);
            bsc.tglAutoAim = Add<Toggle>("tglAutoAim", buttons);
            Add<Image>("check", bsc.tglAutoAim.gameObject);
            GameObject items = Make("pnlItems", buttons);
            ItemButtonControl ibc = items.AddComponent<ItemButtonControl>();
            ibc.battleControl = bsc;
            ibc.container = Make("itemList", items);
            ibc.container.AddComponent<RectTransform>();
            // The item bar has three slots. Its icons follow PowerUpType's order: health,
            // doubleDamage, invul, haste.
            for (int i = 0; i < 3; i++)
                Add<Image>("item" + i, ibc.container);
            ibc.icons = Sprites("item_", "health", "doubleDamage", "invul", "haste");
            GameObject buffs = Make("pnlBuffs", buttons);
            BuffDurationIconControl bdc = buffs.AddComponent<BuffDurationIconControl>();
            bdc.battleControl = bsc;
            bdc.container = Make("buffList", buffs);
            bdc.container.AddComponent<RectTransform>().anchoredPosition = new Vector2(0, -280);
            Make("anchor", bdc.container);
            // The buff icon template is built at the root with a txtDuration label as its child,
            // then turned into a prefab.
            bdc.template = Make("buffIcon");
            bdc.template.AddComponent<Image>();
            Label("txtDuration", bdc.template);
            EngineHost.MakePrefab(bdc.template);
            // Buff icons begin with "none", so index 0 has no buff and doubleDamage, invul and
            // haste sit at 1 to 3; health has no buff icon.
            bdc.icons = Sprites("buff_", "none", "doubleDamage", "invul", "haste");

            // pnlReady: 0 ready, 1 fight, 2 the stage number (child 0 the digit it copies), 3 and 4
            // not read, 5 area complete (its child 0 the popup).
            bsc.pnlReady = Make("pnlReady", canvas);
            Popup("imgReady", bsc.pnlReady);
            Popup("imgFight", bsc.pnlReady);
            GameObject stage = Popup("imgStage", bsc.pnlReady);
            Add<Image>("digit", stage);
            // These two empty panels keep pnlAreaComplete at child index 5; removing them shifts
            // it to 3.
            Make("pnlReady3", bsc.pnlReady);
            Make("pnlReady4", bsc.pnlReady);
            GameObject complete = Make("pnlAreaComplete", bsc.pnlReady);
            Popup("imgAreaComplete", complete);
            complete.SetActive(false);
            // The index is the digit: imgNumeric[7] is "num_7".
            bsc.imgNumeric = new Sprite[10];
            for (int i = 0; i < 10; i++)
                bsc.imgNumeric[i] = Sp("num_" + i);

            // The charge bar: 0 the bar (child 0 its fill), 1 to 3 the tiers' skill icons.
            bsc.pnlChargeBar = Make("pnlChargeBar", canvas);
            bsc.pnlChargeBar.AddComponent<RectTransform>();
            // The fill is the bar's child 0, so the bar's fill is reached by child index.
            Add<Image>("fill", Add<Image>("bar", bsc.pnlChargeBar).gameObject);
            for (int i = 1; i <= 3; i++)
            {
                GameObject tier = Add<Image>("tier" + i, bsc.pnlChargeBar).gameObject;
                // All three tier icons start at alpha 0, hidden until shown.
                tier.AddComponent<CanvasGroup>().alpha = 0;
                tier.AddComponent<NewGUICanvasGroupControl>();
                tier.AddComponent<NewGUITransformControl>();
            }

            bsc.pnlQuestComplete = Make("pnlQuestComplete", canvas);
            // The quest-complete banner starts at alpha 0, with an icon inside a frame and its
            // text.
            bsc.pnlQuestComplete.AddComponent<CanvasGroup>().alpha = 0;
            bsc.pnlQuestComplete.AddComponent<NewGUICanvasGroupControl>();
            Add<Image>("icon", Add<Image>("frame", bsc.pnlQuestComplete).gameObject);
            Label("txtQuest", bsc.pnlQuestComplete);

            bsc.pnlAllQuest = Popup("pnlAllQuest", canvas);
            bsc.allQuests = QuestRows(bsc.pnlAllQuest, "quest");

            // Pause: child 0 the popup, its child 0 the quest rows (icon, text, reward).
            bsc.pnlPause = Make("pnlPause", canvas);
            // The three pause rows sit under popup/quests, so they hide with the popup.
            GameObject rows = Make("quests", Popup("popup", bsc.pnlPause));
            for (int i = 0; i < 3; i++)
            {
                GameObject row = Make("quest" + i, rows);
                Add<Image>("icon", row);
                Label("txtDesc", row);
                Label("txtReward", row);
            }
            bsc.pnlPause.SetActive(false);

            // In-battle settings: the four pairs of buttons, each with its label as child 0.
            bsc.pnlSetting = Make("pnlSetting", canvas);
            BattleSetting setting = bsc.pnlSetting.AddComponent<BattleSetting>();
            // Reflection builds one button per public Button field of BattleSetting. Each is named
            // after its field and has a "Text" label as child 0 showing that name. A new Button
            // field on BattleSetting gets its button here with no other change.
            foreach (FieldInfo f in typeof(BattleSetting).GetFields())
            {
                if (f.FieldType == typeof(Button))
                {
                    Button b = Add<Button>(f.Name, bsc.pnlSetting);
                    Label("Text", b.gameObject, f.Name);
                    f.SetValue(setting, b);
                }
            }
            bsc.pnlSetting.SetActive(false);

            bsc.bgTutorial = Make("bgTutorial", canvas);
            bsc.pnlTutorial = Make("pnlTutorial", canvas);
            bsc.pnlTips = Make("pnlTips", canvas);
            BattleLocalization loc = control.AddComponent<BattleLocalization>();
            // Every public field of BattleLocalization gets a Label named after it, so every such
            // field must accept a Text or SetValue throws. The five setting labels go under
            // pnlSetting, lblTips and lblDontShow under pnlTips, and every other label under
            // pnlTutorial.
            foreach (FieldInfo f in typeof(BattleLocalization).GetFields())
            {
                GameObject panel = System.Array.IndexOf(new[] { "lblSetting", "lblGraphic", "lblAudio", "lblAim", "lblController" }, f.Name) >= 0 ? bsc.pnlSetting
                    : f.Name == "lblTips" || f.Name == "lblDontShow" ? bsc.pnlTips : bsc.pnlTutorial;
                f.SetValue(loc, Label(f.Name, panel));
            }
            // The panels are hidden only after their labels exist; building under an inactive
            // parent would also work, since Make needs no active parent.
            bsc.bgTutorial.SetActive(false);
            bsc.pnlTutorial.SetActive(false);
            bsc.pnlTips.SetActive(false);

            GameOver(bsc, canvas);

            // Markers at the screen's edges: aliens (template child 0), bosses (child 1: 0 arrow,
            // 1 HP bar whose fill holds the segment template, and the name).
            bsc.eIndicator = Add<EnemyIndicator>("EnemyIndicator", canvas);
            bsc.indicatorPanel = bsc.eIndicator.gameObject.AddComponent<RectTransform>();
            bsc.indicatorPanel.sizeDelta = new Vector2(1280, 720);
            bsc.eIndicator.count = 5;
            // Both indicators measure against the battle camera made in Build.
            bsc.eIndicator.mainCamera = bsc.myCamera;
            Add<Image>("marker", bsc.eIndicator.gameObject);
            bsc.bIndicator = Add<EnemyRoboIndicator>("BossIndicator", canvas);
            bsc.bIndicator.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
            bsc.bIndicator.count = 2;
            bsc.bIndicator.mainCamera = bsc.myCamera;
            // "label" comes first so that bossMarker is child 1, as the markers' comment says.
            Make("label", bsc.bIndicator.gameObject);
            GameObject marker = Make("bossMarker", bsc.bIndicator.gameObject);
            marker.AddComponent<RectTransform>();
            Add<Image>("arrow", marker);
            GameObject hp = Make("hpBar", marker);
            Add<Image>("segment", Add<Image>("fill", Make("frame", hp)).gameObject);
            Label("txtName", hp);
            hp.SetActive(false);

            bsc.lensFilter = Add<BattleLensFilter>("LensFilter", canvas);
            // Black at alpha 156/255, about 0.61.
            bsc.lensFilter.gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 156f / 255);

            // The chain's banners at 10, 20, 30 and 50 hits.
            bsc.multiText = Add<BattleMultiText>("MultiText", canvas);
            bsc.multiText.gameObject.AddComponent<AudioSource>();
            Popup("imgMulti", bsc.multiText.gameObject);
            // Sprites and clips share one order, so banner index 2 pairs "multi_awesome" with its
            // own clip.
            bsc.multiText.sprites = Sprites("multi_", "good", "great", "awesome", "marvelous");
            bsc.multiText.clips = new[] { Clip("multi_good"), Clip("multi_great"), Clip("multi_awesome"), Clip("multi_marvelous") };
        }

        static void GameOver(BattleSceneControl bsc, GameObject canvas)
        {
            bsc.glowGameOver = Make("glowGameOver", canvas);
            // The glow starts hidden, and the game-over background starts at alpha 0.
            bsc.glowGameOver.SetActive(false);
            bsc.imgGameOver = Popup("imgGameOver", canvas);
            bsc.bgGameOver = Make("bgGameOver", canvas);
            bsc.bgGameOver.AddComponent<CanvasGroup>().alpha = 0;
            bsc.bgGameOver.AddComponent<NewGUICanvasGroupControl>();

            // The recap: final score, best, gold by source, the quests (0 done mark, 1 icon, 2 text,
            // 3 reward), continue by ad and retry.
            bsc.pnlGameOver = Make("pnlGameOver", canvas);
            GameObject p = bsc.pnlGameOver;
            bsc.txtFinalScore = Label("txtFinalScore", p);
            bsc.imgBest = Make("imgBest", p);
            bsc.txtCoinBounty = Label("txtCoinBounty", p);
            bsc.txtCoinQuest = Label("txtCoinQuest", p);
            bsc.txtCoinScore = Label("txtCoinScore", p);
            bsc.txtTotalCoin = Label("txtTotalCoin", p);
            bsc.lblScore = Label("lblScore", p);
            bsc.lblGold = Label("lblGold", p);
            bsc.lblGoldScore = Label("lblGoldScore", p);
            bsc.lblGoldQuest = Label("lblGoldQuest", p);
            bsc.lblGoldDrop = Label("lblGoldDrop", p);
            bsc.lblGoldTotal = Label("lblGoldTotal", p);
            bsc.lblNewBest = Label("lblNewBest", p);
            bsc.finalQuests = QuestRows(p, "finalQuest");
            foreach (GameObject q in bsc.finalQuests)
                Label("txtReward", q);
            bsc.btnContinue = Add<Button>("btnContinue", p);
            // The retry button is not stored in a field. The loading sign and the ad-failed panel
            // start hidden inside the panel.
            Add<Button>("btnRetry", p);
            bsc.loadingGameOver = Make("loadingGameOver", p);
            bsc.loadingGameOver.SetActive(false);
            bsc.pnlAdFailed = Make("pnlAdFailed", p);
            bsc.pnlAdFailed.SetActive(false);
            // The panel is hidden only after all its children are built.
            p.SetActive(false);
        }

        // Quest rows: 0 done mark, 1 icon, 2 text.
        static GameObject[] QuestRows(GameObject parent, string name)
        {
            // There are always three rows, named name plus 0 to 2; e.g. "quest0" to "quest2".
            GameObject[] rows = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                rows[i] = Make(name + i, parent);
                Make("done", rows[i]);
                Add<Image>("icon", rows[i]);
                Label("txtDesc", rows[i]);
            }
            return rows;
        }

        // A bar: child 0 its fill, holding the segment template under its own child 0.
        static GameObject Bar(string name, GameObject parent)
        {
            GameObject bar = Make(name, parent);
            // The template ends up at fill/segments/template under the bar.
            Add<Image>("template", Make("segments", Add<Image>("fill", bar).gameObject));
            return bar;
        }

        // A pilot's portraits: idle, attacking, hit; built hidden, ChangePhoto shows the picked pilot's.
        static GameObject[] Faces(GameObject parent, string pilot)
        {
            GameObject[] faces = new GameObject[3];
            // This order matches BattlePhotoState (idle 0, attack 1, damaged 2), so
            // faces[(int)state] is the portrait for that state.
            string[] states = { "idle", "attack", "damaged" };
            for (int i = 0; i < 3; i++)
            {
                faces[i] = Add<Image>(pilot + "_" + states[i], parent).gameObject;
                faces[i].SetActive(false);
            }
            return faces;
        }

        // A popup that ImagePopupControl opens and closes: it scales (SetScale) and fades (SetAlpha).
        static GameObject Popup(string name, GameObject parent)
        {
            Image img = Add<Image>(name, parent);
            // It starts invisible, at alpha 0 and scale (0, 0, 1), so nothing shows until
            // ImagePopupControl opens it.
            img.color = new Color(1, 1, 1, 0);
            img.transform.localScale = new Vector3(0, 0, 1);
            img.gameObject.AddComponent<NewGUITransformControl>();
            img.gameObject.AddComponent<NewGUIImageControl>();
            img.gameObject.AddComponent<ImagePopupControl>();
            return img.gameObject;
        }

        // The Moveset on the control object: the moves the robots' clips name (atk1, heavy, charge, special)
        // and the boss's boss1. The LAN battle's ControlScript holds the same.
        internal static Moveset Moves(GameObject control)
        {
            Moveset moveset = control.AddComponent<Moveset>();
            // All five moves share this one pair of slash effects.
            GameObject slash = Robots.Effect("fxSlash", 0.3f, true), slashMirror = Robots.Effect("fxSlashMirror", 0.3f, true);
            moveset.Moves = new[]
            {
                Move("atk1", slash, slashMirror, new RoboHit { DMGLow = 50, DMGMax = 70, Dir = new Vector3(2, 0, 1), Flinch = -1 }),
                Move("heavy", slash, slashMirror, new RoboHit { DMGLow = 90, DMGMax = 110, Dir = new Vector3(2.5f, 0, 1.2f), Flinch = 1, stun = 0.5f }),
                Move("charge", slash, slashMirror, new RoboHit { Dir = new Vector3(3, 0, 0), isArea = true, Flinch = 1 }),
                Move("special", slash, slashMirror, new RoboHit { Dir = new Vector3(4, 0, 0), isArea = true, Flinch = 2, stun = 1 }),
                Move("boss1", slash, slashMirror, new RoboHit { Dir = new Vector3(1.2f, 0, 0), isArea = true, Flinch = 1, stun = 0.5f })
            };
            return moveset;
        }

        static Move Move(string code, GameObject fx, GameObject fxMirror, RoboHit hit)
        {
            // Every hit's Impact is overwritten with (2, 0); Moves sets none, so all five moves
            // push with (2, 0), the same as the projectiles. Each move has exactly one hit and one
            // right-hand effect.
            hit.Impact = new Vector2(2, 0);
            return new Move { movesCode = code, Hits = new[] { hit }, vfx = new[] { new VFX { part = roboAnatomy.rhand, effect = fx, effectMirror = fxMirror } } };
        }

        static GameObject Projectile(string name, float speed, float dist, bool trail, GameObject hitFx)
        {
            GameObject go = Make(name);
            RoboProjectile p = go.AddComponent<RoboProjectile>();
            p.speed = speed;
            p.dist = dist;
            // Durability 1, and the same (2, 0) impact as the melee hits.
            p.durability = 1;
            p.impact = new Vector2(2, 0);
            p.isHasTrail = trail;
            p.hitEffect = hitFx;
            if (trail)
                go.AddComponent<ParticleSystem>();
            // The object MakePrefab returns is the one that is stored.
            return EngineHost.MakePrefab(go);
        }

        // A pickup: it spins (rotatePU) until the robot comes near.
        static GameObject PowerUp(string name, PowerUpType tipe)
        {
            GameObject go = Make(name);
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleObject>();
            // tipe tells the pickup which PowerUpType it grants.
            go.AddComponent<PowerUp>().tipe = tipe;
            return EngineHost.MakePrefab(go);
        }

        // A dropped coin: its clip (the "reset" trigger of OnEnable) bounces, then sends it flying.
        static GameObject Coin(string name, CoinType tipe)
        {
            GameObject go = Make(name);
            go.AddComponent<Animator>().AddEvent("reset", 0.5f, "TerbangKeKanan");
            go.AddComponent<Xft.XWeaponTrail>();
            go.AddComponent<ParticleSystem>();
            go.AddComponent<ParticleObject>();
            go.AddComponent<Coin>().tipe = tipe;
            return EngineHost.MakePrefab(go);
        }

        static AudioSource Sound(string name, GameObject parent)
        {
            AudioSource source = Add<AudioSource>(name, parent);
            // The clip name is "sfx_" plus the source's name; e.g. "explode" gets "sfx_explode".
            source.clip = Clip("sfx_" + name);
            return source;
        }

        static Sprite Sp(string name)
        {
            // These sprites carry only a name, which is what Show prints for them.
            return new Sprite { name = name };
        }

        static Sprite[] Sprites(string prefix, params string[] names)
        {
            // Each sprite is named prefix plus name; e.g. ("item_", "health") gives "item_health".
            return System.Array.ConvertAll(names, n => Sp(prefix + n));
        }

        static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }
    }
}
