/*
 * Runs a single battle scene. Start spawns the player's robot from the static prefab chosen before
 * the scene loaded, fills the object pool with effect, coin and projectile prefabs, and then
 * schedules the tutorial and the start of play. Update switches the control scheme, announces
 * newly finished quests, drives the cooldown fills, the charge bar position and the lighting
 * fades, counts the score upward and resets stale chains. Robot and spawner code report events
 * through public methods such as HitEnemy, AddPoint, AddCoin and GameOver. GameOver leads to
 * ShowRecap, and from there either to Continue or to Retry, which writes the run into PlayerData
 * and loads the menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Many timed steps use Invoke with a method name passed as a string, so renaming ShowRecap,
/// PlayGame, UnPause, QuestComplete or similar methods breaks those calls silently. Invoke delays
/// also run on scaled time, so they stall while Time.timeScale is 0.
/// </summary>
public class BattleSceneControl: MasterSceneControl
{
    public AchievementManager achievementMgr;
    public enum _Arena {megaland, snowstorm, wasteland, redcastle, darkend, bartolomew, colosseum};
    /// <summary>
    /// Must be assigned before this scene starts. Start instantiates it and also reads its
    /// RoboScript specials and charge effects to fill the pool.
    /// </summary>
    public static GameObject roboPrefab;

    /// <summary>
    /// Start reads indices 0, 1 and 2 for the three charge bar icons, so at least three entries are
    /// required.
    /// </summary>
    public static Skill[] skillIcons;
    /// <summary>
    /// UseItem reads this list by index and maps the stored codes 0 to 3 onto power-up types.
    /// </summary>
    public static List<int> boughtItems;
    /// <summary>
    /// The ObscuredInt and ObscuredFloat types from the anti-cheat library keep these values
    /// encoded in memory. Retry writes pickedRobo into PlayerData as the robot of the run.
    /// </summary>
    public static ObscuredInt pickedRobo = 0;
    /// <summary>
    /// ChangePhoto uses this to choose the background set: 0, 1 or 2 select the Tomat, Mikha or
    /// Pingy arrays.
    /// </summary>
    public static ObscuredInt pilot = 0;
    /// <summary>
    /// When this is non-null, Start applies it to the spawned robot before the robot is activated.
    /// </summary>
    public static RoboStat addStat = null;

    /// <summary>
    /// Used to scale coin values in AddCoin, for map completion tracking in ShowStage, and saved as
    /// lastMap.
    /// </summary>
    public int mapID;
    public GameObject joystick;
    public GameObject dpad;

    public Moveset moveset;

    public HeroStatUI roboUI;
    public GameObject roboObj;
    public GameObject myCamera;

    public Light light;

    public GameObject[] spawnEffects;
    public GameObject[] hitEffects;
    public GameObject[] shieldEffects;
    public GameObject[] destroyEffects;
    public GameObject[] projectiles;
    public GameObject[] powerUps;
    public GameObject[] puEffects;

    public GameObject smallCoin;
    public GameObject medCoin;
    public GameObject bigCoin;

    public GameObject bg;
    public GameObject bgLow;

    /// <summary>
    /// Each of these arrays is indexed by the exp argument of ChangePhoto. The arrays with Low in
    /// their name are used when isLow is true.
    /// </summary>
    public GameObject[] bgTomats;
    public GameObject[] bgTomatLows;
    public GameObject[] bgMikhas;
    public GameObject[] bgMikhaLows;
    public GameObject[] bgPingys;
    public GameObject[] bgPingyLows;


    /// <summary>
    /// Filled through objectPrefabs during Start and then populated once. addPooledEffect fetches
    /// this component lazily, so other components can add prefabs before Start runs.
    /// </summary>
    ObjectPool pooler;
    public EnemySpawner spawner;
    public List<GameObject> enemies;

    /// <summary>
    /// Bounty coins picked up during the run. ShowRecap adds quest rewards and score coins on top
    /// of this value.
    /// </summary>
    public ObscuredInt coin = 0;
    public ObscuredFloat point = 0;
    /// <summary>
    /// Chain multiplier applied in AddPoint. HitEnemy sets it and Update returns it to 1 when the
    /// chain lapses.
    /// </summary>
    public ObscuredFloat mult = 1;

    public EnemyIndicator eIndicator;
    public EnemyRoboIndicator bIndicator;
    public RectTransform indicatorPanel;

    public Text txtScore;
    public GameObject pnlChain;
    public Image imgChainCD;
    public Text txtChain;
    public Text txtMulti;
    public Text txtChainEffect;
    public Text txtCoinGame;

    public Button btnCharge;
    public Image imgChargeDisable;

    public GameObject imgGameOver;
    public GameObject bgGameOver;
    public GameObject glowGameOver;
    public GameObject pnlGameOver;
    public Text txtFinalScore;
    public GameObject imgBest;

    public Text txtCoinBounty;
    public Text txtCoinQuest;
    public Text txtCoinScore;
    public Text txtTotalCoin;

    public Text lblScore;
    public Text lblGold;
    public Text lblGoldScore;
    public Text lblGoldQuest;
    public Text lblGoldDrop;
    public Text lblGoldTotal;
    public Text lblNewBest;

    public GameObject roboPlace;
    public GameObject pilotPlace;

    public AudioClip battleAudio;
    public AudioClip gameOverAudio;
    public AudioClip continueAudio;
    public AudioClip menuAudio;

    public AudioSource gameOverAudioSource;

    public GameObject[] finalQuests;
    public Canvas UICanvas;
    public GameObject pnlChargeBar;
    public GameObject pnlQuestComplete;

    /// <summary>
    /// Update overwrites this every frame from BattleSetting's aim value, so a value set by
    /// ToggleAutoAim lasts only until the next frame.
    /// </summary>
    public bool isAutoFind = false;
    bool isUp, isDown;
    bool isBtnAttackDown;

    public GameObject kunang2;
    public GameObject ujan;

    Color clDay = new Color(1,1,1);
    /// <summary>
    /// Night tint for the scene light. Update blends between clDay and clNite over 4 seconds while
    /// isDawn or isDusk is set.
    /// </summary>
    Color clNite = new Color(61.0f/255, 51.0f/255, 1);

    bool isDawn = false;
    bool isDusk = false;
    /// <summary>
    /// Time.time at the moment ChangeLight was called. It is the zero point of the 4 second light
    /// blend.
    /// </summary>
    ObscuredFloat startChange;

    /// <summary>
    /// Time.time of the last counted hit. The chain stays alive for 5 seconds after it.
    /// </summary>
    ObscuredFloat lastChainTime = 0;
    ObscuredFloat attackStart = 0;
    ObscuredFloat ujanTime = 0;
    /// <summary>
    /// Start of the 5 second charge cooldown. Starting at -2 keeps the charge button locked while
    /// Time.time is below 3, because Time.time - (-2) is then below 5.
    /// </summary>
    ObscuredFloat lastChargeUp = -2f;
    /// <summary>
    /// Per-frame step of the displayed score counter. AddPoint sets it to a tenth of the gap
    /// between the real and the displayed score.
    /// </summary>
    ObscuredInt incr = 0;
    /// <summary>
    /// totalCoin, questCoin and scoreCoin are filled in ShowRecap. Retry then adds totalCoin to the
    /// player's coins.
    /// </summary>
    ObscuredInt totalCoin = 0;
    ObscuredInt questCoin = 0;
    ObscuredInt scoreCoin = 0;

    /// <summary>
    /// Accumulates only while the game is not over. Retry saves it as lastTime and, when longer, as
    /// longestWar.
    /// </summary>
    float warTime = 0;

    /// <summary>
    /// Counts the quest completions announced in Update. Retry adds this count to totalQuest.
    /// </summary>
    int questComplete = 0;

    void Start()
    {
        // Quests are drawn first because ShowAllQuest, Pause and ShowRecap later index qh.qs.
        GetComponent<QuestHandler>().RandomQuest();

        GameObject.Find("CanvasLoading").SetActive(false);

        // The robot always spawns at this fixed world position, facing the identity rotation.
        roboObj = Instantiate(roboPrefab, new Vector3(7.4f, 1.6f, -59.3f), Quaternion.identity) as GameObject;
        enemies = new List<GameObject>();

        // Extra stats are applied before SetActive, so the robot is already boosted when it
        // becomes active.
        if(addStat!=null)
        {
            roboObj.GetComponent<RoboScript>().AddStat(addStat);
        }
                
        roboObj.SetActive(true);
        myCamera.GetComponent<CameraControl>().target = roboObj;
        roboObj.GetComponent<RoboScript>().isDash = false;

        // Children 1 to 3 of the charge bar display skill icons 0 to 2 in order.
        pnlChargeBar.transform.GetChild(1).GetComponent<Image>().sprite = skillIcons[0].icon;
        pnlChargeBar.transform.GetChild(2).GetComponent<Image>().sprite = skillIcons[1].icon;
        pnlChargeBar.transform.GetChild(3).GetComponent<Image>().sprite = skillIcons[2].icon;

        roboUI.InitUI(roboObj.GetComponent<RoboScript>());
        pooler = GetComponent<ObjectPool>();

        // Each move contributes both its normal and its mirrored VFX prefab.
        foreach(Move move in moveset.Moves)
        {
            foreach(VFX vfx in move.vfx)
            {
                pooler.objectPrefabs.Add(vfx.effect);
                pooler.objectPrefabs.Add(vfx.effectMirror);
            }
        }

        // Hit and destroy effects are added four times, and spawn and shield effects three times.
        // This gives them more entries in objectPrefabs than the power-up, projectile and
        // single-entry prefabs.
        foreach(GameObject e in spawnEffects)
        {
            pooler.objectPrefabs.Add(e);
            pooler.objectPrefabs.Add(e);//lebih banyak
            pooler.objectPrefabs.Add(e);//lebih banyak
        }



        foreach(GameObject e in hitEffects)
        {
            pooler.objectPrefabs.Add(e);
            pooler.objectPrefabs.Add(e);//lebih banyak
            pooler.objectPrefabs.Add(e);//lebih banyak
            pooler.objectPrefabs.Add(e);//lebih banyak
        }

        foreach(GameObject e in shieldEffects)
        {
            pooler.objectPrefabs.Add(e);
            pooler.objectPrefabs.Add(e);
            pooler.objectPrefabs.Add(e);
        }

        foreach(GameObject e in destroyEffects)
        {
            pooler.objectPrefabs.Add(e);
            pooler.objectPrefabs.Add(e);//lebih banyak
            pooler.objectPrefabs.Add(e);//lebih banyak
            pooler.objectPrefabs.Add(e);//lebih banyak
        }

        foreach(GameObject e in powerUps)
        {
            pooler.objectPrefabs.Add(e);
        }

        foreach(GameObject e in puEffects)
        {
            pooler.objectPrefabs.Add(e);
        }

        //Coin
        pooler.objectPrefabs.Add(smallCoin);
        pooler.objectPrefabs.Add(smallCoin);
        pooler.objectPrefabs.Add(smallCoin);
        pooler.objectPrefabs.Add(smallCoin);
        pooler.objectPrefabs.Add(medCoin);
        pooler.objectPrefabs.Add(medCoin);
        pooler.objectPrefabs.Add(medCoin);
        pooler.objectPrefabs.Add(bigCoin);
        pooler.objectPrefabs.Add(bigCoin);

        foreach(GameObject e in projectiles)
        {
            pooler.objectPrefabs.Add(e);
            pooler.objectPrefabs.Add(e);
        }

        // Special move effects are read from the prefab rather than from the spawned instance, so
        // AddStat on the instance does not change what is pooled.
        foreach (SpecialMove sm in roboPrefab.GetComponent<RoboScript>().specials)
        {
            addPooledEffect(sm.specialVFX.effect);
            addPooledEffect(sm.specialTargetVFX.effect);
        }

        addPooledEffect(roboPrefab.GetComponent<RoboScript>().normalCharge);
        addPooledEffect(roboPrefab.GetComponent<RoboScript>().specialCharge);
        addPooledEffect(roboPrefab.GetComponent<RoboScript>().explodeCharge);

        // Only boss entries whose prefab carries a RoboScript get their special effects pooled,
        // each three times. Other enemies are skipped here.
        foreach (EnemyPoolItem epi in spawner.GetComponent<EnemyPool>().enemyPoolItems)
        {
            if (epi.isBoss)
            {
                if(epi.prefab.GetComponent<RoboScript>()!=null)
                {
                    foreach (SpecialMove sm in epi.prefab.GetComponent<RoboScript>().specials)
                    {
                        addPooledEffect(sm.specialVFX.effect);//lebih banyak
                        addPooledEffect(sm.specialVFX.effect);//lebih banyak
                        addPooledEffect(sm.specialVFX.effect);//lebih banyak
                    }
                }
            }
        }

        // This call must come after every objectPrefabs addition above, because it builds the pool
        // from that list.
        pooler.PopulateThePool();

        // ShowTutorial may set Time.timeScale to 0 after 1 second. Invoke runs on scaled time, so
        // PlayGame, due at 3 seconds, waits until the tutorial is dismissed.
        Invoke("ShowTutorial", 1);
        Invoke("PlayGame", 3);

        // The achievement manager is initialised last, after the robot and the pool exist.
        achievementMgr.Init();
    }

    /// <summary>
    /// Invoked 1 second after a quest banner opens. It makes the icon frame opaque again, shows the
    /// completion text and tints the quest icon black.
    /// </summary>
    public void QuestComplete()
    {
        Color col = pnlQuestComplete.transform.GetChild(0).GetComponent<Image>().color;
        col.a = 1;
        pnlQuestComplete.transform.GetChild(0).GetComponent<Image>().color = col;
        pnlQuestComplete.transform.GetChild(1).GetComponent<Text>().text = "complete";
        pnlQuestComplete.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.black;

    }
    void Update()
    {
        // The aim setting is re-read every frame, which overrides any value left by ToggleAutoAim.
        isAutoFind = BattleSetting.GetCurrent().aim == 1;
        if(!isGameOver)
        {
            warTime += Time.deltaTime;
            // Controller 0 shows the joystick and any other value shows the dpad. Checking every
            // frame lets a settings change take effect immediately.
            if (BattleSetting.GetCurrent().controller == 0)
            {
                joystick.SetActive(true);
                dpad.SetActive(false);
            }
            else
            {
                joystick.SetActive(false);
                dpad.SetActive(true);
            }

            // Escape toggles Pause, because Pause both pauses and resumes.
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Pause();
            }
        }
        else
        {
            joystick.SetActive(false);
            dpad.SetActive(false);
        }

        QuestHandler qh = GetComponent<QuestHandler>();
        // A status of 1 is handled here and rewritten as 2 at the end of the block. That way each
        // finished quest shows its banner and increments questComplete only once.
        for(int i=0;i<qh.qstats.Length; i++)
        {
            if (qh.qstats[i] == 1)
            {
                questComplete++;
                Debug.Log("Quest Complete");
                Color col = pnlQuestComplete.transform.GetChild(0).GetComponent<Image>().color;
                col.a = 0;
                pnlQuestComplete.transform.GetChild(0).GetComponent<Image>().color = col;
                pnlQuestComplete.transform.GetChild(1).GetComponent<Text>().text = LocalizationText.GetText(qh.quests[qh.qs[i]].desc);
                pnlQuestComplete.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = qh.quests[qh.qs[i]].Icon;
                pnlQuestComplete.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = Color.white;
                Invoke("QuestComplete", 1);
                // The banner fades in over 0.5 seconds and then fades out over 0.2 seconds after a
                // 3 second delay. SetAlpha receives values on a 0 to 100 scale.
                iTween.ValueTo(pnlQuestComplete,
                    iTween.Hash(
                    "from", 0,
                    "to", 100,
                    "time", 0.5f,
                    "onupdate", "SetAlpha",
                    "onupdatetarget", (GameObject)pnlQuestComplete));
                iTween.ValueTo(pnlQuestComplete,
                    iTween.Hash(
                    "from", 100,
                    "to", 0,
                    "time", 0.2f,
            "delay", 3,
                    "onupdate", "SetAlpha",
                    "onupdatetarget", (GameObject)pnlQuestComplete));
                qh.qstats[i] = 2;
            }
        }


        // The button stays disabled for 5 seconds after the last accepted charge release, matching
        // the check in btnChargeDown.
        if (Time.time-lastChargeUp < 5)
        {
            btnCharge.interactable = false;
        }
        else
        {
            btnCharge.interactable = true;
        }

        // Example: 2 seconds after release the fill is 1 - 2/5 = 0.6. Past 5 seconds the result
        // drops below 0, which Image.fillAmount clamps to 0.
        imgChargeDisable.fillAmount = 1 - (Time.time-(float)lastChargeUp)/5f;

        // Example: 1 second after a hit the fill is (5 - 1)/5 = 0.8, and it empties at 5 seconds,
        // when the chain resets.
        imgChainCD.fillAmount = (5 - (Time.time - lastChainTime))/5;

        // The point 8 units above the robot is converted to viewport space (0 to 1) and then to
        // canvas coordinates centred on the canvas middle. For example, with a canvas width of
        // 1920, a viewport x of 0.75 becomes 0.75*1920 - 960 = 480.
        Vector2 ViewCoord = (Vector2)myCamera.GetComponent<Camera>().WorldToViewportPoint(roboObj.transform.position + new Vector3(0, 8f, 0));
        Vector2 Pos = new Vector2(ViewCoord.x * UICanvas.GetComponent<RectTransform>().sizeDelta.x - UICanvas.GetComponent<RectTransform>().sizeDelta.x * 0.5f,
        ViewCoord.y * UICanvas.GetComponent<RectTransform>().sizeDelta.y - UICanvas.GetComponent<RectTransform>().sizeDelta.y * 0.5f);
        pnlChargeBar.GetComponent<RectTransform>().anchoredPosition = Pos;

        // The blend ratio runs from 0 to 1 over 4 seconds. Past 1 the colour is no longer updated,
        // and EndChangeLight clears both flags at the 4 second mark.
        if(isDawn)
        {
            kunang2.SetActive(false);
            float delta = (Time.time - startChange)/4;
            if(delta<=1)
            {
                light.color = Color.Lerp(clNite, clDay, delta);
            }
        }
        if(isDusk)
        {
            kunang2.SetActive(true);
            float delta = (Time.time - startChange)/4;
            if(delta<=1)
            {
                light.color = Color.Lerp(clDay, clNite, delta);
            }
        }

        // Every 135 seconds the ujan object flips between active and inactive.
        if(Time.time - ujanTime > 135)
        {
            ujanTime = Time.time;
            ujan.SetActive(!ujan.activeSelf);
        }

        if(!isGameOver)
        {
            // The displayed score climbs by incr each frame and is clamped to the ceiling of
            // point. Example: with point 1000 and currPoint 0, incr is 100, so the count reaches
            // 1000 in ten frames.
            if(currPoint < Mathf.CeilToInt((float)point))
            {
                currPoint += incr;
                if(currPoint > Mathf.CeilToInt((float)point))
                {
                    currPoint = Mathf.CeilToInt((float)point);
                }
                // The #,0 format groups thousands, and the commas are then replaced by periods. In
                // a culture that groups with commas, 1234567 shows as 1.234.567.
                txtScore.text = ""+string.Format("{0:#,0}", currPoint).Replace(",",".");
            }
        }
        else
        {
            // After game over the counter animation stops and the exact score and bounty are
            // written directly.
            txtScore.text = "" + string.Format("{0:#,0}", point).Replace(",", ".");
            txtFinalScore.text = "" + string.Format("{0:#,0}", point).Replace(",", ".");
            txtCoinBounty.text = "" + string.Format("{0:#,0}", coin).Replace(",", ".");

        }

        // When no hit has been counted for 5 seconds, the chain count and the multiplier return to
        // their base values and the chain panel hides.
        if(Time.time - lastChainTime > 5)
        {
            hitCounter = 0;
            mult = 1;
            pnlChain.SetActive(false);
        }
        // Input manager buttons call the same handlers as the on-screen buttons, so both input
        // paths behave the same way.
        if(Input.GetButtonDown("Attack"))
        {
            btnAttackDown();
        };
        if(Input.GetButtonUp("Attack"))
        {
            btnAttackUp();
        }
        if(Input.GetButtonDown("Charge"))
        {
            btnChargeDown();
        }
        if(Input.GetButtonUp("Charge"))
        {
            btnChargeUp();
        }
    }

    /// <summary>
    /// When the app goes to the background, the tutorial panels are closed and the battle pauses.
    /// The isPause check prevents a second Pause call from resuming instead.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
	    if (pauseStatus) 
        {
			bgTutorial.SetActive (false);
			pnlTips.SetActive (false);
			pnlTutorial.SetActive (false);
            if (!isPause)
                Pause();
        }
    }

    public void btnAttackDown()
    {
        isBtnAttackDown = true;
        roboObj.GetComponent<RoboScript>().startAttack();
        
    }
    public void btnAttackUp()
    {
        isBtnAttackDown = false;
        roboObj.GetComponent<RoboScript>().endAttack();

    }

    bool isChargeDown = false;

    /// <summary>
    /// A press during the 5 second cooldown is ignored and does not set isChargeDown. The matching
    /// release then does nothing.
    /// </summary>
    public void btnChargeDown()
    {
        if(Time.time-lastChargeUp>5)
        {
            isChargeDown = true;
            roboObj.GetComponent<RoboScript>().startCharge();  
        }
    }

    /// <summary>
    /// Only a release that follows an accepted press calls endCharge and starts a new cooldown. The
    /// flag is cleared in every case.
    /// </summary>
    public void btnChargeUp()
    {
        if(isChargeDown)
        {
            lastChargeUp = Time.time;
            roboObj.GetComponent<RoboScript>().endCharge();  
        }
        isChargeDown = false;
        
    }

    /// <summary>
    /// Overload that passes true for onlyPooled.
    /// </summary>
    public GameObject getPooledEffect(string type)
    {
        return pooler.GetObjectForType(type, true);
    }

    public GameObject getPooledEffect(string type, bool onlyPooled)
    {
        return pooler.GetObjectForType(type, onlyPooled);
    }

    /// <summary>
    /// Lazy lookup so this method works even when it is called before Start has assigned pooler.
    /// </summary>
    public void addPooledEffect(GameObject obj)
    {
        if(pooler == null)
        {
            pooler = GetComponent<ObjectPool>();
        }
        pooler.objectPrefabs.Add(obj);
    }

    public void StopRobo()
    {
        roboObj.GetComponent<RoboScript>().Stop();
    }
    /// <summary>
    /// Converts a direction axis to a yaw angle where 0 faces +y and 90 faces +x. Example: (1,1)
    /// gives atan(1) = 45 degrees. Example: (1,-1) gives -45 + 180 = 135 degrees. A zero axis stops
    /// the robot instead of turning it.
    /// </summary>
    public void MoveRobo(Vector2 axis)
    {
        float deg = 0;
        if(axis.y==0)
        {
            if(axis.x>0)
            {
                deg = 90f;
            }
            else if(axis.x<0)
            {
                deg = -90f;
            }
            else
            {
                StopRobo();
                return;
            }
        }
        else if(axis.x==0)
        {
            if(axis.y>0)
            {
                deg = 0f;
            }
            else if(axis.y<0)
            {
                deg = 180f;
            }
        }
        else
        {
            deg = 180f/Mathf.PI * Mathf.Atan(axis.x/axis.y);
            if(axis.y <0)
            {
                deg += 180f;
            }
        }

        roboObj.transform.eulerAngles = new Vector3(0, deg, 0);
        roboObj.GetComponent<RoboScript>().MoveForward();
    }
    
    /// <summary>
    /// Input is ignored while the robot is stunned. Otherwise the robot either stops or turns to
    /// deg and moves forward.
    /// </summary>
    public void JoystickUpdate(float deg, bool isStop=false)
    {
        if(roboObj.GetComponent<RoboScript>().isStun)
        {

        }
        else
        {
            if(isStop)
            {
                roboObj.GetComponent<RoboScript>().Stop();
            }
            else
            {
                roboObj.transform.eulerAngles = new Vector3(0, deg, 0);
                roboObj.GetComponent<RoboScript>().MoveForward();
            }
        }

    }

    /// <summary>
    /// Every call counts a quest kill. Only robot kills (isRobo) go on to update the kill counts
    /// and the chain, with isBos selecting the boss counter.
    /// </summary>
    public void HitEnemy(bool isBos=true, bool isRobo=true)
    {
        GetComponent<QuestHandler>().KillEnemy();
        if(!isRobo)
        {
            return;
        }
        if(isBos)
            killCountBoss++;
        else
            killCOunt++;
        lastChainTime = Time.time;
        hitCounter++;
        pnlChain.SetActive(true);
        txtChainEffect.GetComponent<RectTransform>().localScale = Vector3.one;
        // The effect text copies the count shown before this hit, so the old number pops out while
        // the new one appears.
        txtChainEffect.text = txtChain.text;
        txtChainEffect.GetComponent<CanvasGroup>().alpha = 1;
        txtChainEffect.GetComponent<ImagePopupControl>().ClosePopup(0);
        txtChain.text = ""+hitCounter;
        // Multiplier bands by chain length: 0 to 9 give 1, 10 to 19 give 1.2, 20 to 39 give 1.5,
        // 40 to 49 give 1.7, and 50 or more give 2. Example: a chain of 25 doubles nothing but
        // scales points by 1.5.
        if(hitCounter < 10)
        {
            mult = 1;
        }
        else if(hitCounter < 20)
        {
            mult = 1.2f;
        }
        else if(hitCounter < 40)
        {
            mult = 1.5f;
        }
        else if(hitCounter < 50)
        {
            mult = 1.7f;
        }
        else
        {
            mult = 2f;
        }
        if(hitCounter>=10)
        {

            txtMulti.text = ""+mult+"X";
			txtMulti.enabled = true;

        }
        else
        {
            txtMulti.text = ""+mult+"X";
            txtMulti.enabled = true;
        }
        // Milestone popups fire at exactly 10, 20, 30 and 50 hits. Only reaching 50 increments
        // marveCount, and since the chain resets after 5 idle seconds, a player can earn it again.
        if(hitCounter == 10)
        {
            multiText.ShowMultiText(0);
        }
        if(hitCounter == 20)
        {
            multiText.ShowMultiText(1);
        }
        if(hitCounter == 30)
        {
            multiText.ShowMultiText(2);
        }
        if(hitCounter == 50)
        {
            marveCount++;
            multiText.ShowMultiText(3);
        }
    }

    public void EnemyDestroyed()
    {
        spawner.EnemyDestroyed();
    }

    /// <summary>
    /// The parameter shadows the field, hence this.point. Example: point goes to 500 while
    /// currPoint is 200, so incr becomes ceil(300/10) = 30.
    /// </summary>
    public void AddPoint(float point)
    {
        this.point += point * mult;
        incr = Mathf.CeilToInt(1f*(this.point - currPoint)/10);
    }

    ObscuredInt currPoint=0;
    ObscuredInt hitCounter=0;

    int killCOunt;
    int killCountBoss;
    int marveCount;

    public BattleMultiText multiText;

    bool isGameOver = false;

    /// <summary>
    /// The isGameOver guard makes repeated calls harmless. Time.timeScale is set back to 1 so the
    /// recap Invoke and the tweens run even if the game was paused.
    /// </summary>
    public void GameOver()
    {
        if(!isGameOver)
        {
            CancelInvoke("ShowPauseButton");
            dpad.SetActive(false);
            joystick.SetActive(false);
            pnlChain.SetActive(false);
            HidePauseButton();
            gameOverAudioSource.clip = gameOverAudio;
            spawner.enabled = false;
			Time.timeScale = 1;
            glowGameOver.SetActive(true);
            roboObj.GetComponent<RoboScript>().isDead = true;
            isGameOver = true;
            imgGameOver.GetComponent<ImagePopupControl>().OpenPopup(0, true);
            iTween.ValueTo(bgGameOver,
                iTween.Hash(
                "from", 0,
                "to", 100,
                "time", 1,
                "delay", 1f,
                "onupdate", "SetAlpha",
                "onupdatetarget", (GameObject)bgGameOver));

            // A scale of (0,1,0) collapses the ready panel horizontally before it is hidden.
            // Continue restores it to full scale.
            pnlReady.transform.localScale = Vector3.up;

            pnlMain.GetComponent<CanvasGroup>().alpha=0;
            pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().alpha = 0;
            pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().interactable = false;
			pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().blocksRaycasts = false;
            pnlReady.transform.gameObject.SetActive(false);
            pnlPause.transform.GetChild(0).GetComponent<ImagePopupControl>().ClosePopup(0);
            pnlPause.SetActive(false);
            Invoke("ShowRecap", 1.5f);
        }
    }

    public GameObject loadingGameOver;
    public Button btnContinue;
    public GameObject pnlAdFailed;

	public void btnContinueClicked()
	{
		loadingGameOver.SetActive (true);
        // The ad manager is asked to show an ad with tipe 1. Continue and ContinueFailed are the
        // public handlers for the two outcomes.
        GetComponent<AdManager>().tipe = 1;
        GetComponent<AdManager>().ShowAd("");
	}

    public void ContinueFailed()
    {
		loadingGameOver.SetActive (false);
        pnlAdFailed.SetActive(true);
    }

    public void DismissAdFailed()
    {
        pnlAdFailed.SetActive(false);
    }

    /// <summary>
    /// Reverses the GameOver and ShowRecap changes. It relies on roboPos, pilotPos and pilotObj
    /// having been set by ShowRecap. Disabling btnContinue allows only one continue per game-over
    /// screen.
    /// </summary>
    public void Continue()
    {
        Debug.Log("continue");
		loadingGameOver.SetActive (false);
        btnContinue.interactable = false;
        pnlChain.SetActive(true);
        dpad.SetActive(true);
        joystick.SetActive(true);
        isGameOver = false;
        ShowPauseButton();
        pnlReady.transform.gameObject.SetActive(true);
        pnlReady.transform.localScale = Vector3.one;
        imgGameOver.GetComponent<ImagePopupControl>().ClosePopup(0);
        bgGameOver.GetComponent<CanvasGroup>().alpha=0;
        myCamera.GetComponent<AudioSource>().clip = battleAudio;
        spawner.enabled = true;
        glowGameOver.SetActive(false);
        myCamera.SetActive(true);

        pnlMain.GetComponent<CanvasGroup>().alpha=1;
        pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().alpha = 1;
        pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().interactable = true;
        pnlMain.transform.GetChild(3).GetComponent<CanvasGroup>().blocksRaycasts = true;

        roboObj.transform.SetParent(null);
        // roboPos was stored 0.5 below the robot's position at recap time, and the pilot returns
        // to its saved local position in the seat.
        roboObj.transform.position = roboPos;
        pilotObj.transform.SetParent(roboObj.GetComponent<RoboScript>().roboAnatomy.seat.transform);
        pilotObj.transform.localPosition = pilotPos;
        pilotObj.transform.localEulerAngles = Vector3.zero;

        pilotObj.GetComponent<Animator>().SetTrigger("continue");
        roboObj.GetComponent<RoboScript>().Reset();
        // After resetting, the robot gets the invul power-up with 5 as the second argument.
        roboObj.GetComponent<RoboScript>().SetPU(PowerUpType.invul, 5, false);
        Debug.Log("continue ends");
        pnlGameOver.SetActive(false);

    }

    GameObject pilotObj;

    Vector3 roboPos;
    Vector3 pilotPos;

    /// <summary>
    /// Moves the robot and its pilot onto display anchors facing 180 degrees, while saving their
    /// battle positions for Continue. It then totals the coins and fills the results panel.
    /// </summary>
    void ShowRecap()
    {
        roboPos = roboObj.transform.position;
        roboPos.y -= 0.5f;
        myCamera.SetActive(false);
        roboObj.transform.SetParent(roboPlace.transform);
        roboObj.transform.localPosition = Vector3.zero;
        roboObj.transform.eulerAngles = new Vector3(0,180,0);


        pilotObj = roboObj.GetComponent<RoboScript>().GetPilot();

        pilotPos = pilotObj.transform.localPosition;
        pilotObj.transform.SetParent(pilotPlace.transform);
        pilotObj.transform.localPosition = Vector3.zero;
        pilotObj.transform.eulerAngles = new Vector3(0,180,0);



        totalCoin = coin;

        QuestHandler qh = GetComponent<QuestHandler>();
        // finalQuests needs at least as many entries as qh.qs. Completed quests show their reward
        // and add it to both questCoin and totalCoin.
        for(int i=0;i<qh.qs.Length; i++)
        {
            finalQuests[i].transform.GetChild(1).GetComponent<Image>().sprite = qh.quests[qh.qs[i]].Icon;
            finalQuests[i].transform.GetChild(2).GetComponent<Text>().text = LocalizationText.GetText(qh.quests[qh.qs[i]].desc);
            finalQuests[i].transform.GetChild(3).GetComponent<Text>().text = string.Format("{0:#,0}", qh.quests[qh.qs[i]].reward).Replace(",",".");
            if(qh.quests[qh.qs[i]].IsComplete())
            {
                finalQuests[i].transform.GetChild(0).gameObject.SetActive(true);
                finalQuests[i].transform.GetChild(2).gameObject.SetActive(false);
                finalQuests[i].transform.GetChild(3).gameObject.SetActive(true);
                questCoin += qh.quests[qh.qs[i]].reward;
                totalCoin += qh.quests[qh.qs[i]].reward;
            }
            else
            {
                finalQuests[i].transform.GetChild(0).gameObject.SetActive(false);
                finalQuests[i].transform.GetChild(2).gameObject.SetActive(true);
                finalQuests[i].transform.GetChild(3).gameObject.SetActive(false);
            }
        }

        // Score converts to coins at one per 15 points, truncated. Example: 40 bounty coins, one
        // completed quest worth 100 and a score of 3000 give 40 + 100 + 200 = 340.
        totalCoin += (int)(point/15);
        txtCoinScore.text = ""+string.Format("{0:#,0}", (int)(point/15)).Replace(",",".");
        txtCoinQuest.text = ""+string.Format("{0:#,0}", questCoin).Replace(",",".");
        txtCoinBounty.text = ""+string.Format("{0:#,0}", coin).Replace(",",".");
        txtTotalCoin.text = ""+string.Format("{0:#,0}", totalCoin).Replace(",",".");

        lblScore.text = LocalizationText.GetText("lblScore");
        lblGold.text = LocalizationText.GetText("lblGold");
        lblGoldScore.text = LocalizationText.GetText("lblScore");
        lblGoldQuest.text = LocalizationText.GetText("lblQuest");
        lblGoldDrop.text = LocalizationText.GetText("lblBounty");
        lblGoldTotal.text = LocalizationText.GetText("lblTotalGold");
        lblNewBest.text = LocalizationText.GetText("lblNewBest");

        // The best-score badge appears only when the raw score is strictly above the saved high
        // score.
        if(PlayerData.GetCurrent().highScore < (float)point)
        {
            imgBest.SetActive(true);
        }
        else
        {
            imgBest.SetActive(false);
        }

        pnlGameOver.SetActive(true);
        iTween.Stop(bgGameOver);
        iTween.ValueTo(bgGameOver,
            iTween.Hash(
            "from", 100,
            "to", 0,
            "time", 0.5f,
            "onupdate", "SetAlpha",
            "onupdatetarget", (GameObject)bgGameOver));
        roboObj.GetComponent<Animator>().SetTrigger("gameover");
        pilotObj.GetComponent<Animator>().SetTrigger("lose");

        Debug.Log("GAMEOVER ENDS");
    }

    /// <summary>
    /// Writes the run into PlayerData. Stages are saved as currStage + 1, the one-based number also
    /// shown by ShowStageNumber. SaveScore runs before SaveLoad.Save, so lastScore is already
    /// updated when the data is saved.
    /// </summary>
    public void Retry()
    {
        gameOverAudioSource.clip = gameOverAudio;
        PlayerData.current.coin += totalCoin;

        // The score is compared and stored as its ceiling, the same value shown by the counter.
        if(Mathf.CeilToInt((float)point) > PlayerData.current.highScore)
        {
            PlayerData.current.highScore = Mathf.CeilToInt((float)point);
            PlayerData.current.roboHighScore = pickedRobo;
        }
        PlayerData.GetCurrent().totalKill += killCOunt;
        PlayerData.GetCurrent().totalBossKill += killCountBoss;
        PlayerData.GetCurrent().totalMarv += marveCount;

        if(warTime > PlayerData.GetCurrent().longestWar){
            PlayerData.GetCurrent().longestWar = (int)warTime;
        }

        if(currStage + 1 > PlayerData.GetCurrent().maxStage)
        {
            PlayerData.GetCurrent().maxStage = currStage + 1;
        }

        PlayerData.GetCurrent().puPickup += puCollected;
        PlayerData.GetCurrent().totalQuest += questComplete;

        PlayerData.GetCurrent().lastMap = mapID;
        PlayerData.GetCurrent().lastRobo = pickedRobo;
        PlayerData.GetCurrent().lastKill = killCOunt;
        PlayerData.GetCurrent().lastKill2 = killCOunt;
        PlayerData.GetCurrent().lastGold = totalCoin;
        PlayerData.GetCurrent().lastStage = currStage+1;
        PlayerData.GetCurrent().lastTime = (int)warTime;


        achievementMgr.EditHighestScore(Mathf.CeilToInt((float)point));
        achievementMgr.AddProgress(Achievement.AchievType.play, null, -1);
        SaveScore();
        SaveLoad.Save();
    }
	
	public void ShareFB()
	{

	}

    /// <summary>
    /// Updates lastScore when the run beats it, plays the retry animations, and leaves for the menu
    /// 2 seconds later through Invoke. The pilot is checked for null because it is only assigned in
    /// ShowRecap.
    /// </summary>
    void SaveScore()
    {
		loadingGameOver.SetActive (true);
        if(point>PlayerData.current.lastScore)
        {
            PlayerData.GetCurrent().roboHighScore = pickedRobo;
            PlayerData.current.lastScore = Mathf.CeilToInt((float)point);
        }
        Invoke("GoToMenu", 2f);
        gameOverAudioSource.clip = gameOverAudio;
        if(pilotObj!=null)
        {
            pilotObj.GetComponent<Animator>().SetTrigger("retry");
        }
        roboObj.GetComponent<Animator>().SetTrigger("retry");
        loadingGameOver.SetActive(false);
    }

    void GoToMenu()
    {
        // Loads the menu loading scene asynchronously.
        Application.LoadLevelAsync("loadingMenu");
    }

    /// <summary>
    /// Turns on the element at index exp in the chosen pilot's set and turns off all others. An exp
    /// outside the array range leaves every element of that set hidden.
    /// </summary>
    public void ChangePhoto(int exp, bool isLow)
    {
        if(isLow)
        {
            bgLow.SetActive(true);
            bg.SetActive(false);
            GameObject[] bgs = null;

            if(pilot == 0)
            {
                bgs = bgTomatLows;
            }
            if(pilot == 1)
            {
                bgs = bgMikhaLows;
            }
            if(pilot == 2)
            {
                bgs = bgPingyLows;
            }

            for(int i=0; i<bgs.Length; i++)
            {
                if(i == exp)
                {
                    bgs[i].SetActive(true);
                }
                else
                {
                    bgs[i].SetActive(false);
                }
            }
        }
        else
        {
            bg.SetActive(true);
            bgLow.SetActive(false);

            GameObject[] bgs = null;

            if(pilot == 0)
            {
                bgs = bgTomats;
            }
            if(pilot == 1)
            {
                bgs = bgMikhas;
            }
            if(pilot == 2)
            {
                bgs = bgPingys;
            }

            for(int i=0; i<bgs.Length; i++)
            {
                if(i == exp)
                {
                    bgs[i].SetActive(true);
                }
                else
                {
                    bgs[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Index 0 starts a fade to day and any other index starts a fade to night. EndChangeLight is
    /// invoked after the same 4 seconds that the Update blend uses.
    /// </summary>
    public void ChangeLight(int idx)
    {
        startChange = Time.time;
        if(idx == 0)
        {
            isDawn = true;
        }
        else
        {
            isDusk = true;
        }
        Invoke("EndChangeLight", 4);
    }

    void EndChangeLight()
    {
        isDawn = isDusk = false;
    }

    public Toggle tglAutoAim;
    bool isPause = false;
    public GameObject btnPause;
    public GameObject pnlPause;
    public GameObject pnlReady;
    public GameObject pnlMain;
    public GameObject pnlSetting;

    public Sprite[] imgNumeric;
    /// <summary>
    /// Zero-based stage index from ShowStage. It is displayed and saved as currStage + 1.
    /// </summary>
    int currStage=0;

    int puCollected = 0;

    public GameObject pnlAllQuest;
    public GameObject[] allQuests;
    public BattleLensFilter lensFilter;

    public GameObject bgTutorial;
    public GameObject pnlTutorial;
    public GameObject pnlTips;

	public bool isSkipTutorial = false;

    /// <summary>
    /// Child 0 of the toggle is shown only while auto aim is off.
    /// </summary>
    public void ToggleAutoAim()
    {
        isAutoFind = tglAutoAim.isOn;
        if(isAutoFind==false)
        {
            tglAutoAim.transform.GetChild(0).GetComponent<Image>().enabled = true;
        }
        else
        {
            tglAutoAim.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Starts spawning and plays the ready banners on a timeline: child 0 from 0.5 to 1.8 seconds
    /// and child 1 from 2.2 to 3 seconds. The pause button appears at 3.3 seconds unless the game
    /// has ended by then.
    /// </summary>
    public void PlayGame()
    {
        spawner.StartSpawning();
        GameObject go = pnlReady.transform.GetChild(0).gameObject;
        GameObject go2 = pnlReady.transform.GetChild(1).gameObject;
        go.GetComponent<ImagePopupControl>().OpenPopup(0.5f, true);
        go.GetComponent<ImagePopupControl>().ClosePopup(1.8f);

        go2.GetComponent<ImagePopupControl>().OpenPopup(2.2f, true);
        go2.GetComponent<ImagePopupControl>().ClosePopup(3f);
        Invoke("ShowPauseButton", 3.3f);

        ShowAllQuest();
    }

    /// <summary>
    /// Acts as a toggle. The first call freezes time and fills the pause panel's quest rows. The
    /// next call restores time, closes the popup and calls UnPause after 0.5 seconds. isPause stays
    /// true until UnPause runs, so calls during that half second take the resume branch again.
    /// </summary>
    public void Pause()
    {
        pnlSetting.SetActive(false);
        if(!isPause)
        {
            HidePauseButton();
            Time.timeScale = 0;
            pnlMain.GetComponent<CanvasGroup>().alpha = 0;
            pnlPause.gameObject.SetActive(true);
            pnlPause.transform.GetChild(0).GetComponent<ImagePopupControl>().OpenPopup(0, false);

            QuestHandler qh = GetComponent<QuestHandler>();
            // Rows are matched to the pause panel children by index, so the panel needs at least
            // one row per drawn quest.
            for(int i=0; i<qh.qs.Length; i++)
            {
                GameObject go = pnlPause.transform.GetChild(0).GetChild(0).GetChild(i).gameObject;
                go.transform.GetChild(0).GetComponent<Image>().sprite = qh.quests[qh.qs[i]].Icon;
                go.transform.GetChild(1).GetComponent<Text>().text = LocalizationText.GetText(qh.quests[qh.qs[i]].desc);
                go.transform.GetChild(2).GetComponent<Text>().text = string.Format("{0:#,0}", qh.quests[qh.qs[i]].reward).Replace(",",".") + " G";

            }

            isPause = true;
        }
        else
        {
            ShowPauseButton();
            Time.timeScale = 1;
            pnlPause.transform.GetChild(0).GetComponent<ImagePopupControl>().ClosePopup(0);
            Invoke("UnPause", 0.5f);
        }
    }

    public void openSetting()
    {
        pnlSetting.SetActive(true);
        pnlReady.transform.GetChild(0).gameObject.SetActive(false);
    }

    public void closeSetting()
    {
        pnlSetting.SetActive(false);
        pnlReady.transform.GetChild(0).gameObject.SetActive(true);
    }

    void UnPause()
    {
        isPause = false;
        pnlPause.transform.GetChild(0).transform.localScale = Vector3.up;
        pnlMain.GetComponent<CanvasGroup>().alpha = 1;
        pnlPause.gameObject.SetActive(false);
    }

    void ShowPauseButton()
    {
        if(!isGameOver)
        {
            btnPause.gameObject.SetActive(true);
        }
    }

    void HidePauseButton()
    {
        btnPause.gameObject.SetActive(false);
    }

    /// <summary>
    /// On the first completion of this map, the map is recorded in completedMap and the
    /// area-complete popup opens, freezing time a second later. Otherwise, or on later completions,
    /// the stage number is shown directly.
    /// </summary>
    public void ShowStage(int id, bool isMapComplete)
    {
        GetComponent<QuestHandler>().Survive(id);
        currStage = id;
        if(isMapComplete&&PlayerData.GetCurrent().completedMap.IndexOf(mapID) < 0)
        {
            PlayerData.GetCurrent().completedMap.Add(mapID);
            pnlReady.transform.GetChild(5).gameObject.SetActive(true);
            GameObject go = pnlReady.transform.GetChild(5).GetChild(0).gameObject;
            go.GetComponent<ImagePopupControl>().OpenPopup(0, true);
            Invoke("ShowAreaComplete", 1f);
        }
        else
        {
            ShowStageNumber(id);
        }
    }

    /// <summary>
    /// Builds the stage banner from digit sprites. Every child after child 0 is destroyed, and
    /// child 0 is cloned as the template for each digit.
    /// </summary>
    void ShowStageNumber(int id)
    {
        id++;
        GameObject go = pnlReady.transform.GetChild(2).gameObject;
        go.GetComponent<RectTransform>().localScale = Vector3.up;
        Vector2 v = go.GetComponent<RectTransform>().sizeDelta;
        // The banner width grows by 125 per digit; for example stage 9 becomes 10 after the
        // increment, so it is 775 + 125 * 2 = 1025.
        v.x = 775 + 125 * id.ToString().Length;
        go.GetComponent<RectTransform>().sizeDelta = v;

        for(int i=go.transform.childCount-1;i>0;i--)
        {
            Destroy(go.transform.GetChild(i).gameObject);
        }

        // Counts decimal digits. Example: 12 takes two divisions to reach 0, giving 2.
        int counter = 0;
        for(int i=id;i>0;i/=10)
        {
            counter++;
        }

        for(int i=0;i<counter;i++)
        {


            GameObject img = Instantiate(go.transform.GetChild(0).gameObject);

            int d = i+1;

            // Picks the digits from left to right. Example: for 12, i = 0 gives 12/10 % 10 = 1 and
            // i = 1 gives 12/1 % 10 = 2.
            int num = id / (int)Mathf.Pow(10, counter-d);
            num = num % 10;

            img.GetComponent<Image>().sprite = imgNumeric[num];
            img.transform.SetParent(go.transform);
            img.transform.localEulerAngles = Vector3.zero;
            img.transform.localScale = Vector3.one;
            img.GetComponent<RectTransform>().sizeDelta = new Vector2(230,230);
            // Each digit sits 125 units to the right of the previous one, starting at 775.
            img.GetComponent<RectTransform>().anchoredPosition = new Vector2(775 + 125 * (i),0);
        }

        go.GetComponent<ImagePopupControl>().OpenPopup(0, true);
        go.GetComponent<ImagePopupControl>().ClosePopup(1);
    }

    /// <summary>
    /// Invoked 1 second after the popup opens. Time stays frozen until CloseAreaComplete sets the
    /// time scale back to 1.
    /// </summary>
    public void ShowAreaComplete()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Reports map completion to the achievements, unfreezes time, shows the pending stage number,
    /// and hides the popup container 0.2 seconds later so the close animation can play first.
    /// </summary>
    public void CloseAreaComplete()
    {
        achievementMgr.AddProgress(Achievement.AchievType.completion, null, mapID);
        Time.timeScale = 1;
        GameObject go = pnlReady.transform.GetChild(5).GetChild(0).gameObject;
        go.GetComponent<ImagePopupControl>().ClosePopup(0);
        ShowStageNumber(currStage);
        Invoke("CloseAreaComplete2",0.2f);
    }

    void CloseAreaComplete2()
    {
        pnlReady.transform.GetChild(5).gameObject.SetActive(false);
    }

    public void CollectPU()
    {
        puCollected++;
        GetComponent<QuestHandler>().CollectPU();
    }

    /// <summary>
    /// Lists the drawn quests in allQuests by index and closes the panel after 5.
    /// </summary>
    public void ShowAllQuest()
    {
        pnlAllQuest.GetComponent<ImagePopupControl>().OpenPopup(0, false);

        QuestHandler qh = GetComponent<QuestHandler>();
        for(int i=0; i<qh.qs.Length; i++)
        {
            allQuests[i].transform.GetChild(1).GetComponent<Image>().sprite = qh.quests[qh.qs[i]].Icon;
            allQuests[i].transform.GetChild(2).GetComponent<Text>().text = LocalizationText.GetText(qh.quests[qh.qs[i]].desc);
        }

        pnlAllQuest.GetComponent<ImagePopupControl>().ClosePopup(5);
    }

    /// <summary>
    /// Flashes the lens red, then makes a second ChangeColor call with 1f toward translucent black.
    /// </summary>
    public void GetHit()
    {
        lensFilter.ChangeColor(new Color(180f/255, 0, 0, 156f/255));
        lensFilter.ChangeColor(new Color(0, 0, 0, 156f/255), 1f);
    }

    /// <summary>
    /// Skipped when the saved setting or isSkipTutorial requests it. Otherwise it freezes time,
    /// which also holds the pending PlayGame Invoke.
    /// </summary>
    public void ShowTutorial()
    {
		if (BattleSetting.current.skipTutorial == 1 || isSkipTutorial) {
			return;
		}
        Time.timeScale = 0;
        bgTutorial.SetActive(true);
        pnlTutorial.SetActive(true);
    }

    public void ShowTips()
    {
        pnlTutorial.SetActive(false);
        pnlTips.SetActive(true);
    }

    /// <summary>
    /// Choosing skip stores the setting permanently through SaveLoad.SaveSetting. Either way, time
    /// resumes and the tutorial backdrop and tips close.
    /// </summary>
    public void DismissTutorial(bool isSkip)
    {
        if(isSkip)
        {
			BattleSetting.GetCurrent().skipTutorial = 1;
			SaveLoad.SaveSetting();
        }
        Time.timeScale = 1;
        bgTutorial.SetActive(false);
        pnlTips.SetActive(false);
    }

    public void DefeatBoss(string nama)
    {
        GetComponent<QuestHandler>().DefeatBoss(nama);
    }

    public AudioSource asExplode;
    public AudioSource asCoin;
    public AudioSource asSpawn;
    public AudioSource asPowerUp;
    public AudioSource asCharge;
    public AudioSource asCharge2;

    /// <summary>
    /// Stopping before playing restarts the clip from the start, so rapid repeats do not pile up
    /// overlapping sounds.
    /// </summary>
    public void ExplodeAudio()
    {
        asExplode.Stop();
        asExplode.Play();
    }

    public void CoinAudio()
    {
        asCoin.Stop();
        asCoin.Play();
    }

    public void SpawnAudio()
    {
        asSpawn.Stop();
        asSpawn.Play();
    }

    public void SpawnPowerUp()
    {
        asPowerUp.Stop();
        asPowerUp.Play();
    }

    /// <summary>
    /// The charge sounds start only when not already playing, so calling them every frame keeps a
    /// single continuous sound.
    /// </summary>
    public void ChargeAudio1()
    {
        if(!asCharge.isPlaying)
        {
            asCharge.Play();
        }
    }
    public void ChargeAudio2()
    {
        if(!asCharge2.isPlaying)
        {
            asCharge2.Play();
        }
    }
    public void StopChargeAudio()
    {
        if(asCharge.isPlaying)
        {
            asCharge.Stop();
        }
        if(asCharge2.isPlaying)
        {
            asCharge2.Stop();
        }
    }
    /// <summary>
    /// A small coin is worth 1, but 3 on map 1 and 7 on map 2. Medium and big coins scale with the
    /// map as (mapID+1)*5 and (mapID+1)*10. Example: on map 2 the three coin types give 7, 15 and
    /// 30.
    /// </summary>
    public void AddCoin(CoinType tipe)
    {
        int def = 1;

        if(mapID == 1) 
        {
            def = 3;
        }
        if(mapID == 2) 
        {
            def = 7;
        }
        if(tipe==CoinType.small)
        {
            coin += def;
        }
        if(tipe == CoinType.med)
        {
            coin += ((mapID+1) * 5);
        }
        if(tipe == CoinType.big)
        {
            coin += ((mapID+1) * 10);
        }
		// The grouped number uses period separators like the score text, and any leading zeros are
		// trimmed.
		txtCoinGame.text = ""+string.Format("{0:#,0}", coin).Replace(",",".").TrimStart('0');
    }
    public BattleSceneControl ()
    {
        
    }

    /// <summary>
    /// Maps the stored item code to a power-up, with codes 0 to 3 giving health, double damage,
    /// invul and haste. Health is the default for other codes. The power-up is applied with 15 as
    /// the second argument.
    /// </summary>
    public void UseItem(int kode)
    {
        PowerUpType jenis = PowerUpType.health;
        switch(boughtItems[kode])
        {
            case 0: jenis = PowerUpType.health; break;
            case 1: jenis = PowerUpType.doubleDamage; break;
            case 2: jenis = PowerUpType.invul; break;
            case 3: jenis = PowerUpType.haste; break;
        }
        roboObj.GetComponent<RoboScript>().SetPU(jenis, 15, true);
    }
}
