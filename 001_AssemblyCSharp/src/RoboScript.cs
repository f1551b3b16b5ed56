/*
 * Controls one battle robot, player side or enemy, in a Unity scene. Start links it to the scene's
 * BattleSceneControl and its move set, and AddStat scales its stats. Update runs the power-up
 * timers, portrait and charge bar for non-enemies, the indicator for enemies, and shield
 * regeneration for both. Attacks either sweep hits for a move loaded by PrepareAttack or, after a
 * charge is released, run a SpecialMove through the ray, shock or cone handler; incoming hits go
 * through Flinched and may end in Dead, coin drops and pooling. LateUpdate steers non-bot robots
 * through the NavMeshAgent velocity, and dashes, stuns and power-ups end through Invoke callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


using CodeStage.AntiCheat.ObscuredTypes;
public class RoboScript : MonoBehaviour
{
    /// <summary>
    /// Taken from the battle controller at the end of Start; PrepareAttack looks moves up in it by
    /// code, so attacks can only be prepared after Start has run.
    /// </summary>
    private Moveset moveSet;
    public Material[] materials;
    public BattleSceneControl battleScript;
    /// <summary>
    /// Set by Flinched once HPrem reaches zero and cleared only by Reset; Update copies it into the
    /// animator's isDead parameter every frame, and Flinched ignores further damage while it is
    /// set.
    /// </summary>
    public ObscuredBool isDead = false;
    /// <summary>
    /// Charge thresholds in seconds, counted from chargeTime. A charge released before chargeTime1
    /// becomes UpAttack, one released before chargeTime2 becomes ChargeAttack, and anything longer
    /// becomes doSpecialAttack. With the defaults, a 3 s hold gives ChargeAttack.
    /// </summary>
    public ObscuredFloat chargeTime1 = 2f, chargeTime2 = 4f;
    public ObscuredBool isActive = false;
    public ObscuredBool isEnemy = false;
    /// <summary>
    /// Maximum shield points. shieldRem drops by one for each hit it absorbs, and Update gives one
    /// back at a time, up to this value.
    /// </summary>
    public ObscuredInt shield = 0;
    public ObscuredFloat point = 100f;
    public ObscuredInt isMoving = 0;
    public ObscuredFloat speed = 1f;
    public ObscuredFloat dashDist = 5f;
    public EnemySize size = EnemySize.med;
    /// <summary>
    /// Time the last shield point was regained; it keeps regeneration steps at least 2 s apart.
    /// </summary>
    private ObscuredFloat shieldRechargeTime = 0f;
    /// <summary>
    /// Last time Update showed the attack portrait. The damaged portrait waits 0.5 s after it, so a
    /// hit taken mid-attack does not override the attack image at once.
    /// </summary>
    private ObscuredFloat animAttackTime = 0f;
    /// <summary>
    /// This enemy's slot in the battle indicator, or -1 while it holds none. Update claims a slot
    /// while the enemy is alive and gives it back after death.
    /// </summary>
    private ObscuredInt indicatorIdx = -1;
    public ObscuredFloat attackDist, castDist;
    public Rigidbody rigidBody;
    public ObscuredInt destroyEffectID;
    public Vector3 destroyEffectAdj;
    public ObscuredBool isPilotSeen;
    public GameObject Pilot;
    public ObscuredBool isBot;
    private RoboStat addStat;
    /// <summary>
    /// HP is the maximum and HPrem the current value. Start, AddStat and Reset refill HPrem to HP,
    /// heals are capped at HP, and Flinched subtracts damage unless a shield point or
    /// invulnerability absorbs the hit.
    /// </summary>
    public ObscuredFloat HP, HPrem;
    public ObscuredInt shieldRem;
    /// <summary>
    /// Makes HitEnemy use heavyDamage instead of baseDamage. UpAttack sets it; Attack and
    /// startAttack clear it.
    /// </summary>
    private ObscuredBool isHeavyAttack = false;
    /// <summary>
    /// Index into the current move's Hits. PrepareAttack sets it to -1 so that the first HitEnemy
    /// call raises it to 0, and it wraps back to 0 after the last hit.
    /// </summary>
    private ObscuredInt currHit = 0;
    private ObscuredBool isBtnAttackDown = false;
    private ObscuredBool isCharging = false;
    /// <summary>
    /// Time the current charge began. Flinched and UnStun also reset it.
    /// </summary>
    private ObscuredFloat chargeTime = 0.0f;
    /// <summary>
    /// LateUpdate blocks running until castSpecialDur seconds after startSpecial. endCharge and
    /// shootDescend set the start; specialAttack and shootDescend set the length.
    /// </summary>
    private ObscuredFloat startSpecial = 0;
    private ObscuredFloat castSpecialDur = 1f;
    public ObscuredBool isStun = false;
    /// <summary>
    /// Time of the last hit; Update shows the damaged portrait for 1 s after it. The -5 default
    /// keeps that portrait off at scene start, because 0 - (-5) = 5 is more than 1.
    /// </summary>
    public ObscuredFloat flinchTime = -5f;
    private ObscuredFloat impact = 0f;
    private ObscuredFloat lastHitTime;
    private ObscuredBool isDef = false;
    private ObscuredBool lompat = false;
    private ObscuredFloat speedY = 0f;
    private ObscuredFloat dirX = 1, dirY = 0;
    /// <summary>
    /// Switched by enableRunning; LateUpdate gives the robot zero velocity while it is false.
    /// </summary>
    private ObscuredBool isRunEnabled = true;

    /// <summary>
    /// These two flags together pick the SpecialMove type in specialAttack: special when
    /// isSpecialAttack is set, charge when only isChargeAttack is set, heavy when neither is.
    /// </summary>
    private ObscuredBool isSpecialAttack = false;
    private ObscuredBool isChargeAttack = false;
    /// <summary>
    /// A ShootSource value stored as an int and set through SetShootSource. shoot and shootDescend
    /// read it only when moncongPistol is null.
    /// </summary>
    private int shootSource = (int)ShootSource.body;

    public ObscuredBool isDash = false;
    public ObscuredInt baseDamage;
    public ObscuredInt heavyDamage;
    public ObscuredInt chargeDamage;
    public ObscuredInt specialDamage;
    /// <summary>
    /// One particle system per charge stage, indexed 0 to 2, so Update needs all three slots
    /// filled. The inequality checks let two slots share one system without stopping the one just
    /// started.
    /// </summary>
    public ParticleSystem[] chargeAOE;

    /// <summary>
    /// Built from this object in Start. It supplies the hands, feet, body and seat used as hit
    /// origins, effect anchors and shot muzzles.
    /// </summary>
    public RoboAnatomy roboAnatomy;
    public GameObject moncongPistol;

    /// <summary>
    /// Per-robot shot entries. Each one holds an id into the controller's projectile prefabs and
    /// the base damage the pooled projectile receives.
    /// </summary>
    public RoboProjectileType[] projectiles;

    private Animator animator;
    Vector3 from, to;
    private ObscuredFloat startTime;
    private ObscuredFloat currXPos;

    public ObscuredBool isDD = false;
    public ObscuredBool isHaste = false;
    public ObscuredBool isInvul = false;
    ObscuredFloat z;

    /// <summary>
    /// Pooled charge effects for the current charge. nCharge and eCharge1 appear in stage two,
    /// sCharge and eCharge2 in stage three. A non-null value means the effect was already spawned,
    /// so each spawns once per charge; endCharge and Flinched clear them.
    /// </summary>
    GameObject nCharge, sCharge, eCharge1, eCharge2;
    public GameObject normalCharge, specialCharge, explodeCharge;

    public SpecialMove[] specials;

    /// <summary>
    /// One source is shared by Step and PlayVoice, so a footstep replaces a voice that is still
    /// playing and the reverse.
    /// </summary>
    private AudioSource audioSource;
    public AudioClip[] voices;
    public AudioClip stepClip;

    private GameObject shadow;
    /// <summary>
    /// Record that a stage's indicator pop has already played during this charge, so each iTween
    /// pop runs once. All three are reset together whenever the robot is not charging.
    /// </summary>
    private ObscuredBool isCharge1, isCharge2, isCharge3;
    private Move mo;
    /// <summary>
    /// Pooled effects from the most recent hit. AnimFlinched starts them after the hit's delay, and
    /// the next Flinched call replaces them.
    /// </summary>
    private GameObject shieldObj, flinchObj;
    private Vector3 lastPosition;
    public ObscuredBool isUp, isDown;
    private ObscuredBool isgrounded;

    void Start()
    {
        // The prefab's child order matters: child 2 is the shadow, child 0 is the body the shadow
        // follows in Update and the parent of shield effects, and child 1 receives the skin
        // material in AddStat.
        shadow = transform.GetChild(2).gameObject;
        isDash = false;

        GetComponent<NavMeshAgent>().enabled = false;
        GetComponent<NavMeshAgent>().enabled = true;

        audioSource = GetComponent<AudioSource>();
        roboAnatomy = new RoboAnatomy(gameObject);

        animator = gameObject.GetComponent<Animator>();
        animator.speed = 1;

        //get body parts
        roboAnatomy = new RoboAnatomy(gameObject);

        //render shading
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        // Every child mesh renderer's material is given the same fixed render queue value.
        foreach (MeshRenderer mr in meshRenderers)
        {
            mr.material.renderQueue = 2002;
        }

        // Current values start full; AddStat refills them again after it scales the maximums.
        HPrem = HP;
        shieldRem = shield;

        z = transform.localScale.z;

        // Bots hand control to RoboAI. Non-bots switch it off if the component exists, and only
        // non-bots are steered in LateUpdate.
        if (isBot)
            GetComponent<RoboAI>().enabled = true;
        else
        {
            if (GetComponent<RoboAI>() != null)
                GetComponent<RoboAI>().enabled = false;
        }

        // Without the controller component, the script disables itself, so Update and LateUpdate
        // stop running and moveSet is never assigned.
        battleScript = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>();
        if (battleScript == null)
        {
            enabled = false;
            return;
        }

        moveSet = battleScript.moveset;
    }

    public void AddStat(RoboStat addStat)
    {
        // Every addition here builds on the current values, so each call scales again. Each hp
        // point adds 400 maximum HP and each spd point adds 0.3 to defSpd. Example: hp 2 and spd 1
        // on HP 1000 and defSpd 3.5 give 1800 and 3.8. shield rises by sld.
        this.addStat = addStat;

        // Stat scaling, 20 percent per atk point, for example atk 5 on a baseDamage of 100:
        // 5 * 20 / 100 * 100 = 100 extra, so 200; atk 1 gives 120.
        HP = HP + addStat.hp * 400;
        // defSpd is the run speed that LateUpdate converts into velocity and EndDash writes back
        // to the agent.
        defSpd = defSpd + addStat.spd * 0.3f;
        shield = shield + addStat.sld;

        // The cast truncates toward zero. For example, atk 1 on a baseDamage of 7 adds 1.4, which
        // becomes 1, so the result is 8. heavyDamage is left unscaled here.
        baseDamage = baseDamage + (int)(addStat.atk * 20 / 100f * baseDamage);
        chargeDamage = chargeDamage + (int)(addStat.atk * 20 / 100f * chargeDamage);
        specialDamage = specialDamage + (int)(addStat.atk * 20 / 100f * specialDamage);

        // Refilled after scaling so the robot starts the fight at its new maximums.
        HPrem = HP;
        shieldRem = shield;

        // skinUsed indexes materials directly, so it has to fall inside the array.
        transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material = materials[addStat.skinUsed];

        // Each special gains a flat 40 damage per atk point, instead of the percentage used for
        // the damage fields above.
        foreach (SpecialMove sp in specials)
        {
            sp.damage += addStat.atk * 40;
        }
    }

    void Update()
    {
        animator.SetBool("isDead", isDead);

        // Non-enemy robots drive the HUD: power-up effects and countdowns, the portrait and the
        // charge bar. Enemies drive their indicator instead.
        if (isEnemy == false)
        {
            //DD Counter
            if (isDD)
            {
                DDEffect.SetActive(true);
                // These countdowns only feed the display. The power-up itself ends through the
                // callback that SetPU schedules with Invoke.
                ddTime -= Time.deltaTime;
            }
            else
            {
                DDEffect.SetActive(false);
            }

            //Invul Counter
            if (isInvul)
            {
                invulEffect.SetActive(true);
                invulTime -= Time.deltaTime;
            }
            else
            {
                invulEffect.SetActive(false);
            }

            //Haste Counter
            if (isHaste)
            {
                HasteEffect.SetActive(true);
                hasteTime -= Time.deltaTime;
            }
            else
            {
                HasteEffect.SetActive(false);
            }

            // Portrait priority: attacking or charging comes first. Next comes damaged, for 1 s
            // after a hit but only once 0.5 s have passed since the attack portrait. Otherwise
            // idle. The second argument is true while HPrem is below 500.
            if (isBtnAttackDown || isCharging)
            {
                battleScript.ChangePhoto((int)BattlePhotoState.attack, HPrem < 500f);
                animAttackTime = Time.time;
            }
            else if (Time.time - flinchTime < 1f && Time.time - animAttackTime > 0.5f)
            {
                battleScript.ChangePhoto((int)BattlePhotoState.damaged, HPrem < 500f);
            }
            else
            {
                battleScript.ChangePhoto((int)BattlePhotoState.idle, HPrem < 500f);
            }
            GameObject pnlChargeBar = battleScript.pnlChargeBar;
            // The stage comes from how long the charge has been held: stage three from chargeTime2
            // on, stage two from chargeTime1 on, stage one before that. Each frame plays that
            // stage's AOE system and stops and clears the others.
            if (isCharging)
            {
                pnlChargeBar.SetActive(true);
                if (Time.time - chargeTime >= chargeTime2)
                {
                    battleScript.ChargeAudio2();
                    if (!isCharge3)
                    {
                        isCharge3 = true;
                        GameObject chargeIndicator = pnlChargeBar.transform.GetChild(3).gameObject;

                        // Pops the stage three indicator in once per charge, moving alpha from 0
                        // to 100 and scale from 4 to 1 over 0.2 s through SetAlpha and SetScale on
                        // the indicator object.
                        iTween.ValueTo(chargeIndicator, iTween.Hash(
                        "from", 0,
                        "to", 100,
                        "time", 0.2f,
                        "onupdate", "SetAlpha",
                        "onupdatetarget", chargeIndicator));

                        iTween.ValueTo(chargeIndicator, iTween.Hash(
                       "from", new Vector3(4, 4, 1),
                       "to", new Vector3(1, 1, 1),
                       "time", 0.2f,
                       "onupdate", "SetScale",
                       "onupdatetarget", chargeIndicator));
                    }

                    // The system is started only when it is not already playing, so it is not
                    // restarted every frame of the stage.
                    if (!chargeAOE[2].isPlaying)
                    {
                        chargeAOE[2].Play();
                        if (chargeAOE[2] != chargeAOE[0])
                        {
                            chargeAOE[0].Stop();
                            chargeAOE[0].Clear();
                        }
                        if (chargeAOE[2] != chargeAOE[1])
                        {
                            chargeAOE[1].Stop();
                            chargeAOE[1].Clear();
                        }
                    }
                    pnlChargeBar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1;

                    // The null checks spawn each effect once per charge. sCharge is started
                    // without end and runs until endCharge or Flinched resets it.
                    if (eCharge2 == null)
                    {
                        eCharge2 = battleScript.getPooledEffect(explodeCharge.name);
                        eCharge2.transform.position = transform.position;
                        eCharge2.GetComponent<ParticleObject>().StartParticle();
                    }
                    if (sCharge == null)
                    {
                        sCharge = battleScript.getPooledEffect(specialCharge.name);
                        sCharge.transform.position = transform.position;
                        sCharge.GetComponent<ParticleObject>().StartInfinity();
                    }
                }
                else if (Time.time - chargeTime >= chargeTime1)
                {
                    battleScript.ChargeAudio1();
                    // Hides the stage three indicator while the charge is in stage two.
                    pnlChargeBar.transform.GetChild(3).GetComponent<CanvasGroup>().alpha = 0;
                    if (!chargeAOE[1].isPlaying)
                    {
                        chargeAOE[1].Play();
                        if (chargeAOE[1] != chargeAOE[0])
                        {
                            chargeAOE[0].Stop();
                            chargeAOE[0].Clear();
                        }
                        if (chargeAOE[1] != chargeAOE[2])
                        {
                            chargeAOE[2].Stop();
                            chargeAOE[2].Clear();
                        }
                    }
                    if (!isCharge2)
                    {
                        isCharge2 = true;
                        GameObject chargeIndicator = pnlChargeBar.transform.GetChild(2).gameObject;

                        iTween.ValueTo(chargeIndicator, iTween.Hash(
                        "from", 0,
                        "to", 100,
                        "time", 0.2f,
                        "onupdate", "SetAlpha",
                        "onupdatetarget", chargeIndicator));

                        iTween.ValueTo(chargeIndicator, iTween.Hash(
                       "from", new Vector3(4, 4, 1),
                       "to", new Vector3(1, 1, 1),
                       "time", 0.2f,
                       "onupdate", "SetScale",
                       "onupdatetarget", chargeIndicator));
                    }
                    // The bar refills across stage two. With the defaults 2 and 4, a 3 s hold
                    // gives (3 - 2) / (4 - 2) = 0.5.
                    pnlChargeBar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (Time.time - chargeTime - chargeTime1) / (chargeTime2 - chargeTime1);
                    if (eCharge1 == null)
                    {
                        eCharge1 = battleScript.getPooledEffect(explodeCharge.name);
                        eCharge1.transform.position = transform.position;
                        eCharge1.GetComponent<ParticleObject>().StartParticle();
                    }
                    if (nCharge == null)
                    {
                        nCharge = battleScript.getPooledEffect(normalCharge.name);
                        nCharge.transform.position = transform.position;
                        nCharge.GetComponent<ParticleObject>().StartInfinity();
                    }
                }
                else
                {
                    battleScript.ChargeAudio1();
                    if (!chargeAOE[0].isPlaying)
                    {
                        chargeAOE[0].Play();
                        if (chargeAOE[0] != chargeAOE[1])
                        {
                            chargeAOE[1].Stop();
                            chargeAOE[1].Clear();
                        }
                        if (chargeAOE[0] != chargeAOE[2])
                        {
                            chargeAOE[2].Stop();
                            chargeAOE[2].Clear();
                        }
                    }

                    if (!isCharge1)
                    {
                        isCharge1 = true;
                        GameObject chargeIndicator = pnlChargeBar.transform.GetChild(1).gameObject;

                        iTween.ValueTo(chargeIndicator, iTween.Hash(
                        "from", 0,
                        "to", 100,
                        "time", 0.2f,
                        "onupdate", "SetAlpha",
                        "onupdatetarget", chargeIndicator));

                        iTween.ValueTo(chargeIndicator, iTween.Hash(
                        "from", new Vector3(4, 4, 1),
                        "to", new Vector3(1, 1, 1),
                        "time", 0.2f,
                        "onupdate", "SetScale",
                        "onupdatetarget", chargeIndicator));
                    }
                    pnlChargeBar.transform.GetChild(2).GetComponent<CanvasGroup>().alpha = 0;
                    pnlChargeBar.transform.GetChild(3).GetComponent<CanvasGroup>().alpha = 0;
                    // Stage one fill is the held time over chargeTime1, so 1 s against 2 gives
                    // 0.5. The two higher indicators are kept hidden.
                    pnlChargeBar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (Time.time - chargeTime) / chargeTime1;
                }
            }
            else
            {
                // When not charging: the charge audio is stopped, all AOE systems are stopped and
                // cleared, and the stage pops are rearmed for the next charge.
                battleScript.StopChargeAudio();
                chargeAOE[0].Stop();
                chargeAOE[1].Stop();
                chargeAOE[2].Stop();

                chargeAOE[0].Clear();
                chargeAOE[1].Clear();
                chargeAOE[2].Clear();


                isCharge1 = isCharge2 = isCharge3 = false;
                pnlChargeBar.SetActive(false);
            }
        }
        else
        {
            if (!isDead)
            {
                bool isOutside = false;

                // Maps the viewport position (0 to 1) into panel units centred on zero. For
                // example, viewport x 0.75 on a panel 800 wide gives 0.75 * 800 - 400 = 200.
                Vector2 viewportPos = battleScript.myCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position);
                Vector2 myIndicatorPos = new Vector2(
                    ((viewportPos.x * battleScript.indicatorPanel.sizeDelta.x) - (battleScript.indicatorPanel.sizeDelta.x * 0.5f)),
                    ((viewportPos.y * battleScript.indicatorPanel.sizeDelta.y) - (battleScript.indicatorPanel.sizeDelta.y * 0.5f)));

                // At or beyond half the panel size on any side counts as off-screen, and this flag
                // is passed to the indicator.
                if (myIndicatorPos.x <= -battleScript.indicatorPanel.sizeDelta.x * 0.5f ||
                    myIndicatorPos.y <= -battleScript.indicatorPanel.sizeDelta.y * 0.5f ||
                    myIndicatorPos.x >= battleScript.indicatorPanel.sizeDelta.x * 0.5f ||
                    myIndicatorPos.y >= battleScript.indicatorPanel.sizeDelta.y * 0.5f)
                {
                    isOutside = true;
                }

                // A slot is claimed lazily. A negative result leaves it unclaimed, and a slot is
                // requested again on the next frame.
                if (indicatorIdx < 0)
                {
                    indicatorIdx = battleScript.bIndicator.GetIndicatorIdx();
                }

                if (indicatorIdx >= 0)
                {
                    battleScript.bIndicator.SetIndicatorPos(gameObject, HP, HPrem, indicatorIdx, isOutside);
                }
            }
            else
            {
                // A dead enemy gives its slot back once and then marks that it holds none.
                if (indicatorIdx >= 0)
                {
                    battleScript.bIndicator.ResetIndicator(indicatorIdx);
                    indicatorIdx = -1;
                }
            }
        }

        // Shield regeneration gives one point when 3 s have passed since the last hit and 2 s
        // since the last regained point, until shieldRem reaches shield. Example: after a hit at
        // 10 s, points return at about 13 s, 15 s and 17 s.
        if (Time.time - lastHitTime > 3 && Time.time - shieldRechargeTime > 2 && shieldRem < shield)
        {
            shieldRem += 1;
            shieldRechargeTime = Time.time;
        }

        // The shadow follows child 0 horizontally but keeps the root's height, so it stays at
        // ground level when the body rises.
        if (shadow != null)
        {
            Vector3 pos = transform.GetChild(0).position;
            pos.y = transform.position.y;
            shadow.transform.position = pos;
        }
    }

    /// <summary>
    /// Light attack: it clears the heavy flag so HitEnemy uses baseDamage, and leaves the special
    /// flags unchanged.
    /// </summary>
    public void Attack()
    {
        isHeavyAttack = false;
        animator.SetTrigger("attack");
    }

    public void DownAttack()
    {
        animator.SetTrigger("downattack");
    }

    /// <summary>
    /// Release of a short charge. HitEnemy uses heavyDamage, and with both special flags cleared,
    /// specialAttack picks the heavy-type SpecialMove.
    /// </summary>
    public void UpAttack()
    {
        isHeavyAttack = true;
        isSpecialAttack = false;
        isChargeAttack = false;

        animator.SetTrigger("upattack");
    }
    /// <summary>
    /// Medium release. It fires the same trigger as Attack, so only the flags tell specialAttack to
    /// pick the charge-type move; isHeavyAttack keeps its previous value.
    /// </summary>
    public void ChargeAttack()
    {

        isSpecialAttack = false;
        isChargeAttack = true;

        animator.SetTrigger("attack");
    }

    /// <summary>
    /// Loads the move whose hits HitEnemy reads and whose effects ShowEffect places, and rewinds
    /// currHit. When auto-aim is off, the robot also stops running.
    /// </summary>
    public void PrepareAttack(string moveCode)
    {
        if (!battleScript.isAutoFind)
        {
            Stop();
        }

        //ambil move data dari code
        mo = moveSet.getMoveByCode(moveCode);
        currHit = -1;
    }

    /// <summary>
    /// While the button is held, isAttack stays true, and LateUpdate halves the run speed and, with
    /// auto-aim on, turns the body toward the nearest target.
    /// </summary>
    public void startAttack()
    {
        isHeavyAttack = false;
        isBtnAttackDown = true;
        animator.ResetTrigger("attack");
        animator.SetBool("isAttack", true);
    }

    /// <summary>
    /// A release clears the flag and checks again 0.5 s later. A new press before then keeps
    /// isAttack on, so quick repeated presses do not drop the attack animation.
    /// </summary>
    public void endAttack()
    {
        isBtnAttackDown = false;
        animator.ResetTrigger("attack");
        Invoke("endAttack2", .5f);
    }

    public void endAttack2()
    {
        if (!isBtnAttackDown)
        {
            animator.SetBool("isAttack", false);
        }
    }

    /// <summary>
    /// Records the start time that Update and endCharge compare against, clears both special flags
    /// and stops the run. LateUpdate also zeroes velocity while isCharging is set.
    /// </summary>
    public void startCharge()
    {
        isCharging = true;
        isSpecialAttack = isChargeAttack = false;
        chargeTime = Time.time;
        animator.SetBool("isCharging", true);

        Stop();
    }

    /// <summary>
    /// A release with no charge running is ignored, for example after Flinched has broken the
    /// charge.
    /// </summary>
    public void endCharge()
    {

        if (isCharging == false)
            return;

        isCharging = false;

        // The effects started without end are stopped through ResetEffect. The explode effects,
        // started with StartParticle, are only dropped, so the next charge spawns new ones.
        if (nCharge != null)
        {
            nCharge.GetComponent<ParticleObject>().ResetEffect();
            nCharge = null;
        }
        if (sCharge != null)
        {
            sCharge.GetComponent<ParticleObject>().ResetEffect();
            sCharge = null;
        }
        if (eCharge1 != null)
        {
            eCharge1 = null;
        }
        if (eCharge2 != null)
        {
            eCharge2 = null;
        }

        // With the defaults 2 and 4: a release at 1.5 s gives UpAttack, at 3 s ChargeAttack, and
        // at 4 s or later doSpecialAttack.
        if (Time.time - chargeTime < chargeTime1)
        {
            //heavy attack
            UpAttack();
        }
        else if (Time.time - chargeTime < chargeTime2)
        {
            //special attack
            ChargeAttack();
        }
        else
        {
            //unique attack
            doSpecialAttack();
        }
        // Opens the cast window that keeps LateUpdate from moving the robot for castSpecialDur
        // seconds; specialAttack can change that length afterwards.
        startSpecial = Time.time;
        animator.SetBool("isCharging", false);
    }

    public void HitEnemy()
    {
        // Damage is chosen before anything else: heavy or base, doubled under double damage. For
        // example, a baseDamage of 150 becomes 300.
        ObscuredInt dmg = (isHeavyAttack) ? heavyDamage : baseDamage;
        if (isDD)
            dmg *= 2;

        // With no move loaded there is no hit, and currHit does not advance.
        if (mo == null)
            return;
        currHit++;

        // Enemy hits reach farther: their hit dimensions are multiplied by 5, all others by 3.
        ObscuredInt rangeUse = (isEnemy) ? 5 : 3;

        // Wraps to the first hit when more hits are called than the move defines.
        if (currHit >= mo.Hits.Length) currHit = 0;
        // Area hits sweep a sphere with radius Dir.x times the range factor, moved only 0.1
        // forward from the body, so they reach all around the robot. Example: Dir.x 2 for a player
        // gives a radius of 6.
        if (mo.Hits[currHit].isArea)
        {
            RaycastHit[] hits = Physics.SphereCastAll(roboAnatomy.body.transform.position,
                mo.Hits[currHit].Dir.x * rangeUse, transform.forward, 0.1f);

            foreach (RaycastHit hit in hits)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.GetComponent<RoboScript>() != null)
                    {
                        // XOR on the two side flags lets only opposing sides through, so robots on
                        // the same side never hurt each other.
                        if (hit.collider.GetComponent<RoboScript>().isEnemy ^ isEnemy)
                        {
                            hit.collider.GetComponent<RoboScript>().Flinched(transform.position, mo.Hits[currHit].Flinch, mo.Hits[currHit].Impact,
                                dmg, mo.Hits[currHit].stun);
                        }
                    }

                    //collision hit enemy other than robot
                    if (hit.collider.GetComponent<EnemyHealth>() != null)
                    {
                        // Non-robot targets with EnemyHealth take damage only from non-enemy
                        // robots, with no knockback vector and no delay.
                        if (!isEnemy)//if player attack
                        {
                            hit.collider.GetComponent<EnemyHealth>().TakeDamage(dmg, Vector3.zero, 0, !isEnemy);
                        }
                    }
                }
            }
        }
        else//vector area
        {
            // Vector hits sweep a capsule running from the body to 1 unit ahead of it along its
            // rotation, carried forward Dir.x times the range factor. The radius is Dir.z times
            // that factor, or the factor alone when Dir.z is not positive. Player example with Dir
            // (4, 0, 0.5): radius 1.5, distance 12.
            Vector3 point1 = roboAnatomy.body.transform.position + roboAnatomy.body.transform.rotation * new Vector3(0, 0, 1f);
            ObscuredFloat xy = (mo.Hits[currHit].Dir.z > 0) ? mo.Hits[currHit].Dir.z : 1f;
            ObscuredFloat radSphere = xy * rangeUse;

            RaycastHit[] hits = Physics.CapsuleCastAll(point1, roboAnatomy.body.transform.position, radSphere,
                transform.forward, mo.Hits[currHit].Dir.x * rangeUse);

            foreach (RaycastHit hit in hits)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.GetComponent<RoboScript>() != null)
                    {
                        if (hit.collider.GetComponent<RoboScript>().isEnemy != isEnemy)
                        {
                            hit.collider.GetComponent<RoboScript>().Flinched(transform.position, mo.Hits[currHit].Flinch, mo.Hits[currHit].Impact,
                                dmg, mo.Hits[currHit].stun);
                        }
                    }

                    //collision hit enemy other than robot
                    if (hit.collider.GetComponent<EnemyHealth>() != null)
                    {
                        if (!isEnemy)//if player attack
                        {
                            hit.collider.GetComponent<EnemyHealth>().TakeDamage(dmg, Vector3.zero, 0, !isEnemy);
                        }
                    }
                }
            }
        }
    }

    public void ShowEffect(int id)
    {
        string effectKey = string.Empty;
        VFX vfx = mo.vfx[id];
        // The mirror prefab is chosen when the robot faces left, which isFacingRight reads from
        // the sign of local z scale.
        if (isFacingRight())
        {
            effectKey = vfx.effect.name;
        }
        else
        {
            effectKey = vfx.effectMirror.name;
        }

        GameObject curEffect = battleScript.getPooledEffect(effectKey);

        GameObject bodyPart = null;

        // Only hands and feet are mapped here. Any other part, body included, places the effect at
        // the root plus the adjustment rotated into the robot's frame.
        if (vfx.part == global::roboAnatomy.rhand)//rhand
        {
            bodyPart = roboAnatomy.rhand;
        }

        if (vfx.part == global::roboAnatomy.lhand)//lhand
        {
            bodyPart = roboAnatomy.lhand;
        }

        if (vfx.part == global::roboAnatomy.rfoot)//rleg
        {
            bodyPart = roboAnatomy.rfoot;
        }

        if (vfx.part == global::roboAnatomy.lfoot)//lleg
        {
            bodyPart = roboAnatomy.lfoot;
        }

        Vector3 adjustment = transform.rotation * vfx.adjustment;
        if (bodyPart != null)
        {
            curEffect.transform.position = bodyPart.transform.position + adjustment;
        }
        else
        {
            curEffect.transform.position = transform.position + adjustment;
        }

        // isZAdjustment replaces the position chosen above with the root position moved -2 on
        // world z.
        if (vfx.isZAdjustment)
        {
            curEffect.transform.position = transform.position + new Vector3(0, 0, -2);
        }

        curEffect.GetComponent<ParticleObject>().StartParticle();
    }

    public void Flinched(Vector3 hitSource, int code, Vector2 impact, float dmg, float stun = 0, float delay = 0.0f)
    {
        // These calls run before the dead check, so a hit on a dead robot still notifies the
        // controller and restarts the hit timers that hold off shield regeneration.
        battleScript.GetHit();
        lastHitTime = Time.time;
        flinchTime = Time.time;
        if (isDead)
            return;
        bool hasShield = false;

        // A shield point or invulnerability absorbs the whole hit, whatever its damage.
        // Invulnerability costs nothing; otherwise one point is spent. Example: with 2 points, the
        // next two hits are absorbed and the third subtracts dmg from HPrem.
        if (shieldRem > 0 || isInvul)
        {
            hasShield = true;

            if (!isInvul)
            {
                shieldRem--;
            }
        }
        else
        {
            HPrem = HPrem - dmg;
        }

        // Drops the previous hit's effects so that AnimFlinched starts only this hit's.
        flinchObj = shieldObj = null; //hide flinch and shield

        // An empty effect pool gives null: the hit still lands, without its effect.
        flinchObj = battleScript.getPooledEffect(battleScript.hitEffects[hasShield ? 1 : 0].name);
        if (flinchObj != null)
            flinchObj.transform.position = roboAnatomy.body.transform.GetChild(0).position + new Vector3(0, 0.5f, -2);
        if (hasShield)
        {
            shieldObj = battleScript.getPooledEffect(battleScript.shieldEffects[0].name);
            if (shieldObj != null)
            {
                // Parented to child 0 so the shield effect moves with the body.
                shieldObj.transform.SetParent(transform.GetChild(0));
                shieldObj.transform.position = roboAnatomy.body.transform.position + new Vector3(0, 0, 0);
                shieldObj.GetComponent<ParticleObject>().StartParticle();
            }
        }

        // A defeated enemy reports to the controller and awards point; Dead then runs 2 s after
        // the delay, and the agent is disabled so the body stops moving. A defeated player
        // flinches after the delay, and Dead is invoked with no wait.
        if (HPrem <= 0)
        {
            if (isEnemy)
            {
                battleScript.DefeatBoss(gameObject.name);
                battleScript.EnemyDestroyed();
                battleScript.AddPoint(point);
            }

            isDead = true;
            if (isEnemy)
            {
                Invoke("Dead", 2 + delay);
                GetComponent<NavMeshAgent>().enabled = false;
                Invoke("AnimFlinched", delay);
            }
            else
            {
                animator.SetInteger("flinchtype", 1);
                Invoke("AnimFlinched", delay);
                Invoke("Dead", 0);
            }
        }
        else
        {
            // Enemies only play the flinch animation and effects; their charge and facing are left
            // unchanged.
            if (isEnemy)
            {
                Invoke("AnimFlinched", delay);
            }
            else
            {
                // For non-enemy robots, any code other than -1 breaks a running charge and turns
                // the robot toward the hit. Code -1 turns and flinches only when the hit stuns;
                // otherwise it just starts the effects at once.
                if (code != -1)
                {
                    // Clearing isCharging here means endCharge ignores the button release that
                    // follows, so a broken charge never fires.
                    chargeTime = Time.time;
                    isCharging = false;
                    animator.SetBool("isCharging", false);
                    // The broken charge lets go of its effects, as endCharge would.
                    if (nCharge != null)
                    {
                        nCharge.GetComponent<ParticleObject>().ResetEffect();
                        nCharge = null;
                    }
                    if (sCharge != null)
                    {
                        sCharge.GetComponent<ParticleObject>().ResetEffect();
                        sCharge = null;
                    }
                    eCharge1 = eCharge2 = null;
                    // The stun lasts stun seconds after the delay, and UnStun clears it.
                    // LateUpdate keeps the robot still while isStun is set.
                    if (stun > 0)
                    {
                        isStun = true;
                        animator.SetBool("isStun", true);
                        Invoke("UnStun", stun + delay);
                    }
                    transform.LookAt(hitSource);
                    animator.SetInteger("flinchtype", 1);
                    Invoke("AnimFlinched", delay);
                }
                else
                {
                    if (stun > 0)
                    {
                        transform.LookAt(hitSource);
                        animator.SetInteger("flinchtype", 1);
                        Invoke("AnimFlinched", delay);
                    }
                    else
                    {
                        if (flinchObj != null)
                        {
                            flinchObj.GetComponent<ParticleObject>().StartParticle();
                        }

                        if (shieldObj != null)
                        {
                            shieldObj.GetComponent<ParticleObject>().StartParticle();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs after the hit delay. It fires the flinch trigger unless layer 0 is already in
    /// FlinchBig, then starts the effects stored by the latest Flinched.
    /// </summary>
    private void AnimFlinched()
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("FlinchBig"))
            animator.SetTrigger("flinch");

        if (flinchObj != null)
        {
            flinchObj.GetComponent<ParticleObject>().StartParticle();
        }

        if (shieldObj != null)
        {
            shieldObj.GetComponent<ParticleObject>().StartParticle();
        }
    }

    /// <summary>
    /// Also resets chargeTime, so any charge timing starts over after the stun.
    /// </summary>
    public void UnStun()
    {
        chargeTime = Time.time;
        isStun = false;
        animator.SetBool("isStun", false);
    }

    /// <summary>
    /// Facing comes from the sign of local z scale, not from rotation; a zero scale counts as
    /// facing left.
    /// </summary>
    bool isFacingRight()
    {
        if (transform.localScale.z > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Only sets the animator speed, which LateUpdate turns into agent velocity. A dead robot is
    /// stopped, and a charging robot ignores the call.
    /// </summary>
    public void MoveForward()
    {
        if (isDead)
        {
            Stop();
        }
        else if (!isCharging)
        {
            animator.SetFloat("speed", 1);
        }
    }

    public void Stop()
    {
        animator.SetFloat("speed", 0);
    }

    /// <summary>
    /// Running is read back from the animator's speed parameter and counts when it is above 0.1.
    /// </summary>
    public bool IsRunning()
    {
        return animator.GetFloat("speed") > 0.1;
    }
    /// <summary>
    /// A press while running jumps, a press while standing starts defence, and any release ends
    /// defence.
    /// </summary>
    public void thirdButton(bool isDown)
    {
        if (isDown)
        {
            if (IsRunning())
            {
                jump();
            }
            else
            {
                setDef(true);
            }
        }
        else
        {
            setDef(false);
        }
    }
    public void setDef(bool isDef)
    {
        this.isDef = isDef;
        animator.SetBool("def", isDef);
    }

    public void jump()
    {
        lompat = true;
    }

    void LateUpdate()
    {
        // Only non-bots are steered here; bots are left to RoboAI.
        if (isBot == false)
        {
            Vector3 dir = transform.forward;
            // The robot moves only when running, allowed to run, not charging, past the special
            // cast window, not stunned and not in FlinchBig. Otherwise velocity is set to zero
            // every frame, which holds it in place.
            if (IsRunning() && isRunEnabled && isCharging == false && Time.time - startSpecial > castSpecialDur &&
                isStun == false && animator.GetCurrentAnimatorStateInfo(0).IsName("FlinchBig") == false)
            {
                // Speed along forward is defSpd / 3.5 * 13, doubled by haste and halved while
                // attack is held. Example: defSpd 3.5 gives 13, with haste 26, with haste and
                // attack held 13.
                dir = dir * defSpd / 3.5f * 13f;
                if (isHaste)
                    dir = dir * 2f;
                if (isBtnAttackDown)
                    dir = dir / 2f;
            }
            else
            {
                dir = dir * 0;
            }

            // During a dash the dash owns the velocity until EndDash clears isDash.
            if (isDash == false)
                gameObject.GetComponent<NavMeshAgent>().velocity = new Vector3(dir.x, dir.y, dir.z);

            // Auto-aim turns the root toward the nearest target, records child 0's new world
            // angles, restores the root and reapplies those angles to child 0. As a result, only
            // the body child faces the target.
            if (isBtnAttackDown && battleScript.isAutoFind)
            {
                GameObject objTarget = TakeAim();
                if (objTarget != null)
                {
                    Vector3 t = transform.eulerAngles;
                    transform.LookAt(objTarget.transform);
                    Vector3 ta = transform.GetChild(0).transform.eulerAngles;
                    transform.eulerAngles = t;
                    transform.GetChild(0).transform.eulerAngles = ta;
                }
            }
        }
    }

    /// <summary>
    /// 1 allows running; any other value blocks it.
    /// </summary>
    public void enableRunning(int isEnabled)
    {
        if (isEnabled == 1)
        {
            isRunEnabled = true;
        }
        else
        {
            isRunEnabled = false;
        }
    }

    public void shoot(int projectileID)
    {
        // The entry's id indexes the controller's projectile prefabs, and the pooled copy gets its
        // damage set before it is launched.
        GameObject curObj = battleScript.getPooledEffect(battleScript.projectiles[projectiles[projectileID].id].name);

        // The player's shot bonus uses the global stat: 20 per atk point while firing with the
        // attack button held, 40 otherwise. Enemy shots get none.
        if (BattleSceneControl.addStat!=null && isEnemy == false)
        {
            // Example: base damage 50 with atk 3 gives 110 while attack is held and 170 otherwise.
            if (isBtnAttackDown)
            {
                curObj.GetComponent<RoboProjectile>().damage = (int)projectiles[projectileID].damage + BattleSceneControl.addStat.atk * 20;
            }
            else
            {
                curObj.GetComponent<RoboProjectile>().damage = (int)projectiles[projectileID].damage + BattleSceneControl.addStat.atk * 40;
            }
        }
        else
        {
            curObj.GetComponent<RoboProjectile>().damage = (int)projectiles[projectileID].damage;
        }

        // Aim defaults to the robot's current angles. With auto-aim, LookAt is used only to read
        // the angles toward the nearest target, and the robot's rotation is then restored, so only
        // the shot turns.
        Vector3 angle = transform.eulerAngles;

        if (isEnemy == false && battleScript.isAutoFind && isBtnAttackDown)
        {
            GameObject objTarget = TakeAim();
            if (objTarget != null)
            {
                Vector3 t = transform.eulerAngles;
                transform.LookAt(objTarget.transform);
                angle = transform.eulerAngles;
                transform.eulerAngles = t;
            }
        }

        // When moncongPistol is set, it is the muzzle for every shot. Otherwise shootSource picks
        // the left hand, the right hand or the body.
        if (moncongPistol != null)
        {
            curObj.GetComponent<RoboProjectile>().start(moncongPistol.transform.position,
                angle, !isEnemy);
        }
        else
        {
            if (shootSource == (int)ShootSource.lHand)
            {
                curObj.GetComponent<RoboProjectile>().start(roboAnatomy.lhand.transform.position,
                angle, !isEnemy);
            }

            if (shootSource == (int)ShootSource.rHand)
            {
                curObj.GetComponent<RoboProjectile>().start(roboAnatomy.rhand.transform.position,
                angle, !isEnemy);
            }

            if (shootSource == (int)ShootSource.body)
            {
                curObj.GetComponent<RoboProjectile>().start(roboAnatomy.body.transform.position,
                angle, !isEnemy);
            }
        }
        Debug.Log("shoot");
    }

    public void shootDescend(int projectileID)
    {
        Debug.Log("Shoot");

        // Holds the robot still for 1.5 s from now through the cast window in LateUpdate. Damage
        // and muzzle choice follow shoot, but the shot is launched with startDescend.
        castSpecialDur = 1.5f;
        startSpecial = Time.time;

        GameObject curObj = battleScript.getPooledEffect(battleScript.projectiles[projectiles[projectileID].id].name);

        if (BattleSceneControl.addStat != null && isEnemy == false)
        {
            if (isBtnAttackDown)
            {
                curObj.GetComponent<RoboProjectile>().damage = (int)projectiles[projectileID].damage + BattleSceneControl.addStat.atk * 20;
            }
            else
            {
                curObj.GetComponent<RoboProjectile>().damage = (int)projectiles[projectileID].damage + BattleSceneControl.addStat.atk * 40;
            }
        }
        else
        {
            curObj.GetComponent<RoboProjectile>().damage = (int)projectiles[projectileID].damage;
        }

        Vector3 angle = transform.eulerAngles;
        // Auto-aim here is limited to the player but not to the attack button, unlike in shoot.
        if (isEnemy == false && battleScript.isAutoFind)
        {
            GameObject objTarget = TakeAim();
            if (objTarget != null)
            {
                Vector3 t = transform.eulerAngles;
                transform.LookAt(objTarget.transform);
                angle = transform.eulerAngles;
                transform.eulerAngles = t;
            }
        }

        if (moncongPistol != null)
        {
            curObj.GetComponent<RoboProjectile>().startDescend(moncongPistol.transform.position,
                angle, !isEnemy);
        }
        else
        {
            if (shootSource == (int)ShootSource.lHand)
            {
                curObj.GetComponent<RoboProjectile>().startDescend(roboAnatomy.lhand.transform.position,
                angle, !isEnemy);
            }

            if (shootSource == (int)ShootSource.rHand)
            {
                curObj.GetComponent<RoboProjectile>().startDescend(roboAnatomy.rhand.transform.position,
                angle, !isEnemy);
            }

            if (shootSource == (int)ShootSource.body)
            {
                curObj.GetComponent<RoboProjectile>().startDescend(roboAnatomy.body.transform.position,
                angle, !isEnemy);
            }
        }
    }

    /// <summary>
    /// Full-charge release; the flags make specialAttack pick the special-type move.
    /// </summary>
    public void doSpecialAttack()
    {
        isSpecialAttack = true;
        isChargeAttack = false;

        animator.SetTrigger("specialattack");
    }

    public void specialAttack()
    {
        SpecialMove smove = null;

        // Scans every entry and keeps the last one that matches the type the flags select, so
        // among duplicates the later entry wins; if nothing matches, nothing happens.
        foreach (SpecialMove sm in specials)
        {
            if (isSpecialAttack && sm.tipe == SpecialMove.Type.special)
                smove = sm;
            else if (!isSpecialAttack && isChargeAttack && sm.tipe == SpecialMove.Type.charge)
                smove = sm;
            else if (!isSpecialAttack && !isChargeAttack && sm.tipe == SpecialMove.Type.heavy)
                smove = sm;
        }

        if (smove != null)
        {
            // The form checks are independent. Each move has a single form value, so one handler
            // runs.
            if (smove.specialForm == SpecialMove.Form.ray)
            {
                specialAttackRay(smove);
            }

            if (smove.specialForm == SpecialMove.Form.shock)
            {
                specialAttackShock(smove);
            }

            if (smove.specialForm == SpecialMove.Form.cone)
            {
                specialAttackCone(smove);
            }

            // A castTime of zero becomes 1 s. The window is still measured from the startSpecial
            // set earlier, for example in endCharge.
            castSpecialDur = (smove.castTime == 0) ? (ObscuredFloat)1f : smove.castTime;
        }
    }

    private void specialAttackRay(SpecialMove sm)
    {
        string effectKey = string.Empty;
        GameObject curEffect = null;

        // The ray's effect is optional; the hit sweep below runs either way.
        if (sm.specialVFX.effect != null)
        {
            effectKey = sm.specialVFX.effect.name;
            curEffect = battleScript.getPooledEffect(effectKey);

            // The offset is the VFX adjustment plus distFromPlayer units along forward, so the
            // effect starts ahead of its anchor. Unlike the other handlers, the body can also be
            // the anchor here.
            Vector3 adjustment = sm.specialVFX.adjustment + transform.forward * (float)sm.distFromPlayer;
            GameObject bodyPart = null;

            if (sm.specialVFX.part == global::roboAnatomy.rhand)//rhand
            {
                bodyPart = roboAnatomy.rhand;
            }

            if (sm.specialVFX.part == global::roboAnatomy.lhand)//lhand
            {
                bodyPart = roboAnatomy.lhand;
            }

            if (sm.specialVFX.part == global::roboAnatomy.rfoot)//rleg
            {
                bodyPart = roboAnatomy.rfoot;
            }

            if (sm.specialVFX.part == global::roboAnatomy.lfoot)//lleg
            {
                bodyPart = roboAnatomy.lfoot;
            }

            if (sm.specialVFX.part == global::roboAnatomy.body)//body
            {
                bodyPart = roboAnatomy.body;
            }

            if (bodyPart != null)
            {
                curEffect.transform.position = bodyPart.transform.position + adjustment;
                // Sticky effects are parented so they move with their part or with the robot.
                if (sm.specialVFX.isSticky)
                {
                    curEffect.transform.SetParent(bodyPart.transform);
                }
            }
            else
            {
                curEffect.transform.position = transform.position + adjustment;
                if (sm.specialVFX.isSticky)
                {
                    curEffect.transform.SetParent(transform);
                }
            }

            // Effects that do not face forward get the robot's yaw minus 90 degrees.
            if (sm.isFacingForward)
            {
                curEffect.transform.eulerAngles = transform.eulerAngles;
            }
            else
            {
                curEffect.transform.eulerAngles = transform.eulerAngles - new Vector3(0, 90, 0);
            }

            // A positive lifetime overrides the particle's own duration.
            if (sm.specialVFX.lifetime > 0)
            {
                curEffect.GetComponent<ParticleObject>().StartParticleWithTime(sm.specialVFX.lifetime);
            }
            else
            {
                curEffect.GetComponent<ParticleObject>().StartParticle();
            }

        }

        //SpeedArea
        Vector3 ec = sm.specialAreaSize;
        ObscuredFloat ecs = ec.x * 3;
        if (transform.localScale.z < 0)
            ec *= -3;
        else
            ec *= 3;
        ec = Quaternion.Euler(0, transform.eulerAngles.y - 90, 0) * ec;

        //hit area
        ObscuredFloat currRange = sm.specialAreaSize.z <= 0 ? 3f : sm.specialAreaSize.z;
        // The ray sweeps a sphere of radius specialAreaSize.z, or 3 when that is not positive. It
        // starts distFromPlayer ahead of the body and travels forward by specialAreaSize.x.
        // Example: size (10, 0, 2) and dist 1 give radius 2, reaching about 13 ahead including the
        // radius.
        Vector3 point1 = roboAnatomy.body.transform.position + transform.forward * (float)sm.distFromPlayer;
        Vector3 direction = transform.TransformDirection(Vector3.forward);

        RaycastHit[] hits = Physics.SphereCastAll(point1, currRange, direction, sm.specialAreaSize.x);

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider != null)
            {
                if (hit.collider.GetComponent<RoboScript>() != null)
                {
                    if (hit.collider.GetComponent<RoboScript>().isEnemy ^ isEnemy)
                    {
                        // Every special hit uses flinch code 3, impact (3, 0) and no stun, and
                        // passes sm.damageDelay as the target's flinch delay.
                        hit.collider.GetComponent<RoboScript>().Flinched(transform.position, 3, new Vector2(3, 0), sm.damage, 0, sm.damageDelay);
                        if (sm.specialTargetVFX.effect != null)
                        {
                            GameObject curHit = battleScript.getPooledEffect(sm.specialTargetVFX.effect.name);
                            curHit.transform.position = hit.collider.transform.position + new Vector3(0, 0, -2);
                            curHit.GetComponent<ParticleObject>().StartParticle();
                        }
                    }
                }

                //collision hit enemy other than robot
                if (hit.collider.GetComponent<EnemyHealth>() != null)
                {
                    // Unlike HitEnemy, special moves damage EnemyHealth targets whichever side
                    // casts them, passing !isEnemy along.
                    hit.collider.GetComponent<EnemyHealth>().TakeDamage(sm.damage, Vector3.zero, sm.damageDelay, !isEnemy);
                }
            }
        }
    }

    void specialAttackShock(SpecialMove sm)
    {
        string effectKey = string.Empty;
        GameObject curEffect = null;

        // Shock always reads specialVFX.effect. Only hands and feet map to parts, and the
        // adjustment is added without rotation or a forward push.
        effectKey = sm.specialVFX.effect.name;
        curEffect = battleScript.getPooledEffect(effectKey);

        GameObject bodyPart = null;

        if (sm.specialVFX.part == global::roboAnatomy.rhand)//rhand
        {
            bodyPart = roboAnatomy.rhand;
        }

        if (sm.specialVFX.part == global::roboAnatomy.lhand)//lhand
        {
            bodyPart = roboAnatomy.lhand;
        }

        if (sm.specialVFX.part == global::roboAnatomy.rfoot)//rleg
        {
            bodyPart = roboAnatomy.rfoot;
        }

        if (sm.specialVFX.part == global::roboAnatomy.lfoot)//lleg
        {
            bodyPart = roboAnatomy.lfoot;
        }

        if (bodyPart != null)
        {
            curEffect.transform.position = bodyPart.transform.position + sm.specialVFX.adjustment;
        }
        else
        {
            curEffect.transform.position = transform.position + sm.specialVFX.adjustment;
        }

        if (sm.isFacingForward)
        {
            curEffect.transform.eulerAngles = transform.eulerAngles;
        }
        else
        {
            curEffect.transform.eulerAngles = transform.eulerAngles - new Vector3(0, 90, 0);
        }

        curEffect.GetComponent<ParticleObject>().StartParticle();

        //SpeedArea
        Vector3 ec = sm.specialAreaSize;

        //hit area
        ObscuredFloat currRange = sm.specialAreaSize.x;
        // The damage sweep runs only for positive damage: a sphere of radius specialAreaSize.x
        // centred distFromPlayer ahead of the root and moved 1 unit forward.
        if (sm.damage > 0)
        {
            RaycastHit[] hits = Physics.SphereCastAll(transform.position + transform.forward * (float)sm.distFromPlayer,
                currRange, transform.forward, 1f);

            foreach (RaycastHit hit in hits)
            {
                if (hit.collider != null)
                {
                    if (hit.collider.GetComponent<RoboScript>() != null)
                    {
                        if (hit.collider.GetComponent<RoboScript>().isEnemy ^ isEnemy)
                        {
                            Debug.Log("Robo Kena");
                            hit.collider.GetComponent<RoboScript>().Flinched(transform.position, 3, new Vector2(3, 0), sm.damage, 0, sm.damageDelay);
                            if (sm.specialTargetVFX.effect != null)
                            {
                                GameObject curHit = battleScript.getPooledEffect(sm.specialTargetVFX.effect.name);
                                curHit.transform.position = hit.collider.transform.position + new Vector3(0, 0, -2);
                                curHit.GetComponent<ParticleObject>().StartParticle();
                            }
                        }
                    }

                    //collision hit enemy other than robot
                    if (hit.collider.GetComponent<EnemyHealth>() != null)
                    {
                        hit.collider.GetComponent<EnemyHealth>().TakeDamage(sm.damage, Vector3.zero, sm.damageDelay, !isEnemy);
                    }
                }
            }
        }

        // The heal adds a percentage of maximum HP and is capped. Example: healPct 25 on HP 2000
        // with 1800 left gives 2300, which is capped to 2000.
        if (sm.healPct > 0)//heal
        {
            HPrem = HPrem + (sm.healPct / 100f * HP);
            HPrem = (HPrem > HP) ? HP : HPrem;
        }

        // Invulnerability lasts the whole seconds of invincibleTime, rounded down, so 2.7 gives 2.
        // No item flag is passed, so SetPU also calls CollectPU.
        if (sm.invincibleTime > 0)
        {
            SetPU(PowerUpType.invul, Mathf.FloorToInt(sm.invincibleTime));
        }
    }

    void specialAttackCone(SpecialMove sm)
    {
        string effectKey = string.Empty;
        GameObject curEffect = null;

        effectKey = sm.specialVFX.effect.name;
        curEffect = battleScript.getPooledEffect(effectKey);

        // As in shock, the adjustment is used without rotation, and only hands and feet map to
        // parts.
        Vector3 adjustment = sm.specialVFX.adjustment;
        GameObject bodyPart = null;

        if (sm.specialVFX.part == global::roboAnatomy.rhand)//rhand
        {
            bodyPart = roboAnatomy.rhand;
        }

        if (sm.specialVFX.part == global::roboAnatomy.lhand)//lhand
        {
            bodyPart = roboAnatomy.lhand;
        }

        if (sm.specialVFX.part == global::roboAnatomy.rfoot)//rleg
        {
            bodyPart = roboAnatomy.rfoot;
        }

        if (sm.specialVFX.part == global::roboAnatomy.lfoot)//lleg
        {
            bodyPart = roboAnatomy.lfoot;
        }

        if (bodyPart != null)
        {
            curEffect.transform.position = bodyPart.transform.position + adjustment;
        }
        else
        {
            curEffect.transform.position = transform.position + adjustment;
        }

        if (sm.isFacingForward)
        {
            curEffect.transform.eulerAngles = transform.eulerAngles;
        }
        else
        {
            curEffect.transform.eulerAngles = transform.eulerAngles - new Vector3(0, 90, 0);
        }

        curEffect.GetComponent<ParticleObject>().StartParticle();

        //SpeedArea
        Vector3 ec = sm.specialAreaSize;
        ObscuredFloat ecs = ec.x * 3;
        if (transform.localScale.z < 0)
            ec *= -3;
        else
            ec *= 3;
        ec = Quaternion.Euler(0, transform.eulerAngles.y - 90, 0) * ec;

        //hit area
        ObscuredFloat currRange = sm.specialAreaSize.x;
        Vector3 point1 = roboAnatomy.body.transform.position + transform.forward * (float)sm.distFromPlayer;
        Vector3 direction = transform.TransformDirection(Vector3.forward);

        // The sweep uses specialAreaSize.x as both radius and travel distance, starting
        // distFromPlayer ahead of the body; the cone test below trims the hits.
        RaycastHit[] hits = Physics.SphereCastAll(point1, currRange, direction, sm.specialAreaSize.x);

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider != null)
            {
                if (hit.collider.GetComponent<RoboScript>() != null)
                {
                    if (hit.collider.GetComponent<RoboScript>().isEnemy ^ isEnemy)
                    {
                        // Cone test on the XZ plane measured from point1: the target's bearing
                        // against the robot's heading, in degrees against coneDegree. Targets
                        // within distFromPlayer of the robot are excluded.
                        ObscuredFloat angle = Mathf.Atan2(hit.transform.position.x - point1.x, hit.transform.position.z - point1.z) * Mathf.Rad2Deg;
                        // Example: a target straight along +x from point1 gives atan2(1, 0) = 90.
                        // With the robot's yaw at 60, DeltaAngle gives 30, which passes a
                        // coneDegree of 45.
                        angle = Mathf.DeltaAngle(transform.eulerAngles.y, angle);

                        if (Mathf.Abs(angle) < sm.coneDegree && Vector3.Distance(transform.position, hit.collider.transform.position) > sm.distFromPlayer)
                        {
                            hit.collider.GetComponent<RoboScript>().Flinched(transform.position, 3, new Vector2(3, 0),
                                sm.damage, 0, sm.damageDelay);
                            if (sm.specialTargetVFX.effect != null)
                            {
                                GameObject curHit = battleScript.getPooledEffect(sm.specialTargetVFX.effect.name);
                                curHit.transform.position = hit.collider.transform.position + new Vector3(0, 0, -2);
                                curHit.GetComponent<ParticleObject>().StartParticle();
                            }
                        }
                    }
                }

                //collision hit enemy other than robot
                if (hit.collider.GetComponent<EnemyHealth>() != null)
                {
                    // Non-robot targets go through the same angle and distance test before they
                    // take damage.
                    ObscuredFloat angle = Mathf.Atan2(hit.transform.position.x - point1.x, hit.transform.position.z - point1.z) * Mathf.Rad2Deg;
                    angle = Mathf.DeltaAngle(transform.eulerAngles.y, angle);

                    if (Mathf.Abs(angle) < sm.coneDegree && Vector3.Distance(transform.position, hit.collider.transform.position) > sm.distFromPlayer)
                    {
                        hit.collider.GetComponent<EnemyHealth>().TakeDamage(sm.damage, Vector3.zero, sm.damageDelay, !isEnemy);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays only when both the clip and the source exist.
    /// </summary>
    public void Step()
    {
        if (stepClip != null && audioSource != null)
        {
            audioSource.clip = stepClip;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Prepares a robot for reuse: refills HPrem, clears death in the animator, restarts the agent
    /// and clears its path, and turns the box collider back on.
    /// </summary>
    public void Reset()
    {
        HPrem = HP;
        isDead = false;
        GetComponent<Animator>().SetBool("isDead", false);
        GetComponent<NavMeshAgent>().enabled = false;
        GetComponent<NavMeshAgent>().enabled = true;

        GetComponent<NavMeshAgent>().ResetPath();

        GetComponent<BoxCollider>().enabled = true;
    }

    public void Dead()
    {
        // destroyEffectID indexes the controller's destroy effects. The effect is placed at
        // destroyEffectAdj rotated into the robot's frame.
        GameObject curObj = battleScript.getPooledEffect(battleScript.destroyEffects[destroyEffectID].name);
        if (curObj != null)
        {
            curObj.transform.position = transform.position + transform.rotation * destroyEffectAdj;
            curObj.GetComponent<ParticleObject>().StartParticle();
        }

        // A dead enemy reports the kill, leaves the enemies list so TakeAim skips it, counts
        // toward achievements and returns to the pool after 0.5 s. It also drops 5 + 3 + 1 = 9
        // coins within 3 units on x and z, 0.5 above the root.
        if (isEnemy)
        {
            battleScript.HitEnemy(true, true);
            battleScript.enemies.Remove(gameObject);
            battleScript.achievementMgr.AddProgress(Achievement.AchievType.mob, gameObject);
            Invoke("BackToPool", 0.5f);
            for (int i = 0; i < 5; i++)
            {
                GameObject cObj = battleScript.getPooledEffect(battleScript.smallCoin.name, false);
                Vector3 pos = new Vector3(
                    transform.position.x + Random.Range(-3f, 3f),
                    transform.position.y + 0.5f,
                    transform.position.z + Random.Range(-3f, 3f));
                cObj.transform.position = pos;
            }
            for (int i = 0; i < 3; i++)
            {
                GameObject cObj = battleScript.getPooledEffect(battleScript.smallCoin.name, false);
                Vector3 pos = new Vector3(
                    transform.position.x + Random.Range(-3f, 3f),
                    transform.position.y + 0.5f,
                    transform.position.z + Random.Range(-3f, 3f));
                cObj.transform.position = pos;
            }
            for (int i = 0; i < 1; i++)
            {
                GameObject cObj = battleScript.getPooledEffect(battleScript.smallCoin.name, false);
                Vector3 pos = new Vector3(
                    transform.position.x + Random.Range(-3f, 3f),
                    transform.position.y + 0.5f,
                    transform.position.z + Random.Range(-3f, 3f));
                cObj.transform.position = pos;
            }

        }
        else
        {
            // The player gets a 1 s pause before the controller's game over.
            Invoke("CallGameOver", 1f);
        }
    }

    private void CallGameOver()
    {
        battleScript.GameOver();
    }

    /// <summary>
    /// Finds the object named Spawner on every call and hands this robot to its EnemyPool.
    /// </summary>
    public void BackToPool()
    {
        GameObject.Find("Spawner").GetComponent<EnemyPool>().PoolObject(this.gameObject);
    }

    /// <summary>
    /// Ids outside the voices array are ignored.
    /// </summary>
    public void PlayVoice(int id)
    {
        if (id >= 0 && id < voices.Length)
        {
            audioSource.clip = voices[id];
            audioSource.Play();
        }
    }

    /// <summary>
    /// A short lunge: forward velocity of dist times 20 for 0.1 s, so dist 0.5 gives 10 units per
    /// second. It is skipped during another dash, and while attack is held with auto-aim on.
    /// </summary>
    public void SmallDash(float dist)
    {
        if (isDash == false)
        {
            if (!battleScript.isAutoFind || !isBtnAttackDown)
            {
                GetComponent<NavMeshAgent>().ResetPath();
                isDash = true;
                GetComponent<NavMeshAgent>().velocity = transform.forward * dist * 20f;
                Invoke("EndDash", 0.1f);
            }
        }
    }
    /// <summary>
    /// Clears the path and sets a forward velocity of dashDist times 15 for 0.2 s; with dashDist 5,
    /// that is 75 units per second. LateUpdate leaves the velocity alone until EndDash.
    /// </summary>
    public void Dash()
    {
        Debug.Log("RoboDash");
        if (isDash == false)
        {
            GetComponent<NavMeshAgent>().ResetPath();
            Vector3 des = transform.position + transform.forward * dashDist * 3f;
            NavMeshHit hit;
            if (GetComponent<NavMeshAgent>().Raycast(des, out hit) == false)
            {
                des = hit.position;
            }
            isDash = true;
            GetComponent<NavMeshAgent>().velocity = transform.forward * dashDist * 15f;
            Invoke("EndDash", 0.2f);
        }
    }

    /// <summary>
    /// Restores the agent after either dash: clears the path, sets high-quality avoidance, speed
    /// defSpd and acceleration defAcl, then lets LateUpdate steer again.
    /// </summary>
    private void EndDash()
    {
        isDash = false;
        GetComponent<NavMeshAgent>().ResetPath();
        GetComponent<NavMeshAgent>().obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        GetComponent<NavMeshAgent>().speed = defSpd;
        GetComponent<NavMeshAgent>().acceleration = defAcl;
    }

    public void SetShootSource(int id)
    {
        this.shootSource = id;
    }

    /// <summary>
    /// Base run speed and acceleration written to the agent by EndDash; LateUpdate also scales
    /// defSpd into velocity.
    /// </summary>
    public ObscuredFloat defSpd;
    public ObscuredFloat defAcl;

    public GameObject DDEffect, HasteEffect, invulEffect;
    /// <summary>
    /// Remaining seconds counted down in Update for display; SetPU compares new durations against
    /// them.
    /// </summary>
    public ObscuredFloat ddTime, hasteTime, invulTime;

    /// <summary>
    /// Items skip CollectPU. For a timed type, a new power-up starts its timer. One already running
    /// is extended only when the new duration is longer than the time remaining, and its wear-off
    /// is rescheduled. Example: haste with 3 s left and a new 5 s resets to 5; a new 2 s is
    /// ignored.
    /// </summary>
    public void SetPU(PowerUpType tipe, int dur, bool isItem = false)
    {
        if (!isItem)
        {
            battleScript.CollectPU();
        }

        if (tipe == PowerUpType.doubleDamage)
        {
            if (!isDD)
            {
                isDD = true;
                ddTime = dur;
                Invoke("PUDDWoreOff", dur);
            }
            else
            {
                if (ddTime < dur)
                {
                    ddTime = dur;
                    CancelInvoke("PUDDWoreOff");
                    Invoke("PUDDWoreOff", dur);
                }
            }
        }

        // Health adds a flat 400, capped at HP, and ignores dur.
        if (tipe == PowerUpType.health)
        {
            HPrem += 400;
            if (HPrem > HP)
                HPrem = HP;
        }

        if (tipe == PowerUpType.haste)
        {
            if (!isHaste)
            {
                isHaste = true;
                hasteTime = dur;
                Invoke("PUHasteWoreOff", dur);
            }
            else
            {
                if (hasteTime < dur)
                {
                    hasteTime = dur;
                    CancelInvoke("PUHasteWoreOff");
                    Invoke("PUHasteWoreOff", dur);
                }
            }
        }

        if (tipe == PowerUpType.invul)
        {
            if (!isInvul)
            {
                isInvul = true;
                invulTime = dur;
                Invoke("PUInvulWoreOff", dur);
            }
            else
            {
                if (invulTime < dur)
                {
                    invulTime = dur;
                    CancelInvoke("PUInvulWoreOff");
                    Invoke("PUInvulWoreOff", dur);
                }
            }
        }
    }

    /// <summary>
    /// Wear-off callbacks scheduled by SetPU; only the flag changes, and the display timer keeps
    /// its last count.
    /// </summary>
    void PUDDWoreOff()
    {
        isDD = false;
    }
    void PUHasteWoreOff()
    {
        isHaste = false;
    }
    void PUInvulWoreOff()
    {
        isInvul = false;
    }

    /// <summary>
    /// Returns the nearest living target in the controller's enemies list. EnemyHealth objects
    /// count unless dead; otherwise other RoboScript robots count unless dead, and entries with
    /// neither are skipped. Returns null when auto-aim is off or nothing qualifies.
    /// </summary>
    private GameObject TakeAim()
    {

        if (battleScript.isAutoFind)
        {
            ObscuredFloat minDistance = float.MaxValue;
            GameObject target = null;

            foreach (GameObject enemy in battleScript.enemies)
            {
                if (enemy.GetComponent<EnemyHealth>() != null)
                {
                    if (enemy.GetComponent<EnemyHealth>().isDead)
                        continue;

                    if (minDistance > Vector3.Distance(transform.position, enemy.transform.position))
                    {
                        minDistance = Vector3.Distance(transform.position, enemy.transform.position);
                        target = enemy;
                    }
                }
                else if (enemy.GetComponent<RoboScript>())
                {
                    if (enemy != gameObject && !enemy.GetComponent<RoboScript>().isDead)
                    {
                        if (minDistance > Vector3.Distance(transform.position, enemy.transform.position))
                        {
                            minDistance = Vector3.Distance(transform.position, enemy.transform.position);
                            target = enemy;

                        }
                    }
                }
            }

            return target;
        }
        return null;
    }

    /// <summary>
    /// The seat's first child is the pilot; an empty seat gives null.
    /// </summary>
    public GameObject GetPilot()
    {
        if (roboAnatomy.seat.transform.childCount > 0)
        {
            return roboAnatomy.seat.transform.GetChild(0).gameObject;
        }
        return null;
    }

    /// <summary>
    /// Only the first child of each hand is deactivated, and only when the hand has one.
    /// </summary>
    public void HideWeapon()
    {
        if (roboAnatomy.lhand.transform.childCount > 0)
        {
            roboAnatomy.lhand.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (roboAnatomy.rhand.transform.childCount > 0)
        {
            roboAnatomy.rhand.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
