/*
 * Drives a turtle-style enemy that, while visible and within searchRange of the player on the x
 * axis, faces the player, walks faster inside attackRange and, once very close, raycasts to kill
 * the player. Each frame Update first lets ChasePlayer pick status, moveDirection and speed
 * (unless the enemy is a hit shell). For Move-type enemies on the ground it then dispatches on
 * status to an Action method that sets velocity and starts a frame-stepping coroutine, before
 * applying gravity through the CharacterController. HitedByPlayer turns the enemy into a still
 * shell, and PingPongByPlayer kicks that shell into a slide that bounces off walls and kills what
 * it strikes. Each fireball hit costs one life.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Texture frame sets for each state, each cycled by its matching coroutine. timeAni is the wait in
/// seconds between frames.
/// </summary>
[Serializable]
public class AnimationDetails
{
    public Texture2D[] RunTex;
    public Texture2D[] IdleTex;
    public Texture2D[] JumpTex;
    public Texture2D[] DeathTex;
    public Texture2D[] HitedTex;
    /// <summary>
    /// WaitForSeconds resumes no earlier than the next frame, so with a value this small the
    /// texture advances about once per rendered frame.
    /// </summary>
    public float timeAni = 0.005f;
}

public class EnemyTurtle : MonoBehaviour
{
    #region Variable

    /// <summary>
    /// Only Move enemies run the state actions, gravity and movement in Update. Stand and Fly
    /// enemies still run ChasePlayer, so they turn toward the player and can kill at close range.
    /// </summary>
    public enum EnemyType
    {
        Stand = 0,
        Move = 1,
        Fly = 2
    }

    /// <summary>
    /// In this class status is only set to Idle, MoveLeftRight or Hited. The other values reach the
    /// switch in Update only if set from outside through the public field.
    /// </summary>
    public enum StateEnemy
    {
        Idle = 0,
        MoveLeftRight = 1,
        Hited = 2,
        JumpAir = 3,
        Death = 4,
        GoHome = 5,
    }

    /// <summary>
    /// Hited is a still shell; PingPong is a shell sliding along moveDirection.
    /// </summary>
    public enum HitedState
    {
        Hited = 1,
        PingPong = 2
    }

    /// <summary>
    /// Fireball hits left. When it reaches 0 or below, coinBonus is credited and the enemy is
    /// destroyed.
    /// </summary>
    public int life = 3;
    public StateEnemy status;
    public EnemyType type;
    [HideInInspector]
    public HitedState hitedState = HitedState.Hited;
    public int coinBonus = 20;

    /// <summary>
    /// False while an animation coroutine is waiting. The Action methods start a new one only when
    /// it is true, so just one frame stepper runs at a time.
    /// </summary>
    bool canAnimate = true;

    public AnimationDetails animDetails;
    /// <summary>
    /// One index shared by every frame set. A state change keeps the current value, and each
    /// coroutine wraps it to 0 at its own set's length.
    /// </summary>
    int idxTex = 0;

    public float speedMove = 20f;
    /// <summary>
    /// Speed inside attackRange. It is also multiplied by 4 for a sliding shell.
    /// </summary>
    public int attackMoveSpeed = 35;
    public int jumpSpeed = 3;
    public float attackRange = 1f;
    public float searchRange = 3f;
    public float returnHomeRange = 5f;

    bool isActiveEnemy;
    /// <summary>
    /// +1 faces right and -1 faces left. The sign is also applied to localScale.x to mirror the
    /// sprite.
    /// </summary>
    int moveDirection = 1;
    float speed;
    float gravity = 20f;

    Transform playerTrans;
    Transform myTrans;
    /// <summary>
    /// x is set by the Action methods and y builds up gravity. It is widened to a Vector3 when
    /// passed to Move.
    /// </summary>
    Vector2 velocity = Vector3.zero;
    /// <summary>
    /// Captured once in Start, so every flip scales from the original size rather than compounding
    /// earlier flips.
    /// </summary>
    Vector3 myLocalscale = Vector3.one;
    CharacterController myController;
    Material aniMat;

    /// <summary>
    /// Active from Start until HitedByPlayer swaps it for PipongHitTrigger. PingPongByPlayer then
    /// disables that one too.
    /// </summary>
    public GameObject IdleHitTrigger;
    public GameObject PipongHitTrigger;

    public GameObject effectBoomExplosion;

    /// <summary>
    /// Horizontal distance below which the chase stops and the kill raycast fires. It is also the
    /// ray length used by a sliding shell.
    /// </summary>
    const float RANGLE_KILL_PLAYER = 0.5f;

    #endregion

    /// <summary>
    /// Update does nothing until this flag is set, so enemies stay frozen until some camera renders
    /// them.
    /// </summary>
    private void OnBecameVisible()
    {
        isActiveEnemy = true;
    }

    private void OnBecameInvisible()
    {
        // A shell, still or sliding, is removed once it leaves view; any other enemy just pauses.
        if (status == StateEnemy.Hited)
        {
            Destroy(gameObject);
        }
        isActiveEnemy = false;
    }

    private void Start()
    {
        canAnimate = true;
        // renderer.material returns this renderer's own material instance, so texture swaps affect
        // only this enemy.
        aniMat = renderer.material;
        myTrans = transform;
        myController = gameObject.GetComponent<CharacterController>();
        myLocalscale = myTrans.localScale;

        IdleHitTrigger.SetActive(true);
        PipongHitTrigger.SetActive(false);
    }

    private void Update()
    {
        // Nothing runs while the enemy is off screen, while no player exists, or during the
        // restart window that GameManager holds for a second.
        if (!isActiveEnemy) return;

        if (!GameManager.instance.mario) return;

        if (GameManager.instance.isRestarting) return;

        //Find Transform player
        if (playerTrans == null)
        {
            // Unity's overloaded null check makes a destroyed player's Transform compare equal to
            // null, so after a respawn the new player is found again.
            playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
        }

        // Example with searchRange 3 and the enemy at x 10: a player at x 12.5 (distance 2.5)
        // triggers a chase, while one at x 14 sets Idle. Shells skip this step so they keep the
        // Hited status.
        if (status != StateEnemy.Hited)
        {
            float diffRange = Math.Abs(myTrans.position.x - playerTrans.position.x);
            if (diffRange < searchRange)
            {
                ChasePlayer();
            }
            else
            {
                status = StateEnemy.Idle;
            }
        }

        if (type == EnemyType.Move)
        {
            // Actions only run on the ground. In the air velocity.x keeps its last value while
            // gravity pulls down.
            if (myController.isGrounded)
            {
                switch (status)
                {
                    case StateEnemy.Idle:
                        ActionIdle();
                        break;
                    case StateEnemy.MoveLeftRight:
                        ActionMoveLeftRight();
                        break;
                    case StateEnemy.Hited:
                        ActionHited();
                        break;
                    case StateEnemy.JumpAir:
                        ActionJumpAir();
                        break;
                    case StateEnemy.GoHome:
                        ActionGoHome();
                        break;
                    case StateEnemy.Death:
                        ActionDeath();
                        break;
                }
            }

            //Áp dụng trọng lực
            velocity.y -= gravity * Time.deltaTime;

            myController.Move(velocity * Time.deltaTime);
        }
    }

    /// <summary>
    /// Editor-only spheres for the two ranges, although the code compares only the x distance.
    /// </summary>
    private void OnDrawGizmos()
    {
        //Search
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, searchRange);

        //Attack
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
    }

    void OnTriggerEnter(Collider col)
    {
        // Each fireball hit plays this enemy's sound, costs one life and leaves an explosion that
        // is removed after 2 seconds.
        if (col.tag == "FireBall")
        {
            audio.Play();
            life--;

            GameObject explosion = Instantiate(effectBoomExplosion, col.transform.position, Quaternion.identity) as GameObject;
            Destroy(explosion, 2f);

            if (life <= 0)
            {
                GameManager.instance.ChangeCoin(coinBonus);
                Destroy(gameObject);
            }
            // Removes the projectile through the collider's parent. This still runs after
            // Destroy(gameObject), because Unity destroys objects only at the end of the frame.
            Destroy(col.transform.parent.gameObject);
        }
    }

    #region Action
    /// <summary>
    /// Trace with attackRange 1: a distance of 2 gives speedMove and MoveLeftRight, 0.8 gives
    /// attackMoveSpeed and MoveLeftRight, and 0.3 (below 0.5) gives Idle plus the kill raycast.
    /// When both x values are equal the enemy faces right.
    /// </summary>
    void ChasePlayer()
    {
        if (myTrans.position.x <= playerTrans.position.x)
        {
            moveDirection = 1;
        }
        else
        {
            moveDirection = -1;
        }

        float diffRange = Math.Abs(myTrans.position.x - playerTrans.position.x);
        if (diffRange > attackRange)
        {
            speed = speedMove;
        }
        else
        {
            speed = attackMoveSpeed;
        }

        if (diffRange > RANGLE_KILL_PLAYER)
        {
            status = StateEnemy.MoveLeftRight;
        }
        else
        {
            //Kill Player
            status = StateEnemy.Idle;

            RaycastHit hit;
            // The ray has no length limit along the facing direction. The first collider it hits
            // must be tagged Player for the kill to happen.
            if (Physics.Raycast(myTrans.position, Vector3.right * moveDirection, out hit))
            {
                if (hit.collider.tag == "Player")
                {
                    print("Call death from Turtle 2");
                    MarioController.instance.CallDeathFromTurtle();
                }
            }
        }

        myTrans.localScale = new Vector3(myLocalscale.x * moveDirection, myLocalscale.y, myLocalscale.z);
    }

    void ActionIdle()
    {
        velocity.x = 0;
        if (canAnimate)
            StartCoroutine(IdleAnimation());
    }

    void ActionMoveLeftRight()
    {
        // Velocity already includes the frame time. For example, speed 20 at a deltaTime of 0.02
        // gives velocity.x of 0.4 times moveDirection.
        velocity.x = moveDirection * speed * Time.deltaTime;
        if (canAnimate)
            StartCoroutine(RunAnimation());
    }

    /// <summary>
    /// Switches to a still shell. It zeroes velocity, swaps the hit triggers and starts the hit
    /// animation without checking canAnimate.
    /// </summary>
    public void HitedByPlayer()
    {
        status = StateEnemy.Hited;
        IdleHitTrigger.SetActive(false);
        PipongHitTrigger.SetActive(true);
        hitedState = HitedState.Hited;
        velocity.x = 0;
        velocity.y = 0;

        StartCoroutine(HitedAnimation());
    }

    /// <summary>
    /// If Hited State, call Player attacked it
    /// </summary>
    public void PingPongByPlayer()
    {
        // Only a shell reacts. It is sent away from the player, the opposite of ChasePlayer's
        // rule, and nudged 0.5 units that way.
        if (status == StateEnemy.Hited)
        {
            hitedState = HitedState.PingPong;
            PipongHitTrigger.SetActive(false);

            if (myTrans.position.x >= playerTrans.position.x)
            {
                moveDirection = 1;
            }
            else
            {
                moveDirection = -1;
            }

            //Divine Move at opsite position
            myTrans.position += new Vector3(0.5f * moveDirection, 0, 0);
        }
    }

    void ActionHited()
    {
        if (canAnimate)
            StartCoroutine(HitedAnimation());

        if (hitedState == HitedState.PingPong)
        {
            // Slide speed, for example 4 × 35 × 0.02 = 2.8 at a deltaTime of 0.02.
            velocity.x = 4 * moveDirection * attackMoveSpeed * Time.deltaTime;

            // collisionFlags comes from the previous Move call, so this reacts to a side contact
            // made last frame.
            if ((myController.collisionFlags & CollisionFlags.Sides) != 0) //Hit the side
            {
                RaycastHit hit;
                if (Physics.Raycast(myTrans.position, Vector3.right * moveDirection, out hit, RANGLE_KILL_PLAYER))
                {
                    if (hit.collider.tag == "Player")
                    {
                        MarioController.instance.CallDeathFromTurtle();
                    }

                    // Hitting an EnemyDeath collider flips the direction here and again below. The
                    // two flips cancel, so the shell keeps sliding the same way after the kill.
                    if (hit.collider.tag == "EnemyDeath")
                    {
                        print("Call kill enemy");
                        EnemyFly enemyFly = hit.collider.GetComponent<EnemyFly>();
                        if (enemyFly)
                        {
                            enemyFly.CallDeathEnemy(null);
                        }
                        moveDirection *= -1;
                    }
                    print("Pingpong touch = " + hit.collider.tag + ", name=" + hit.collider.name);
                }



                // Bounces off the wall and moves 0.5 units in the new direction, away from the
                // surface it hit.
                moveDirection *= -1;

                //Divine Move at opsite position
                myTrans.position += new Vector3(0.5f * moveDirection, 0, 0);
            }
        }
    }

    void ActionJumpAir()
    {
        // Sets an upward speed that gravity in Update then reduces frame by frame.
        velocity.y = jumpSpeed;
        if (canAnimate)
            StartCoroutine(JumpAnimation());
    }

    void ActionDeath()
    {
        if (canAnimate)
            StartCoroutine(DeathAnimation());
    }

    void ActionGoHome()
    {
    }

    #endregion

    #region Aniamtion
    /// <summary>
    /// Each animation coroutine waits timeAni, steps idxTex, then shows that frame. Every set needs
    /// at least one texture, because index 0 of an empty array is out of range.
    /// </summary>
    IEnumerator RunAnimation()
    {
        canAnimate = false;
        yield return new WaitForSeconds(animDetails.timeAni);

        idxTex++;
        if (idxTex >= animDetails.RunTex.Length)
            idxTex = 0;

        aniMat.mainTexture = animDetails.RunTex[idxTex];

        canAnimate = true;
    }

    IEnumerator IdleAnimation()
    {
        canAnimate = false;
        yield return new WaitForSeconds(animDetails.timeAni);


        idxTex++;
        if (idxTex >= animDetails.IdleTex.Length)
            idxTex = 0;

        aniMat.mainTexture = animDetails.IdleTex[idxTex];

        canAnimate = true;
    }

    IEnumerator JumpAnimation()
    {
        canAnimate = false;
        yield return new WaitForSeconds(animDetails.timeAni);
        idxTex++;

        if (idxTex >= animDetails.JumpTex.Length)
            idxTex = 0;

        canAnimate = true;
        aniMat.mainTexture = animDetails.JumpTex[idxTex];
    }

    IEnumerator DeathAnimation()
    {
        canAnimate = false;
        yield return new WaitForSeconds(animDetails.timeAni);
        idxTex++;

        if (idxTex >= animDetails.DeathTex.Length)
            idxTex = 0;

        canAnimate = true;
        aniMat.mainTexture = animDetails.DeathTex[idxTex];
    }

    IEnumerator HitedAnimation()
    {
        canAnimate = false;
        yield return new WaitForSeconds(animDetails.timeAni);
        idxTex++;

        if (idxTex >= animDetails.HitedTex.Length)
            idxTex = 0;

        canAnimate = true;
        aniMat.mainTexture = animDetails.HitedTex[idxTex];
    }
    #endregion
}
