/*
 * Runs one networked robot fighter in a LAN battle. Start wires it to the scene's
 * LANBattleSceneControl and move set, and AddStat scales its stats. Each frame, Update drives the
 * HUD photo and three-tier charge bar for the player's robot, or a screen-edge indicator for an
 * enemy, and regenerates shield. Releasing a charge picks an up, charge or special attack by hold
 * time, while HitEnemy walks through the current Move's hits with sphere or capsule casts.
 * Flinched spends shield or HP and schedules animation callbacks with Invoke. Movement goes
 * MoveForward → CmdMove (server) → RpcMoveForward (clients), and LateUpdate turns the animator's
 * speed into NavMeshAgent velocity.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class LANRoboScript :  NetworkBehaviour{

    private  Moveset moveSet;

    public Material[] materials;
    public LANBattleSceneControl battleScript;
	public ObscuredFloat attackDist;
	public ObscuredFloat castDist;
    public Rigidbody rigidBody;
    public ObscuredInt destroyEffectID;
    public Vector3 destroyEffectAdj;
    public ObscuredBool isPilotSeen;
	public GameObject Pilot;
    public ObscuredBool isBot;

    /// <summary>
    /// Bonus stats last passed to AddStat.
    /// </summary>
    RoboStat addStat;

    public ObscuredBool isDead = false;
    /// <summary>
    /// Charge thresholds in seconds from startCharge. Releasing before chargeTime1 gives UpAttack,
    /// before chargeTime2 gives ChargeAttack, and later gives a special. With the defaults 2 and 4,
    /// a 3 s hold gives ChargeAttack.
    /// </summary>
    public ObscuredFloat chargeTime1 = 2;
    public ObscuredFloat chargeTime2 = 4;
    public ObscuredBool isActive = false;

    /// <summary>
    /// HP is the maximum; HPrem is what remains. shield and shieldRem follow the same pattern,
    /// counted in whole hits.
    /// </summary>
    public  ObscuredFloat HP;
    public  ObscuredFloat HPrem;
	public ObscuredBool isEnemy = false;
    public  ObscuredInt shield = 0;
    public  ObscuredInt shieldRem;
    public  ObscuredFloat point = 100;
    public  ObscuredInt isMoving = 0;
    public  ObscuredFloat speed = 1f;
    public ObscuredFloat dashDist = 5;
    public EnemySize size = EnemySize.med;

    /// <summary>
    /// Time.time of the last Flinched call; Update holds shield regeneration off for 3 s after it.
    /// </summary>
    ObscuredFloat lastHitTime;
    public ObscuredInt baseDamage;
    public ObscuredInt heavyDamage;
    public ObscuredInt chargeDamage;
    public ObscuredInt specialDamage;

    ObscuredFloat shieldRechargeTime = 0;
    ObscuredFloat animAttackTime = 0;
    /// <summary>
    /// Slot in battleScript.bIndicator held by this enemy; -1 means no slot is held.
    /// </summary>
    ObscuredInt indicatorIdx = -1;
    ObscuredBool isHeavyAttack = false;
    /// <summary>
    /// Index into mo.Hits. PrepareAttack sets it to -1 so the first HitEnemy increment lands on 0.
    /// </summary>
    ObscuredInt currHit = 0;
    ObscuredBool isBtnAttackDown = false;
    ObscuredBool isCharging = false;
    /// <summary>
    /// Time.time when charging began. Flinched and UnStun also reset it.
    /// </summary>
    ObscuredFloat chargeTime = 0;
    ObscuredFloat startSpecial = 0;
    ObscuredFloat castSpecialDur = 1;
    
    public ObscuredBool isStun = false;
    /// <summary>
    /// Starts in the past so that the hurt photo test in Update, Time.time - flinchTime &lt; 1, is
    /// false at launch.
    /// </summary>
    public ObscuredFloat flinchTime = -5;
    ObscuredFloat impact = 0;
    ObscuredBool isDef = false;
    ObscuredBool lompat = false;
    ObscuredFloat speedY = 0;
    ObscuredFloat dirX = 1;
    ObscuredFloat dirY = 0;
    ObscuredBool isRunEnabled = true;
    ObscuredBool isSpecialAttack = false;
    ObscuredBool isChargeAttack = false;
    public ObscuredBool isDash = false;
    
    int shootSource = 2;

    ObscuredFloat startTime, currXPos, z;

    public GameObject normalCharge, specialCharge, explodeCharge;
    GameObject nCharge, sCharge, eCharge1, eCharge2;
    Animator animator;

	public ParticleSystem[] chargeAOE;

    public RoboAnatomy roboAnatomy;

    public GameObject moncongPistol;

    Vector3 from, to;


    public RoboProjectileType[] projectiles;
    public SpecialMove[] specials;

    private AudioSource audioSource;
    public AudioClip[] voices;
    public AudioClip stepClip;

    public ObscuredBool isDD = false;
    public ObscuredBool isHaste = false;
    public ObscuredBool isInvul = false;

    GameObject shadow;

    /// <summary>
    /// One-shot latches so each charge tier's pop-in tween plays once per charge; Update clears
    /// them when not charging.
    /// </summary>
    ObscuredBool isCharge1, isCharge2, isCharge3;
    /// <summary>
    /// Move loaded by PrepareAttack; HitEnemy does nothing while it is null.
    /// </summary>
    Move mo;
    /// <summary>
    /// Base run speed, read from RoboScript in Start and raised by AddStat. LateUpdate and EndDash
    /// use it.
    /// </summary>
    public ObscuredFloat defSpd;
    public ObscuredFloat defAcl;
    public GameObject DDEffect, HasteEffect, invulEffect;
    GameObject shieldObj, flinchObj;
    Vector3 lastPosition;
	public ObscuredBool isUp, isDown;
    public ObscuredFloat ddTime, hasteTime, invulTime;
    ObscuredBool isgrounded;

    // Use this for initialization
    void Start () {
		defSpd = GetComponent<RoboScript> ().defSpd;

        // Assumes a scene object named "ControlScript" carrying LANBattleSceneControl.
        battleScript = GameObject.Find ("ControlScript").GetComponent<LANBattleSceneControl>();
        moveSet = battleScript.moveset;

        // The shadow must be child 2 in the hierarchy; Update moves it under child 0.
        shadow = transform.GetChild(2).gameObject;
        isDash = false;
        // Turning the agent off and on makes it re-register with the NavMesh at its current
        // position; Reset does the same.
        GetComponent<NavMeshAgent>().enabled = false;
        GetComponent<NavMeshAgent>().enabled = true;
        audioSource = GetComponent<AudioSource>();
        roboAnatomy = new RoboAnatomy(gameObject);
        animator = gameObject.GetComponent<Animator>();
        animator.speed = 1f;
        roboAnatomy = new RoboAnatomy(gameObject);

        MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer m in mr)
        {
            m.material.renderQueue = 2002;
        }

        // Fill remaining HP and shield to the maximum. AddStat repeats this after it raises the
        // maximums.
        HPrem = HP;
        shieldRem = shield;
        z = transform.localScale.z;
        // Bots are steered by RoboAI; others turn it off if present. LateUpdate also skips
        // velocity for bots.
        if (isBot)
        {
            GetComponent<RoboAI>().enabled = true;
        }
        else if (GetComponent<RoboAI>() != null)
        {
            GetComponent<RoboAI>().enabled = false;
        }
	}


    /// <summary>
    /// Adds bonuses on top of the current values, so a second call stacks again. hp adds 400 per
    /// point and spd adds 0.3. atk raises base, charge and special damage by 20% per point,
    /// truncated to int; heavyDamage is left as is. Example: atk 2 with baseDamage 100 gives 100 +
    /// (int)(0.4 * 100) = 140.
    /// </summary>
    public void AddStat(RoboStat addStat)
    {
        this.addStat = addStat;
        HP += addStat.hp * 400;
        defSpd += addStat.spd * 0.3f;
        shield += addStat.sld;
        baseDamage += (int)(addStat.atk * 20 / 100f * baseDamage);
        chargeDamage += (int)(addStat.atk * 20 / 100f * chargeDamage);
        specialDamage += (int)(addStat.atk * 20 / 100f * specialDamage);

        HPrem = HP;
        shieldRem = shield;        
        // skinUsed must be a valid index into materials. The skin is applied to the
        // SkinnedMeshRenderer on child 1.
        transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material = materials[addStat.skinUsed];
        foreach(SpecialMove s in specials)
        {
            // Each special move gains 40 damage per atk point.
            s.damage += (float)addStat.atk * 40;
        }
    }

	// Update is called once per frame
	void Update () {
        animator.SetBool("isDead", isDead);
        // The power-up timers run down, so SetPU compares a pickup with the time left.
        if (isDD) ddTime -= Time.deltaTime;
        if (isHaste) hasteTime -= Time.deltaTime;
        if (isInvul) invulTime -= Time.deltaTime;
		
        // The player's robot drives the HUD; an enemy that is alive drives its indicator, and a
        // dead enemy releases it.
        if (!isEnemy) {
			// Photo 1 shows while attacking or charging and stamps animAttackTime. The hurt photo
			// 2 shows within 1 s of a hit, but only once 0.5 s have passed since that stamp. The
			// bool asks for the low-HP variant below 500.
			if (isBtnAttackDown || isCharging) {
				battleScript.ChangePhoto (1, (float)HPrem < 500);
                animAttackTime = Time.time;
			}
			else if (Time.time - flinchTime < 1 && Time.time - animAttackTime > 0.5f) {
				battleScript.ChangePhoto (2, (float)HPrem < 500);
			}
			else {
				battleScript.ChangePhoto (0, (float)HPrem < 500);
			}
            // Bar children: 0 holds the fill image, and 1 to 3 are the tier markers.
            GameObject bar = battleScript.pnlChargeBar;
            if(isCharging)
            {
                bar.SetActive(true);
                // Tiers by elapsed charge time. At or above chargeTime2 the bar is full. Between
                // the thresholds it refills over the second window, so with 2 and 4 an elapsed 3
                // gives (3-2)/(4-2) = 0.5. Below chargeTime1 it fills over the first window, so
                // elapsed 1 gives 0.5.
                if (Time.time - chargeTime >= chargeTime2)
                {
                    battleScript.ChargeAudio2();
                    if (!isCharge3)
                    {
                        isCharge3 = true;

                        GameObject elem1 = bar.transform.GetChild(3).gameObject;
                        // Pops the marker in over 0.2 s: alpha 0 to 100 and scale 4 to 1, through
                        // SetAlpha and SetScale on the marker itself.
                        iTween.ValueTo(elem1, iTween.Hash("from", 0, "to", 100, "time", 0.2f, "onupdate", "SetAlpha", "onupdatetarget", elem1));
                        iTween.ValueTo(elem1, iTween.Hash("from", new Vector3(4, 4, 1), "to", new Vector3(1, 1, 1), "time", 0.2f, "onupdate", "SetScale", "onupdatetarget", elem1));
                    }
                    // chargeAOE needs at least three entries. The inequality checks let several
                    // tiers share one ParticleSystem without stopping the one just started.
                    if (!chargeAOE[2].isPlaying)
                    {
                        chargeAOE[2].Play();
                        if (chargeAOE[0] != chargeAOE[2])
                        { chargeAOE[0].Stop(); chargeAOE[0].Clear(); }
                        if (chargeAOE[1] != chargeAOE[2])
                        { chargeAOE[1].Stop(); chargeAOE[1].Clear(); }
                    }
                    bar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = (1);
                }
                else if (Time.time - chargeTime >= chargeTime1)
                {
                    battleScript.ChargeAudio1();
                    // Marker 3 belongs to the top tier, so it is hidden while in tier 2.
                    bar.transform.GetChild(3).GetComponent<CanvasGroup>().alpha = 0;
                    if (!chargeAOE[1].isPlaying)
                    {
                        chargeAOE[1].Play();
                        if (chargeAOE[1] != chargeAOE[0])
                        { chargeAOE[0].Stop(); chargeAOE[0].Clear(); }
                        if (chargeAOE[1] != chargeAOE[2])
                        { chargeAOE[2].Stop(); chargeAOE[2].Clear(); }
                    }
                    if (!isCharge2)
                    {
                        isCharge2 = true;

                        GameObject elem1 = bar.transform.GetChild(2).gameObject;
                        iTween.ValueTo(elem1, iTween.Hash("from", 0, "to", 100, "time", 0.2f, "onupdate", "SetAlpha", "onupdatetarget", elem1));
                        iTween.ValueTo(elem1, iTween.Hash("from", new Vector3(4, 4, 1), "to", new Vector3(1, 1, 1), "time", 0.2f, "onupdate", "SetScale", "onupdatetarget", elem1));
                    }
                    bar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = ((Time.time - chargeTime - chargeTime1) / (chargeTime2 - chargeTime1));
                }
                else
                {
                    battleScript.ChargeAudio1();
                    if (!chargeAOE[0].isPlaying)
                    {
                        chargeAOE[0].Play();
                        if (chargeAOE[0] != chargeAOE[1])
                        { chargeAOE[1].Stop(); chargeAOE[1].Clear(); }
                        if (chargeAOE[0] != chargeAOE[2])
                        { chargeAOE[2].Stop(); chargeAOE[2].Clear(); }
                    }
                    if (!isCharge1)
                    {
                        isCharge1 = true;
                        GameObject elem1 = bar.transform.GetChild(1).gameObject;
                        iTween.ValueTo(elem1, iTween.Hash("from", 0, "to", 100, "time", 0.2f, "onupdate", "SetAlpha", "onupdatetarget", elem1));
                        iTween.ValueTo(elem1, iTween.Hash("from", new Vector3(4, 4, 1), "to", new Vector3(1, 1, 1), "time", 0.2f, "onupdate", "SetScale", "onupdatetarget", elem1));
                    }
                    // In tier 1, markers 2 and 3 are hidden.
                    bar.transform.GetChild(2).GetComponent<CanvasGroup>().alpha = 0;
                    bar.transform.GetChild(3).GetComponent<CanvasGroup>().alpha = 0;

                    bar.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = ((Time.time - chargeTime) / chargeTime1);
                }
            }
            else
            {
                battleScript.StopChargeAudio();
                // Clearing the latches lets the next charge replay each tier's pop-in.
                isCharge1 = isCharge2 = isCharge3 = false;
                bar.SetActive(false);
            }

        } else if (!isDead) {
			bool offscreen = false;
			// Viewport coordinates (0 to 1) are mapped into indicator-panel space centred on zero.
			// Example: x 0.75 with panel width 800 gives 600 - 400 = 200. The enemy counts as
			// offscreen on or past any half-size edge.
			Vector2 screenPos = battleScript.myCamera.GetComponent<Camera> ().WorldToViewportPoint (this.transform.position);
			Vector2 WorldObject_ScreenPosition = new Vector2 (
				                                     ((screenPos.x * battleScript.indicatorPanel.sizeDelta.x) - (battleScript.indicatorPanel.sizeDelta.x * 0.5f)),
				                                     ((screenPos.y * battleScript.indicatorPanel.sizeDelta.y) - (battleScript.indicatorPanel.sizeDelta.y * 0.5f)));
			if (WorldObject_ScreenPosition.x <= -battleScript.indicatorPanel.sizeDelta.x * 0.5f ||
			    WorldObject_ScreenPosition.y <= -battleScript.indicatorPanel.sizeDelta.y * 0.5f ||
			    WorldObject_ScreenPosition.x >= battleScript.indicatorPanel.sizeDelta.x * 0.5f ||
			    WorldObject_ScreenPosition.y >= battleScript.indicatorPanel.sizeDelta.y * 0.5f) {
				offscreen = true;
			}
			
			// A negative result from GetIndicatorIdx leaves the index below zero, so the request
			// repeats next frame.
			if (indicatorIdx < 0) {
				indicatorIdx = battleScript.bIndicator.GetIndicatorIdx ();
			}
			
			if (indicatorIdx >= 0) {
				battleScript.bIndicator.SetIndicatorPos (this.gameObject, HP, HPrem, indicatorIdx, offscreen);
			}
		} else {
			if (indicatorIdx >= 0) {
				battleScript.bIndicator.ResetIndicator (indicatorIdx);
				indicatorIdx = -1;
			}
		}

		// Regenerates one shield point every 2 s once 3 s have passed without a hit, up to shield.
		// Example: a hit at t = 10 allows the first point after t = 13 and the next at least 2 s
		// later.
		if (Time.time - lastHitTime > 3 && Time.time - shieldRechargeTime > 2 && shieldRem < shield) {
			shieldRem++;
			shieldRechargeTime = Time.time;
		}

		if (shadow != null) {
			// The shadow follows child 0 horizontally but stays at the root's height.
			Vector3 positionForShadow = transform.GetChild (0).position;
			positionForShadow.y = transform.position.y;
			shadow.transform.position = positionForShadow;
		}
    }

    /// <summary>
    /// Clearing isHeavyAttack makes HitEnemy use baseDamage.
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
	/// The heavy flag makes HitEnemy use heavyDamage. Clearing the special and charge flags makes
	/// specialAttack pick the heavy-type SpecialMove.
	/// </summary>
	public void UpAttack() {
        isHeavyAttack = true;
        isSpecialAttack = false;
        isChargeAttack = false;
		animator.SetTrigger ("upattack");
	}

    /// <summary>
    /// Shares the "attack" trigger, but the charge flag makes specialAttack pick the charge-type
    /// SpecialMove.
    /// </summary>
    public void ChargeAttack()
    {
        isSpecialAttack = false;
        isChargeAttack = true;
        animator.SetTrigger("attack");
    }

    /// <summary>
    /// Must run before the move's hits land so HitEnemy has a Move and starts from its first hit.
    /// </summary>
    public void PrepareAttack(string moveCode) {
        Stop();
        mo = moveSet.getMoveByCode(moveCode);
        currHit = -1;
    }

    /// <summary>
    /// While isBtnAttackDown is set, LateUpdate halves run speed and SmallDash is refused.
    /// </summary>
    public void startAttack(){
        isHeavyAttack = false;
        isBtnAttackDown = true;
        animator.ResetTrigger("attack");
        animator.SetBool("isAttack", true);
    }

    public void endAttack(){
        isBtnAttackDown = false;
        animator.ResetTrigger("attack");
        // Delaying the isAttack reset by 0.5 s means a new startAttack within that window keeps
        // the attack animation running, because endAttack2 then sees the button down.
        Invoke("endAttack2", 0.5f);
    }

    public void endAttack2() {
		if(!isBtnAttackDown)
        	animator.SetBool("isAttack", false);
    }

    /// <summary>
    /// Records the start time used for tier selection and the charge bar, and halts movement.
    /// </summary>
    public void startCharge(){
		isCharging = true;
        isSpecialAttack = isChargeAttack = false;
        chargeTime = Time.time;
        animator.SetBool("isCharging", true);
        Stop();
    }

    public void endCharge(){
		// Flinched clears isCharging on a hit, so releasing after being hit does nothing here.
		if (!isCharging)
			return;
        isCharging = false;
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
        // Example with defaults 2 and 4: releasing after 1 s gives UpAttack, after 3 s
        // ChargeAttack, after 5 s doSpecialAttack.
        if (Time.time - chargeTime < chargeTime1)
        {
            UpAttack();
        }
        else if (Time.time - chargeTime < chargeTime2)
        {
            ChargeAttack();
        }
        else
        {
            doSpecialAttack();
        }
        startSpecial = Time.time;
		animator.SetBool ("isCharging", false);
    }

    public void HitEnemy(){
        // Damage is chosen before the null check; double damage doubles it, so heavyDamage 150
        // becomes 300.
        ObscuredInt damage = isHeavyAttack ? heavyDamage : baseDamage;
        if (isDD)
            damage *= 2;

		if(mo == null)
			return;
		currHit++;
		ObscuredInt rayDist = isEnemy ? 5 : 3;
		// Wrapping past the last hit makes a move's hits cycle from the start.
		if (currHit >= mo.Hits.Length) {
			currHit = 0;
		}
		// An area hit is a sphere of radius Dir.x * rayDist swept only 0.1 forward, so it acts
		// like an overlap around the body. Dir.x 1.2 on a player gives radius 3.6.
		if (mo.Hits [currHit].isArea) {
            foreach (RaycastHit hit in Physics.SphereCastAll(roboAnatomy.body.transform.position, mo.Hits [currHit].Dir.x * rayDist, transform.forward, 0.1f)) {
				if (hit.collider != null) {
                    // The XOR hits only robots on the other side. EnemyHealth targets take damage
                    // only from non-enemy robots.
                    if (hit.collider.GetComponent<RoboScript>() != null && hit.collider.GetComponent<RoboScript>().isEnemy ^ isEnemy)
                        hit.collider.GetComponent<RoboScript>().Flinched(transform.position, mo.Hits[currHit].Flinch, mo.Hits[currHit].Impact, damage, mo.Hits[currHit].stun);
                    if (hit.collider.GetComponent<EnemyHealth>() != null && !isEnemy)
                        hit.collider.GetComponent<EnemyHealth>().TakeDamage(damage, Vector3.zero, 0f, !isEnemy);
				}
			}
		} else {
			// The capsule runs from one unit ahead of the body back to the body, with radius Dir.z
			// * rayDist (1 * rayDist when Dir.z ≤ 0), and is swept forward Dir.x * rayDist. Dir
			// (2, _, 0) on a player gives radius 3 and sweep 6.
			Vector3 point = roboAnatomy.body.transform.position + roboAnatomy.body.transform.rotation * new Vector3 (0, 0, 1);
            ObscuredFloat radDist = (mo.Hits[currHit].Dir.z > 0 ? mo.Hits[currHit].Dir.z : 1) * rayDist;
            foreach (RaycastHit hit in Physics.CapsuleCastAll (point, roboAnatomy.body.transform.position, radDist, transform.forward, mo.Hits [currHit].Dir.x * rayDist)) {
				if (hit.collider != null) {
                    if (hit.collider.GetComponent<RoboScript>() != null && hit.collider.GetComponent<RoboScript>().isEnemy ^ isEnemy)
                        hit.collider.GetComponent<RoboScript>().Flinched(transform.position, mo.Hits[currHit].Flinch, mo.Hits[currHit].Impact, damage, mo.Hits[currHit].stun);
                    if (hit.collider.GetComponent<EnemyHealth>() != null && !isEnemy)
                        hit.collider.GetComponent<EnemyHealth>().TakeDamage(damage, Vector3.zero, 0f, !isEnemy);
				}
			}
		}
    }

    public void ShowEffect(int id)
    {
    }

	/// <summary>
	/// The hit time is stamped even on a dead robot, which still delays shield regeneration. A
	/// shield point or invulnerability absorbs the whole hit whatever dmg is: one shield point per
	/// hit, or nothing while invulnerable.
	/// </summary>
	public void Flinched(Vector3 hitSource, int code, Vector2 impact, float dmg, float stun = 0, float delay = 0){
		battleScript.GetHit ();
		lastHitTime = Time.time;
		flinchTime = Time.time;
		if (isDead) {
			return;
		}
        bool offOne = false;
        if (shieldRem > 0 || isInvul)
        {
            offOne = true;
            if(!isInvul)
                shieldRem--;
        }
        else
        {
            HPrem -= dmg;
        }
		// On death, an enemy calls Dead after 2 + delay and stops its agent; the player's robot
		// flinches and calls Dead at once.
		if (HPrem <= 0) {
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
		} else if (isEnemy) {
            Invoke("AnimFlinched", delay);
		} else if (code != -1) {
            chargeTime = Time.time;
            isCharging = false;
            animator.SetBool("isCharging", false);
            if (stun > 0) {
                isStun = true;
                animator.SetBool("isStun", true);
                // UnStun is scheduled after the stun time plus the flinch delay.
                Invoke("UnStun", stun + delay);
			}
			transform.LookAt (hitSource);
			animator.SetInteger("flinchtype", 1);
            Invoke("AnimFlinched", delay);
        } else if(stun > 0){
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

    private void AnimFlinched()
    {
        // Avoids restarting the flinch while layer 0 is already in the FlinchBig state.
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("FlinchBig"))
        {
            animator.SetTrigger("flinch");
        }
        if (flinchObj != null)
        {
            flinchObj.GetComponent<ParticleObject>().StartParticle();
        }
        if (shieldObj != null)
        {
            shieldObj.GetComponent<ParticleObject>().StartParticle();
        }
    }

    public void UnStun(){
        // Resetting chargeTime means a charge held through a stun is timed from its end.
        chargeTime = Time.time;
		isStun = false;
        animator.SetBool("isStun", false);
	}

    bool isFacingRight() {
        // Facing follows the sign of localScale.z.
        if(transform.localScale.z > 0)
            return true;
        return false;
	}

    public void MoveForward(){
        // Sends the rotation and death flag to the server, which applies the rotation and
        // broadcasts RpcMoveForward.
        CmdMove(transform.rotation, isDead);
    }
	[ClientRpc]
	void RpcMoveForward(){
		// Speed 1 is what IsRunning and LateUpdate read as running; a charging robot stays still.
		if (isDead) {
			Stop ();
		}
		else if (!isCharging)
			animator.SetFloat("speed", 1f);
	}

    public void Stop() {
		// RpcStop is a ClientRpc, so it reaches clients only when called on the server.
		RpcStop ();
	}

	[ClientRpc]
	void RpcStop(){
		animator.SetFloat ("speed", 0f);
	}

    public bool IsRunning() {
        return (animator.GetFloat("speed") > 0.1f);
	}

    /// <summary>
    /// Pressing while running jumps, otherwise it starts guarding; releasing always ends the guard.
    /// </summary>
    public void thirdButton(bool isDown) {
            if (isDown) {
                if (IsRunning())
                    jump();
                else
                    setDef(true);
            } else {
                setDef(false);
            }
    }

    public void setDef(bool isDef) {
        this.isDef = isDef;
        animator.SetBool("def", isDef);
    }
    
    public void jump(){
        // Only sets lompat.
        lompat = true;
    }

    private void LateUpdate() {
        if (!isBot)
        {
            // Velocity is rebuilt each frame from facing and the animator speed. Example: defSpd
            // 3.5 gives 13 units/s, haste makes 26, and holding attack halves either. During a
            // dash the dash velocity is left alone; bots are skipped.
            Vector3 movement = transform.forward;
            if (IsRunning() && isRunEnabled)
            {
                movement *= defSpd / 3.5f * 13;
                if (isHaste)
                {
                    movement *= 2;
                }
                if (isBtnAttackDown)
                {
                    movement /= 2;
                }
            }
            else
            {
                movement *= 0;
            }
            if (!isDash)
                gameObject.GetComponent<NavMeshAgent>().velocity = new Vector3(movement.x, movement.y, movement.z);
        }
    }

    public void enableRunning(int isEnabled) {
        // Only 1 enables running; any other value disables it.
        isRunEnabled = (isEnabled == 1);
    }

	public void shoot(int projectileID){
	}

    public void shootDescend(int projectileID){
	}

    public void doSpecialAttack()
    {
        isSpecialAttack = true;
        isChargeAttack = false;
        animator.SetTrigger("specialattack");
    }

    /// <summary>
    /// Picks the last entry in specials whose type matches the flags (special, else charge, else
    /// heavy). A castTime of 0 is treated as 1 s.
    /// </summary>
    public void specialAttack()
    {
        SpecialMove todoAttack = null;
        foreach (SpecialMove sm in specials)
        {
            if (isSpecialAttack && (sm.tipe == SpecialMove.Type.special))
            {
                todoAttack = sm;
            }
            else if(!isSpecialAttack && isChargeAttack && sm.tipe == SpecialMove.Type.charge)
            {
                todoAttack = sm;
            }
            else if(!isSpecialAttack && !isChargeAttack && sm.tipe == SpecialMove.Type.heavy)
            {
                todoAttack = sm;
            }
        }
        if (todoAttack != null)
        {
            switch (todoAttack.specialForm)
            {
                case SpecialMove.Form.ray :
                    specialAttackRay(todoAttack);
                    break;
                case SpecialMove.Form.shock :
                    specialAttackShock(todoAttack);
                    break;
                case SpecialMove.Form.cone :
                    specialAttackCone(todoAttack);
                    break;
            }
            castSpecialDur = todoAttack.castTime == 0 ? 1 : todoAttack.castTime;
        }
    }

    void specialAttackRay(SpecialMove sm)
    {
    }

    void specialAttackCone(SpecialMove sm)
    {

    }
	
    void specialAttackShock(SpecialMove sm)
    {
    }

    public void Step()
    {
        // Shares audioSource with PlayVoice, so a step replaces any voice clip playing.
        if (stepClip != null && audioSource != null)
        {
            audioSource.clip = stepClip;
            audioSource.Play();
        }
    }

	/// <summary>
	/// Restores HP but not shield, and re-registers the agent before clearing its path.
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
    }

    void CallGameOver() {
    }

    public void BackToPool(){
        // Needs a scene object named "Spawner" with EnemyPool.
        GameObject.Find("Spawner").GetComponent<EnemyPool> ().PoolObject (gameObject);
    }

    public void PlayVoice(int id)
    {
        // Out-of-range ids are ignored.
        if (id >= 0 && id < voices.Length)
        {
            audioSource.clip = voices[id];
            audioSource.Play();
        }
    }

    /// <summary>
    /// A short push at dist * 20 units/s for 0.1 s, so dist 1 moves about 2 units. It is refused
    /// while already dashing or holding attack.
    /// </summary>
    public void SmallDash(float dist)
    {
        if (!isDash && !isBtnAttackDown)
        {
            GetComponent<NavMeshAgent>().ResetPath();
            isDash = true;
            GetComponent<NavMeshAgent>().velocity = transform.forward * dist * 20;
            Invoke("EndDash", 0.1f);
        }
    }

    public void Dash()
    {
		Debug.Log ("RoboDash");
        if (!isDash)
        {
            GetComponent<NavMeshAgent>().ResetPath();
            Vector3 targetPoint = transform.position + transform.forward * dashDist * 3;
            NavMeshHit hit;
            if (!GetComponent<NavMeshAgent>().Raycast(targetPoint, out hit))
            {
                targetPoint = hit.position;
            }
            isDash = true;
            // With the default dashDist of 5 this is 75 units/s for 0.2 s; isDash keeps LateUpdate
            // from overwriting it.
            GetComponent<NavMeshAgent>().velocity = transform.forward * dashDist * 15;
            Invoke("EndDash", 0.2f);
        }
    }

    /// <summary>
    /// Restores normal agent settings from defSpd and defAcl once the dash ends.
    /// </summary>
    void EndDash()
    {
        isDash = false;
        GetComponent<NavMeshAgent>().ResetPath();
        GetComponent<NavMeshAgent>().obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        GetComponent<NavMeshAgent>().speed = defSpd;
        GetComponent<NavMeshAgent>().acceleration = defAcl;
    }

    public void SetShootSource(int id)
    {
        shootSource = id;
    }

    public void SetPU(PowerUpType tipe, int dur, bool isItem = false)
    {
        if (tipe == PowerUpType.doubleDamage)
        {
            // A power-up already running is only extended when the new duration is longer than
            // the time left. A shorter one never cuts it down.
            if (!isDD)
            {
                isDD = true;
                ddTime = dur;
                Invoke("PUDDWoreOff", dur);
            }
            else if (ddTime < dur)
            {
                ddTime = dur;
                CancelInvoke("PUDDWoreOff");
                Invoke("PUDDWoreOff", dur);
            }
        }

        // Heals 400, capped at HP: HP 1000 with HPrem 800 ends at 1000.
        if (tipe == PowerUpType.health) {
			if (HPrem + 400 > HP) {
				HPrem = HP;
			} else {
				HPrem += 400;
			}
		}

        if (tipe == PowerUpType.haste)
        {
            if (!isHaste)
            {
                isHaste = true;
                hasteTime = dur;
                Invoke("PUHasteWoreOff", dur);
            }
            else if (hasteTime < dur)
            {
                hasteTime = dur;
                CancelInvoke("PUHasteWoreOff");
                Invoke("PUHasteWoreOff", dur);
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
            else if (invulTime < dur)
            {
                invulTime = dur;
                CancelInvoke("PUInvulWoreOff");
                Invoke("PUInvulWoreOff", dur);
            }
        }
    }

    /// <summary>
    /// The wore-off callbacks clear only the flag; the timers keep running down until the next
    /// SetPU.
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

    GameObject TakeAim()
    {
        return null;
    }

    /// <summary>
    /// The pilot is the seat's first child, or null if the seat is empty.
    /// </summary>
    public GameObject GetPilot()
    {
        if (roboAnatomy.seat.transform.childCount > 0)
            return roboAnatomy.seat.transform.GetChild(0).gameObject;
        return null;
    }

    /// <summary>
    /// Hides the first child of each hand, if there is one.
    /// </summary>
    public void HideWeapon()
    {
        if (roboAnatomy.lhand.transform.childCount > 0)
            roboAnatomy.lhand.transform.GetChild(0).gameObject.SetActive(false);
        if (roboAnatomy.rhand.transform.childCount > 0)
            roboAnatomy.rhand.transform.GetChild(0).gameObject.SetActive(false);
    }

    [Command]
    void CmdMove(Quaternion rotation, bool isStop){
        transform.rotation = rotation;
        if (isStop) {
			Stop ();
		}
		RpcMoveForward ();
    }

}
