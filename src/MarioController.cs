/*
 * Drives a Unity platformer player from keyboard or on-screen button input: input is turned into a
 * horizontal value and a jump state, and ActionGame moves a CharacterController with gravity it
 * applies itself. Update collects input, runs the double-jump timer and then calls ActionGame, so
 * the input methods only set flags that the next frame consumes. OnTriggerEnter acts on the tag of
 * each touched object: pickups, enemies, level streaming, swings and timed effects. The magnet and
 * invulnerability coroutines share counters, so overlapping items end only when the last one ends.
 * Animation either drives AnimSprite or swaps textures on the material from the PlayerAvatar
 * arrays.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


/// <summary>
/// Texture frames used only when isAnimSpriteSheet is false. idx_tex is shared by idle, run and
/// jump, so after a switch the next frame is the old index, wrapped to 0 when it passes the new
/// array's length. canAnimate lets only one pending idle, run or jump frame coroutine wait at a
/// time.
/// </summary>
[System.Serializable]
public class PlayerAvatar
{
    public Texture2D[] animTex_idle;
    public Texture2D[] animTex_run;
    public Texture2D[] animTex_jump;
	public Texture2D[] animTex_Attack;
	public Texture2D[] animTex_Die;

    [HideInInspector]
    public int idx_tex;
    public float animTime_idle = 0.01f;
    public float animTime_run = 0.02f;
    public float animTime_jump = 0.1f;
    public float animTime_attack = 0.1f;

    public bool canAnimate = true;
}

/// <summary>
/// velocity persists between frames, so vertical speed keeps building from gravity while airborne.
/// </summary>
[System.Serializable]
public class PlayerProperties
{
    public CharacterController controller;
    public GameObject bullet;
    public Transform rightSocket;
    public GameObject smokeEffect;
	public GameObject deathEffect;

    public float speed = 6f;
    public float idleJump = 8f;
    public float runJump = 10f;
    public float gravity = 20f;
    public float countDownAttack = 1f;
    public float shootVelocity = 100f;
    /// <summary>
    /// Only x is mirrored by curDirection when firing. With (1,1) and facing left, the direction is
    /// (-1,1), pushed with force shootVelocity.
    /// </summary>
    public Vector3 shootDir = new Vector3(1, 1);

    /// <summary>
    /// Holds 1 or -1, taken from the sign of horizontal velocity. Zero velocity keeps the last
    /// facing.
    /// </summary>
    public int curDirection = 1;
    /// <summary>
    /// Ammo added per fire pickup; the ammo count itself lives in GameManager.
    /// </summary>
    public int numBullet = 20;

    [HideInInspector]
    public Vector3 velocity = Vector3.zero;
}

[System.Serializable]
public class PlayerMobileInput
{
    public float velocity;
	/// <summary>
	/// -1, 0 or 1, set by the on-screen buttons and kept until InputMobile_UnPressing.
	/// </summary>
	public int isRight;

    public float maxVelocity = 1;
    public float deltaPressing = 0.1f;

	public PlayerMobileInput ()
	{
	}

    /// <summary>
    /// Ramps velocity toward ±maxVelocity by deltaPressing per call, and zeroes it first when the
    /// direction reverses. With the defaults, holding right from 0 gives 0.1, 0.2 … and reaches 1
    /// after ten calls; pressing left at 0.6 snaps to 0, then gives -0.1. With isRight at 0 it
    /// returns 0 and leaves the stored velocity as it was.
    /// </summary>
    public float PressingButton()
    {
		if(isRight == 0)
		{
			return 0;
		}

		if(isRight > 0)
		{
			if(velocity < 0)
			{
				velocity = 0;
			}
		}else
		{
			if(velocity > 0)
			{
				velocity = 0;
			}
		}
		
        velocity += isRight * deltaPressing;

        if (velocity > maxVelocity)
        {
            velocity = maxVelocity;
        }

        if (velocity < -maxVelocity)
        {
            velocity = -maxVelocity;
        }

        return velocity;
    }
}

/// <summary>
/// actionSound uses PlayOneShot, so clips layer on top of each other. The other two sources swap
/// their clip and restart, which cuts off whatever they were playing.
/// </summary>
[System.Serializable]
public class PlayerSound
{
    public AudioSource actionSound;
    public AudioSource collisionSound;
    public AudioSource enemySound;

    public AudioClip clipJumpSimple;
    public AudioClip clipJumpHight;
    public AudioClip clipAttack;
    public AudioClip clipHitCell;
    public AudioClip clipCoin;
    public AudioClip clipLive;
    public AudioClip clipKey;
    public AudioClip clipActiveFire;

    public AudioClip clipDeath;
    public AudioClip clipEnemyDie;


    public void PlayActionSound(AudioClip clip)
    {
        actionSound.PlayOneShot(clip);
    }

    public void PlayCollisionSound(AudioClip clip)
    {
        collisionSound.clip = clip;
        collisionSound.Play();
    }

    public void PlayEnemySound(AudioClip clip)
    {
        enemySound.clip = clip;
        enemySound.Play();
    }
}

public class MarioController : MonoBehaviour
{
    /// <summary>
    /// Set in Start to the most recently started controller.
    /// </summary>
    public static MarioController instance;

    [SerializeField]
    public PlayerAvatar playerAvatar;
    [SerializeField]
    public PlayerProperties playPro;
    [SerializeField]
    public PlayerMobileInput mobileInput;
    [SerializeField]
	public PlayerSound playerSound;

    public LayerMask layerMaskBingBong;
    public Transform pointBottom;
    /// <summary>
    /// Layers scanned by the magnet sphere each frame while the magnet is active.
    /// </summary>
    public LayerMask layerMaskMagnet;
	
	public GameObject effectMagnet;
    public GameObject effectDeathLess;
    public GameObject EffectJumpPlatform;

	/// <summary>
	/// When true, keyboard input is read every frame as well as the on-screen buttons.
	/// </summary>
	public bool isPC = true;
	public bool isAnimSpriteSheet = true;

	/// <summary>
	/// currentScale grows during the power-up blink, and its x is negated to flip the sprite in
	/// texture mode.
	/// </summary>
	private Vector3 startScale;
	private Vector3 currentScale;
	
    private Material animateMat;
    private AnimSprite animSprite;
    /// <summary>
    /// -1 means no jump timer is running. A ground jump sets it to 0, Update adds time, and past
    /// 0.6 s the jump state is cleared. ActionGame also compares it with 0.2 and 0.3.
    /// </summary>
    private float timePressingJump = -1f;
    private const float DELTA_TIME_DOUBLE_JUMP = 0.6f;
    private const float DELTA_FORCE_PINGPON = 5f;

    /// <summary>
    /// Horizontal input in -1..1, from the keyboard axis or the button ramp.
    /// </summary>
    private float directionDelta_;
    /// <summary>
    /// 0 no jump, 1 jump pressed or in progress, 2 double jump requested. ActionGame applies the
    /// matching impulse.
    /// </summary>
    private int isJump_ = 0;
	private bool isAttack_;
	private bool isPowerUpMario = false;
	/// <summary>
	/// True while invulnerable. It blocks EnemyDeath triggers and CallDeathFromTurtle, but not
	/// Death_Trigger or falling below DEATH_POSITION_Y.
	/// </summary>
	private bool cantDeathLess = false;
	// Blinks and invulnerability items now running; the last to end clears cantDeathLess.
	private int countDeathLess = 0;

	public float timeMagnetCounDown = 10;
	public float radiusMagnet = 10;

	public float timeDeathLessCounDown = 10;

    private const float DEATH_POSITION_Y = -50;
    private const float JUMPPLATFORM_COUNDOWN = 1.5f;

    private bool canAttack = true;
    /// <summary>
    /// While true, PlayIdle, PlayRun and PlayJump do nothing, so the attack frames are not
    /// overwritten.
    /// </summary>
    private bool isAttacking = false;
    private bool isSpiderPingPong = false;
    /// <summary>
    /// Swings cannot be grabbed for 1.5 s after a release.
    /// </summary>
    private bool canSpiderPingPong = true;
    private bool isMagnetTrigger = false;
    // Magnet items now running; the last to end switches the magnet off.
    private int countMagnet = 0;
    /// <summary>
    /// Keeps a second JumpPlatform touch from doubling idleJump again while the first is running.
    /// </summary>
    private bool isJumpPlatform = false;
	
    [HideInInspector]
    public float camLastHigh;

    void Start()
    {
        instance = this;

        // Reading renderer.material gives this object its own material instance, so texture and
        // colour changes affect only this player.
        animateMat = gameObject.renderer.material;
        animSprite = gameObject.GetComponent<AnimSprite>();

		startScale = transform.localScale;
		currentScale = startScale;

        // The effects start hidden; the coroutines show and hide them.
        effectDeathLess.SetActive(false);
        effectMagnet.SetActive(false);
        EffectJumpPlatform.SetActive(false);
        
        if (!playPro.controller)
        {
            playPro.controller = gameObject.GetComponent<CharacterController>();
        }

        // Texture mode resets offset and scale so the whole texture shows, not one cell of a
        // sheet.
        if(!isAnimSpriteSheet)
		{
			renderer.material.mainTextureOffset = Vector2.zero;
			renderer.material.mainTextureScale = Vector2.one;
		}
    }

    void Update()
    {
		// Pausing also freezes the jump timer, the swing forces and the magnet scan.
		if(GameManager.instance.isPause){
			return;
		}

        // The two branches differ only in InputPC. It runs first, so while an on-screen button is
        // held, the button ramp overwrites the keyboard axis value.
        if (isPC)
        {
            InputPC();

            if (mobileInput.isRight != 0)
            {
                directionDelta_ = mobileInput.PressingButton();
            }

            // Once 0.6 s have passed since a ground jump, isJump_ drops to 0 even mid-air.
            // InputMobile_PressingJump then no longer finds isJump_ == 1, so no double jump is
            // possible.
            if (timePressingJump > -1)
            {
                timePressingJump += Time.deltaTime;
                if (timePressingJump > DELTA_TIME_DOUBLE_JUMP)
                {
                    timePressingJump = -1f;
                    isJump_ = 0;
                }
            }
        }
        else
        {
            if (mobileInput.isRight != 0)
            {
                directionDelta_ = mobileInput.PressingButton();
            }

            if (timePressingJump > -1)
            {
                timePressingJump += Time.deltaTime;
                if (timePressingJump > DELTA_TIME_DOUBLE_JUMP)
                {
                    timePressingJump = -1f;
                    isJump_ = 0;
                }
            }
        }

        // On a swing the CharacterController is off. Only button forces move the Rigidbody, and
        // the method returns before ActionGame and the fall-death check.
        if (isSpiderPingPong)
        {
            if (mobileInput.isRight == 1)
            {
                gameObject.rigidbody.AddForce(Vector3.right * DELTA_FORCE_PINGPON);
            }

            if (mobileInput.isRight == -1)
            {
                gameObject.rigidbody.AddForce(Vector3.left * DELTA_FORCE_PINGPON);
            }

            return;
        }

        ActionGame();

        // A powered-up player falling here shrinks on the first call. On the next frame it is
        // still below -50 and no longer powered, so it dies.
        if (transform.position.y < DEATH_POSITION_Y)
        {
            PlayerDeath();
        }

        if (isMagnetTrigger)
        {
            // Re-scanned every frame, so coins that come into the radius later are picked up as
            // well.
            Collider[] listObj = Physics.OverlapSphere(transform.position, radiusMagnet, layerMaskMagnet);

            foreach (Collider obj in listObj)
            {
                CoinScript coinScript = obj.gameObject.GetComponent<CoinScript>();

                if (coinScript)
                {
                    coinScript.isActive = true;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The string tags must match the scene objects exactly; unknown tags are ignored.
        switch (other.tag)
        {
            case "Item_Box":
                other.gameObject.SendMessage("ActionBox");
                break;
            case "Item_Coin":
                AddCoin();
                
                Destroy(other.gameObject);
                break;
            case "Item_PowerUp":
                AddPowerUp();

                Destroy(other.gameObject);
                break;
            case "Item_ExtraLife":
                AddLives();

                Destroy(other.gameObject);
                break;
            case "Item_FireBullet":
                AddBullet();

                Destroy(other.gameObject);
                break;
            case "Item_Keys":
                AddKeys();

                Destroy(other.gameObject);
                break;
            case "Tile_Brick":
                // The brick trigger is a child, so the message goes to its parent object.
                other.transform.parent.gameObject.SendMessage("ActionBreak");
                break;
            case "Hited_Enemy_Trigger":
                EnemyTurtle enemyTurtle = other.transform.parent.GetComponent<EnemyTurtle>();
                enemyTurtle.HitedByPlayer();

                break;
            case "PingPong_Enemy_Trigger":
                other.transform.parent.gameObject.SendMessage("PingPongByPlayer");
                break;
            case "Death_Trigger":
                PlayerDeath();
                break;
            case "EnemyDeath":
                // return leaves the whole handler; under invulnerability the touch has no effect.
                if (cantDeathLess)
                {
                    return;
                }
                PlayerDeath(other);
                break;
            case "CompletedLevel":
				if(GameManager.instance.CheckCompletedLevel()){
					CompletedLevel();

					Destroy(other.gameObject);
				}else{
					// Shown instead of finishing when GameManager reports the level's key
					// condition unmet; the trigger stays for a later try.
					GameManager.instance.ShowHelp("You must to find " + GameManager.instance.comLevelWD.passKey + " key to pass level");
				}

                break;
            case "Bilboard Help":
                BilboarHelp bilboarHelp = other.GetComponent<BilboarHelp>();
                // Removing only the collider keeps the double-jump board visible while it stops
                // firing again.
                Destroy(other.collider);
                if (bilboarHelp.helpType == BilboarHelp.HelpType.DoubleJump)
                {
                    // The double-jump hint is shown once until a loading screen clears HelpDoubleJump.
                    // Other boards are removed after showing.
                    if (PlayerPrefs.GetInt("HelpDoubleJump") == 0)
                    {
                        GameManager.instance.ShowHelp(bilboarHelp.strHelp);

                        PlayerPrefs.SetInt("HelpDoubleJump", 1);
                    }
                }
                else
                {
                    GameManager.instance.ShowHelp(bilboarHelp.strHelp);
                    Destroy(other.gameObject);
                }

                break;
            case "NextPartTrigger":
                try
                {
                    // The trigger's name is parsed as a part index; 1 builds forward and -1
                    // backward. Disabling the collider makes it fire once. A name that does not
                    // parse is logged and leaves it enabled.
                    GameManager.instance.CreatePartOfMaps(int.Parse(other.name), 1);
                    other.enabled = false;

                }
                catch (Exception e)
                {
                    Debug.LogError("Error next past Err:" + e);
                }
                break;
            case "PrevPartTrigger":
                try
                {
                    GameManager.instance.CreatePartOfMaps(int.Parse(other.name), -1);
                    other.enabled = false;
                }
                catch (Exception e)
                {
                    Debug.LogError("Error next past Err:" + e);
                }
                break;
            case "KillEnemy":
                if (other.transform.parent)
                {
                    EnemyFly enemyFly = other.transform.parent.GetComponent<EnemyFly>();
                    if (enemyFly)
                    {
                        enemyFly.CallDeathEnemy(null);
                    }
                    else
                    {
                        Debug.LogWarning("Error Call kill Enemy:" + other.transform.parent.name);
                    }
                }

                // The KillEnemy collider is disabled even when no EnemyFly was found.
                other.enabled = false;
                break;
            case "BridgeDown":
                other.gameObject.SendMessage("ActiveBridgeNow");
                Destroy(other.collider);
                break;
            case "CogDown":
                other.gameObject.SendMessage("ActiveCogDown");
                Destroy(other.collider);
                break;
            case "MovePlatform":
                // Parenting lets the player ride the platform; OnTriggerExit clears it.
                transform.parent = other.transform;

                break;
            case "SpiderPingPong":

                // Parenting happens even when SetSpiderPingPong refuses during the cooldown;
                // DelaySpiderPingPong then clears it.
                transform.parent = other.transform;
                SetSpiderPingPong(other);

                break;
            case "MagnetTrigger":
                StartCoroutine(DelayMagnet());

                Destroy(other.gameObject);
                break;
            case "DeathLessTrigger":
                StartCoroutine(DelayDeathLess());

                Destroy(other.gameObject);
                break;
            case "JumpPlatform":
                // A second touch during the 1.5 s boost is ignored.
                if (isJumpPlatform)
                {
                    return;
                }

                StartCoroutine(DelayJumpPlatform());

                break;
        }
    }

    /// <summary>
    /// Only moving platforms unparent here; swings unparent in RemoveSpiderPingPong and
    /// DelaySpiderPingPong.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "MovePlatform")
        {
            transform.parent = null;
        }
    }

    private void InputPC()
    {
        if (GameManager.instance.isDeath)
        {
            return;
        }

		// GetAxis is smoothed, so the value eases between -1 and 1 instead of jumping.
		directionDelta_ = Input.GetAxis("Horizontal");

        if (Input.GetButtonDown("Jump"))
        {
            InputMobile_PressingJump();
        }

		// Assigned every frame, so it holds only on the frame Fire1 goes down.
		isAttack_ = Input.GetButtonDown("Fire1");
    }

    /// <summary>
    /// On the ground the velocity is rebuilt from input every frame; in the air only x is rebuilt
    /// and y keeps falling. Example: directionDelta_ 0.5 and speed 6 give x = 3, and a running jump
    /// sets y to runJump 10.
    /// </summary>
    private void ActionGame()
    {
        if (playPro.controller.isGrounded)
        {
            camLastHigh = transform.position.y;

			if (directionDelta_ != 0)
			{
				PlayRun();
			}
			else
			{
				PlayIdle();
			}

			// y resets to 0 here, and gravity below still moves the controller slightly down,
			// which keeps isGrounded true on the next frame.
			playPro.velocity = new Vector3(directionDelta_, 0, 0);

            playPro.velocity *= playPro.speed;

            // isJump_ stays 1 in the air, but the impulse fires only once, because the next frame
            // is no longer grounded.
            if (isJump_ == 1)
            {
                if (directionDelta_ != 0)
                {
                    playPro.velocity.y = playPro.runJump;
                    playerSound.PlayActionSound(playerSound.clipJumpHight);
                }
                else
                {
                    playPro.velocity.y = playPro.idleJump;
                    playerSound.PlayActionSound(playerSound.clipJumpSimple);
                }
            }
        }
        else
        {
            playPro.velocity.x = directionDelta_;
            playPro.velocity.x *= playPro.speed;

            PlayJump();

            // A double jump always uses idleJump, plays the high-jump clip, and resets isJump_ so
            // it cannot repeat.
            if (isJump_ == 2)
            {
                playPro.velocity.y = playPro.idleJump;
                playerSound.PlayActionSound(playerSound.clipJumpHight);
                isJump_ = 0;
            }
        }

		if (isAttack_)
		{
			CallAttack();
			isAttack_ = false;
		}

		if (playPro.velocity.x > 0)
        {
            playPro.curDirection = 1;
        }

        if (playPro.velocity.x < 0)
        {
            playPro.curDirection = -1;
        }

        // Equality matches only when Above is the sole collision flag. The -0.5 starts the fall at
        // once after a head bump.
        if (playPro.controller.collisionFlags == CollisionFlags.Above)
        {
            playPro.velocity.y = 0;
            playPro.velocity.y -= 0.5f;

            if (!playerSound.collisionSound.isPlaying)
            {
                playerSound.PlayCollisionSound(playerSound.clipHitCell);
            }

            // Also true when the timer is -1, so a head bump with no jump timer running clears the
            // jump state too.
            if (timePressingJump < 0.2f)
            {
                isJump_ = 0;
                PlayIdle();
            }
        }

        // Landing more than 0.3 s into a jump clears isJump_, so the next press is a ground jump
        // without waiting for the 0.6 s window.
        if (isJump_ == 1)
        {
            if (playPro.controller.collisionFlags == CollisionFlags.Below)
            {
                if (timePressingJump > 0.3f)
                {
                    isJump_ = 0;
                }
            }
        }

        // Gravity 20 at 60 frames per second takes about 0.33 off y each frame before the move.
        playPro.velocity.y -= playPro.gravity * Time.deltaTime;
        playPro.controller.Move(playPro.velocity * Time.deltaTime);

		// Texture mode flips the sprite by negating x scale; sprite-sheet mode picks direction
		// through AnimSprite arguments.
		if (!isAnimSpriteSheet)
		{
			if (playPro.curDirection < 0)
			{
				transform.localScale = new Vector3(-currentScale.x, currentScale.y, currentScale.z);
			}
			else
			{
				transform.localScale = new Vector3(currentScale.x, currentScale.y, currentScale.z);
			}
		}

		// Pins z to 0 so the player stays on the 2D plane.
		transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
    }

    /// <summary>
    /// Swaps the CharacterController for a Rigidbody on a SpringJoint and hands the joint to the
    /// swing through SetConnectRigidBody. Nothing happens during the cooldown or while already
    /// swinging.
    /// </summary>
    private void SetSpiderPingPong(Collider other)
    {
        if (!canSpiderPingPong)
        {
            return;
        }

        if (isSpiderPingPong)
        {
            return;
        }

        isSpiderPingPong = true;

        playPro.controller.enabled = false;
        isJump_ = 0;

        gameObject.AddComponent<Rigidbody>();
        SpringJoint springJoint = gameObject.AddComponent<SpringJoint>();

        other.gameObject.SendMessage("SetConnectRigidBody", springJoint);
    }

    /// <summary>
    /// isSpiderPingPong is cleared first, so the jump call below takes the normal jump path instead
    /// of coming back here. The controller is re-enabled before it so that call can read
    /// isGrounded; Destroy takes effect at frame end.
    /// </summary>
    private void RemoveSpiderPingPong()
    {
        isSpiderPingPong = false;
        transform.parent = null;

        playPro.controller.enabled = true;

        Destroy(gameObject.GetComponent<SpringJoint>());
        Destroy(gameObject.rigidbody);

        InputMobile_PressingJump();

        StartCoroutine(DelaySpiderPingPong());
    }

    /// <summary>
    /// Runs the 1.5 s grab cooldown that starts after every release.
    /// </summary>
    IEnumerator DelaySpiderPingPong()
    {
        canSpiderPingPong = false;
        yield return new WaitForSeconds(1.5f);
        canSpiderPingPong = true;

        // Lets go only of a swing touched while grabbing was blocked, not of a moving platform.
        if (transform.parent && transform.parent.tag == "SpiderPingPong")
            transform.parent = null;
    }

    #region PC And Mobile Input

    /// <summary>
    /// Ignored while paused or dead; the direction stays set until release.
    /// </summary>
    public void InputMobile_Left()
    {
		if(GameManager.instance.isPause){
			return;
		}

		if (GameManager.instance.isDeath)
		{
			return;
		}

        mobileInput.isRight = -1;
    }

    public void InputMobile_Right()
    {
		if(GameManager.instance.isPause){
			return;
		}

		if (GameManager.instance.isDeath)
		{
			return;
		}

        mobileInput.isRight = 1;
    }

    /// <summary>
    /// No pause or death check, so a release always clears the input. Update writes directionDelta_
    /// only while a button is held, so it is zeroed here. mobileInput.velocity is kept, so pressing
    /// the same way again resumes from the old ramp value.
    /// </summary>
    public void InputMobile_UnPressing()
    {
        mobileInput.isRight = 0;
        directionDelta_ = 0;
    }

    /// <summary>
    /// Example: a grounded press sets the timer to 0 and isJump_ to 1. A press 0.4 s later in the
    /// air finds the timer below 0.6 and isJump_ 1, so it double-jumps and stops the timer. A press
    /// after 0.6 s finds isJump_ already 0 and does nothing in the air.
    /// </summary>
    public void InputMobile_PressingJump()
    {
		if(GameManager.instance.isPause){
			return;
		}

		if (GameManager.instance.isDeath)
		{
			return;
		}

        if (isSpiderPingPong)
        {
            RemoveSpiderPingPong();
            return;
        }


        if (timePressingJump < DELTA_TIME_DOUBLE_JUMP)
        {
            if (isJump_ == 1)
            {
                Call_DoubleJump();
                timePressingJump = -1;
            }
        }

        if (playPro.controller.isGrounded)
        {
            if (isJump_ == 0)
            {
                timePressingJump = 0;
                Call_Jump();
            }
        }
    }

    /// <summary>
    /// Sets only the state and a short smoke puff; ActionGame applies the impulse on the next
    /// frame.
    /// </summary>
    public void Call_Jump()
    {
        isJump_ = 1;
		GameObject go = Instantiate(playPro.smokeEffect, transform.position + new Vector3(0, -0.5f, 0), playPro.smokeEffect.transform.rotation) as GameObject;
		Destroy(go, 0.3f);
    }

    public void Call_DoubleJump()
    {
        isJump_ = 2;
		GameObject go = Instantiate(playPro.smokeEffect, transform.position + new Vector3(0, -0.5f, 0), playPro.smokeEffect.transform.rotation) as GameObject;
		Destroy(go, 0.3f);
    }

    /// <summary>
    /// Consumed by the next ActionGame, subject to the cooldown and ammo.
    /// </summary>
    public void InputMobile_Attack()
    {
        isAttack_ = true;
    }

    #endregion

    public void PlayIdle()
    {
		if (isAttacking)
		{
			return;
		}

        // The two calls differ only in one argument, chosen by whether curDirection is negative.
        if (isAnimSpriteSheet)
        {
            if (playPro.curDirection < 0)
            {
                animSprite.PlayAniSprite(16, 16, 0, 1, 16, 12);
            }
            else
            {
                animSprite.PlayAniSprite(16, 16, 0, 0, 16, 12);
            }
        }
        else
        {
            // Called every frame, but a new frame coroutine starts only after the last one
            // finishes, so frames advance once per animTime_idle.
            if (playerAvatar.canAnimate)
            {
                StartCoroutine(PlayAnimation_Idle());
            }
        }
    }

    public void PlayRun()
    {
		if (isAttacking)
		{
			return;
		}

        if (isAnimSpriteSheet)
        {
            if (playPro.curDirection < 0)
            {
                animSprite.PlayAniSprite(16, 16, 0, 5, 16, 12);
            }
            else
            {
                animSprite.PlayAniSprite(16, 16, 0, 4, 16, 12);
            }
        }
        else
        {
            if (playerAvatar.canAnimate)
            {
                StartCoroutine(PlayAnimation_Run());
            }
        }
    }

    public void PlayJump()
    {
		if (isAttacking)
		{
			return;
		}
        if (isAnimSpriteSheet)
        {
            if (playPro.curDirection < 0)
            {
                animSprite.PlayAniSprite(16, 16, 11, 3, 4, 6);
            }
            else
            {
                animSprite.PlayAniSprite(16, 16, 11, 2, 4, 6);
            }
        }
        else
        {
            if (playerAvatar.canAnimate)
            {
                StartCoroutine(PlayAnimation_Jump());
            }
        }
    }

    /// <summary>
    /// Resets the shared frame index and shows the death texture only when exactly one is set.
    /// </summary>
    public void PlayDie()
    {
        playerAvatar.idx_tex = 0;
		if(playerAvatar.animTex_Die.Length == 1)
        {
			animateMat.mainTexture = playerAvatar.animTex_Die[0];
		}
    }

    /// <summary>
    /// Unlike the other Play methods, this one does not check isAttacking.
    /// </summary>
    public void PlayJumpHight()
    {
        if (isAnimSpriteSheet)
        {
            if (playPro.curDirection < 0)
            {
                animSprite.PlayAniSprite(16, 16, 0, 11, 16, 12);
            }
            else
            {
                animSprite.PlayAniSprite(16, 16, 0, 10, 16, 12);
            }
        }
        else
        {
            if (playerAvatar.canAnimate)
            {
                StartCoroutine(PlayAnimation_Jump());
            }
        }
    }

    #region Animator

    /// <summary>
    /// Waits, wraps the index, shows the frame, then advances. With 4 idle frames and idx_tex at 4,
    /// it shows frame 0 and leaves idx_tex at 1.
    /// </summary>
    IEnumerator PlayAnimation_Idle()
    {
        playerAvatar.canAnimate = false;
        yield return new WaitForSeconds(playerAvatar.animTime_idle);

        if (playerAvatar.idx_tex >= playerAvatar.animTex_idle.Length)
        {
            playerAvatar.idx_tex = 0;
        }

        animateMat.mainTexture = playerAvatar.animTex_idle[playerAvatar.idx_tex];
        playerAvatar.idx_tex++;
        playerAvatar.canAnimate = true;
    }

    IEnumerator PlayAnimation_Run()
    {
        playerAvatar.canAnimate = false;
        yield return new WaitForSeconds(playerAvatar.animTime_run);

        if (playerAvatar.idx_tex >= playerAvatar.animTex_run.Length)
        {
            playerAvatar.idx_tex = 0;
        }

        animateMat.mainTexture = playerAvatar.animTex_run[playerAvatar.idx_tex];
        playerAvatar.idx_tex++;
        playerAvatar.canAnimate = true;
    }

    /// <summary>
    /// Shows frame 0 at once, then each later frame after animTime_attack. Three frames at 0.1 keep
    /// isAttacking true for 0.2 s. animTex_Attack must hold at least one texture.
    /// </summary>
    IEnumerator PlayAnimation_Attack()
    {
		isAttacking = true;
		animateMat.mainTexture = playerAvatar.animTex_Attack[0];
		for(int i = 1; i < playerAvatar.animTex_Attack.Length; i++)
		{
			yield return new WaitForSeconds(playerAvatar.animTime_attack);
			animateMat.mainTexture = playerAvatar.animTex_Attack[i];
		}

		isAttacking = false;
    }

    IEnumerator PlayAnimation_Jump()
    {
        playerAvatar.canAnimate = false;
        yield return new WaitForSeconds(playerAvatar.animTime_jump);

		// A single jump frame is shown as-is without touching the shared index.
		if (playerAvatar.animTex_jump.Length == 1)
		{
			animateMat.mainTexture = playerAvatar.animTex_jump[0];
		}
		else
		{

			if (playerAvatar.idx_tex >= playerAvatar.animTex_jump.Length)
			{
				playerAvatar.idx_tex = 0;
			}

			animateMat.mainTexture = playerAvatar.animTex_jump[playerAvatar.idx_tex];
			playerAvatar.idx_tex++;
		}
        playerAvatar.canAnimate = true;
    }
    #endregion
    /// <summary>
    /// Ammo is read from and spent through GameManager. The cooldown starts before the bullet
    /// spawns, so a second press within countDownAttack is refused.
    /// </summary>
    private void CallAttack()
    {
        if (!canAttack)
        {
            return;
        }

		if(GameManager.instance.marioProperties.bullet <= 0){
			return;
		}

        StartCoroutine(DelayAttack());
		GameManager.instance.ChangeBullet(-1);

		GameObject bullet_;

		Vector3 shootDir = new Vector3(playPro.curDirection * playPro.shootDir.x, playPro.shootDir.y, 0);
		bullet_ = Instantiate(playPro.bullet, playPro.rightSocket.position, Quaternion.identity) as GameObject;
		
		bullet_.rigidbody.AddForce(shootDir * playPro.shootVelocity);
        // Keeps the new bullet from hitting the player who fired it.
        Physics.IgnoreCollision(gameObject.collider, bullet_.collider);
        // Turns off collisions between objects on layer 9 and each other. This is a global physics
        // setting that stays after the call.
        Physics.IgnoreLayerCollision(9, 9);
        Destroy(bullet_, 2f);

        playerSound.PlayActionSound(playerSound.clipAttack);

        StartCoroutine(PlayAnimation_Attack());
    }

    IEnumerator DelayAttack()
    {
        canAttack = false;
        yield return new WaitForSeconds(playPro.countDownAttack);
        canAttack = true;
    }

    public void AddCoin()
    {
        playerSound.PlayCollisionSound(playerSound.clipCoin);
        // Each coin adds 4 through ChangeCoin.
        GameManager.instance.ChangeCoin(4);
    }

    /// <summary>
    /// A second power-up while powered is ignored, with no sound or growth.
    /// </summary>
    public void AddPowerUp()
    {
		if(isPowerUpMario)
		{
			return;
		}

		isPowerUpMario = true;
        PowerZoomUp();
    }

    public void AddLives()
    {
        playerSound.PlayCollisionSound(playerSound.clipLive);
        GameManager.instance.ChangeLive(1);
    }

    public void AddKeys()
    {
        playerSound.PlayEnemySound(playerSound.clipKey);
        GameManager.instance.ChangeKey(1);
    }

    public void AddBullet()
    {
        playerSound.PlayCollisionSound(playerSound.clipActiveFire);
		GameManager.instance.ChangeBullet(playPro.numBullet);
    }

    /// <summary>
    /// Growth restarts from startScale; the blink then scales by 1.03 ten times, about 1.34 times
    /// startScale.
    /// </summary>
    public void PowerZoomUp()
    {
        playerSound.PlayCollisionSound(playerSound.clipLive);

		currentScale = startScale;
		StartCoroutine(BlinkColorManrio());
    }

    /// <summary>
    /// Snaps back to startScale at once, then blinks without growing.
    /// </summary>
    public void PowerZoomDown()
    {
		playerSound.PlayCollisionSound(playerSound.clipLive);
		
		StartCoroutine(BlinkColorManrio(-1));
    }

    /// <summary>
    /// Five yellow and white cycles of 0.2 s each give 2 s of invulnerability. The count shared
    /// with DelayDeathLess keeps this blink from ending an item's longer invulnerability early.
    /// </summary>
    IEnumerator BlinkColorManrio(int upDir = 1)
    {
        cantDeathLess = true;
        countDeathLess++;

        effectDeathLess.SetActive(true);
        float timeBlink = 0.2f;
        float deltaScale = 1.03f;
		float deltaUp = 0.2f;

		if(upDir == -1)
		{
			currentScale = startScale;
			transform.localScale = currentScale;
		}

		for(int i = 0; i < 5; i++)
		{
			deltaUp *= i;
			renderer.material.SetColor("_Color", Color.yellow);
			yield return new WaitForSeconds(timeBlink);

			if(upDir == 1)
			{
				currentScale *= deltaScale;
				transform.localScale = currentScale;
				transform.position += new Vector3(0, deltaUp, 0);
			}

			renderer.material.SetColor("_Color", Color.white);
			yield return new WaitForSeconds(timeBlink);

			if(upDir == 1)
			{
				currentScale *= deltaScale;
				transform.localScale = currentScale;
				transform.position += new Vector3(0, deltaUp, 0);
			}
		}

        if (--countDeathLess > 0)
            yield break;

        cantDeathLess = false;
        effectDeathLess.SetActive(false);
    }

    /// <summary>
    /// Turtle hits are blocked while invulnerable, like EnemyDeath triggers.
    /// </summary>
    public void CallDeathFromTurtle()
    {
        if (cantDeathLess)
        {
            return;
        }

        PlayerDeath();
    }

    /// <summary>
    /// Ignored when already dead or paused. The sound and death effect play even when a power-up
    /// absorbs the hit.
    /// </summary>
    private void PlayerDeath(Collider col = null)
    {
        if (GameManager.instance.isDeath)
        {
            return;
        }

		if(GameManager.instance.isPause){
			return;
		}

        playerSound.PlayEnemySound(playerSound.clipDeath);
		GameObject go = Instantiate(playPro.deathEffect, transform.position, Quaternion.identity) as GameObject;
		Destroy(go, 2);

		// A power-up absorbs the hit: the player shrinks, blinks invulnerable for 2 s and
		// survives.
		if(isPowerUpMario)
		{
			PowerZoomDown();
			isPowerUpMario = false; 
			return;
		}

        PlayDie();

        if (col)
        {
            // Destroying only the enemy's collider component stops the same trigger from firing
            // again.
            Destroy(col);
        }

        GameManager.instance.CallActionDeath();

    }

    private void CompletedLevel()
    {
        GameManager.instance.ShowComLevel();
    }

    /// <summary>
    /// Turns coin attraction on for timeMagnetCounDown seconds, 10 by default.
    /// </summary>
    IEnumerator DelayMagnet()
    {
        isMagnetTrigger = true;
        countMagnet++;

        effectMagnet.SetActive(true);
        yield return new WaitForSeconds(timeMagnetCounDown);
        if (--countMagnet > 0)
            yield break;
        isMagnetTrigger = false;

        effectMagnet.SetActive(false);
    }

    /// <summary>
    /// Invulnerability lasts timeDeathLessCounDown seconds, 10 by default.
    /// </summary>
    IEnumerator DelayDeathLess()
    {
        cantDeathLess = true;
        countDeathLess++;

        effectDeathLess.SetActive(true);
        yield return new WaitForSeconds(timeDeathLessCounDown);

        if (--countDeathLess > 0)
            yield break;

        cantDeathLess = false;
        effectDeathLess.SetActive(false);
    }

    /// <summary>
    /// Doubles idleJump (8 to 16 by default) for 1.5 s and presses jump at once; the effect shows
    /// for the first 0.75 s. Running ground jumps use runJump, so only standing jumps and double
    /// jumps get higher. The press is refused when paused, dead, or airborne outside the
    /// double-jump window.
    /// </summary>
    IEnumerator DelayJumpPlatform()
    {
        isJumpPlatform = true;

        playPro.idleJump *= 2;


        EffectJumpPlatform.SetActive(true);
        InputMobile_PressingJump();

        yield return new WaitForSeconds(JUMPPLATFORM_COUNDOWN / 2);

        EffectJumpPlatform.SetActive(false);

        yield return new WaitForSeconds(JUMPPLATFORM_COUNDOWN / 2);

        playPro.idleJump /= 2;

        isJumpPlatform = false;
    }
}
