/*
 * Drives the stickman's automatic run, its ground detection for the animator, its jump forces and
 * swipe-driven vertical "flash" moves between ground layers. Awake caches components and
 * subscribes to game-state, speed and swipe events, and OnDestroy removes the same three handlers.
 * Every LateUpdate checks for ground and then moves the player right by currentSpeed. On_SwipeEnd
 * stores the last swipe, which the MakeFlash coroutine later reads to pick a target height. The
 * Rigidbody2D is shared by the jump helpers and the velocity, gravity and kinematic properties.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Gameplay
{
    public class PlayerMovement : MonoBehaviour
    {
        /// <summary>
        /// This is recomputed every LateUpdate from a circle overlap, so a value written from
        /// outside lasts only until the next frame.
        /// </summary>
        [HideInInspector] public bool isGrounded;
        private Rigidbody2D rigid2D;
        [HideInInspector] public Transform trans;
        /// <summary>
        /// Each jump first zeroes the vertical velocity and then adds one of these vectors. Jump
        /// height therefore doesn't depend on whether the player was rising or falling.
        /// </summary>
        public Vector2 jumpForce;
        public Vector2 jumpForce2;
        public Vector2 jumpOnAirAttack = new Vector2(0, 120);
        public float currentSpeed;
        /// <summary>
        /// Base speed set by GameSpeedCallback when baseSpeed is true. Temporary speed factors
        /// multiply this value, not originSpeed.
        /// </summary>
        [HideInInspector] public float runSpeed;
        private StickmanController stickmanController;
        private Animator anim;
        [SerializeField] private Transform upperRayPoint;
        [SerializeField] private Transform lowerRayPoint;
        public List<ParticleSystem> runFx = new List<ParticleSystem>();
        public ParticleSystem doubleJumpFx;
        private float yPosition;
        [SerializeField] private float normalGravity = 3f;
        private readonly float originSpeed = 7f;
        [SerializeField] LayerMask whatAreSurface = 0;
        [SerializeField] LayerMask whatIsHighGround = 0;
        [SerializeField] LayerMask whatIsGround = 0;
        /// <summary>
        /// Holds the most recent swipe. MakeFlash dereferences it, so at least one swipe must end
        /// before that coroutine runs.
        /// </summary>
        private Gesture gesture;

        void Awake()
        {
            stickmanController = GetComponent<StickmanController>();

            // Requires a child object named exactly "Model" that carries the Animator.
            GetAnimatorComponent(transform.Find("Model").gameObject);

            rigid2D = GetComponent<Rigidbody2D>();
            trans = transform;
            // Detaching the effect lets it stay where it was played instead of following the
            // running player.
            doubleJumpFx.transform.parent = null;
            GameStateManager.gameStateChanged += GameStateCallback;
            GameStateManager.speedyChanged += GameSpeedCallback;
            EasyTouch.On_SwipeEnd += On_SwipeEnd;
            currentSpeed = originSpeed;
        }

        private void LateUpdate()
        {
            // The ground check runs before the move, so the animator sees the state from before
            // this frame's translation.
            CheckIsOnGround();
            Run();
        }

        private void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
            GameStateManager.speedyChanged -= GameSpeedCallback;
            EasyTouch.On_SwipeEnd -= On_SwipeEnd;
        }

        private void CheckIsOnGround()
        {
            // Uses a radius of 0.3 units around the transform pivot, so the pivot must sit near
            // the feet.
            isGrounded = Physics2D.OverlapCircle(trans.position, 0.3f, whatAreSurface);
            anim.SetBool(HashAnim.groundedHashAnim, isGrounded);
            anim.SetFloat(HashAnim.velocityYHashAnim, rigid2D.velocity.y);
        }

        private void Run()
        {
            // Moves the transform directly rather than through Rigidbody velocity. At 7 units per
            // second and 60 fps, that is about 0.117 units per frame.
            trans.Translate(new Vector3(currentSpeed * Time.deltaTime, 0, 0));
        }

        private void GameStateCallback(GameState state)
        {
            switch (state)
            {
                case GameState.FINISHBOSS:
                    enabled = false;
                    break;

                case GameState.BOSSEXPLOSE:
                    // The component is re-enabled only while the player is alive, so a dead player
                    // stays still after the boss explodes.
                    if (ComponentCacher.Instance.PlayerHealth.CurrentHealth > 0)
                        enabled = true;
                    break;

                case GameState.START:
                    // SetTimeScaleOnDie later scales this value down.
                    Time.fixedDeltaTime = .03f;
                    break;

                case GameState.LOSE:
                    FallOnDie();
                    break;
            }
        }

        /// <summary>
        /// Worked example: with baseSpeed true and a factor of 1.5, runSpeed becomes 10.5. With
        /// baseSpeed false and a factor of 2, the speed would be 21 but is capped at 12.5. A factor
        /// of exactly 4 skips the cap, giving 42.
        /// </summary>
        private void GameSpeedCallback(float factor, bool baseSpeed)
        {
            if (baseSpeed)
            {
                runSpeed = originSpeed * factor;
                currentSpeed = runSpeed;
            }
            else
            {
                currentSpeed = runSpeed * factor;
                if (factor == 4) return;
                if (currentSpeed > 12.5f)
                    currentSpeed = 12.5f;
            }
        }

        private void FallOnDie()
        {
            currentSpeed = 0;
            rigid2D.velocity = Vector2.zero;
            // Velocity is zeroed first, so the knock-back arc is the same whatever the player was
            // doing.
            rigid2D.AddForce(new Vector2(800, 1500));
            StartCoroutine(SetTimeScaleOnDie());
        }

        IEnumerator SetTimeScaleOnDie()
        {
            Time.timeScale = .15f;
            // Starting from the 0.03 set on START, this gives 0.0045, keeping physics smooth
            // during slow motion. Only timeScale is restored below, so the reduced step stays
            // until something sets it again.
            Time.fixedDeltaTime *= Time.timeScale;
            // WaitForSeconds counts scaled time, so at a time scale of 0.15 this lasts about 1.33
            // real seconds.
            yield return new WaitForSeconds(.2f);
            Time.timeScale = 1;
        }

        private void On_SwipeEnd(Gesture gesture)
        {
            this.gesture = gesture;
        }

        public void GenerateRunFx()
        {
            // Plays the first idle particle system and stops there. If all of them are playing,
            // nothing new starts.
            for (int i = 0; i < runFx.Count; i++)
            {
                if (runFx[i].isPlaying)
                    continue;
                runFx[i].Play();
                return;
            }
        }

        public void ForceFalling()
        {
            anim.SetBool(HashAnim.groundedHashAnim, false);
            anim.SetFloat(HashAnim.velocityYHashAnim, -0.1f);
        }

        public void GetAnimatorComponent(GameObject gO)
        {
            anim = gO.GetComponent<Animator>();

            if (!anim)
            {
                return;
            }
        }

        public IEnumerator MakeFlash()
        {
            // Waits one physics step so the raycasts see up-to-date collider positions.
            yield return new WaitForFixedUpdate();
            switch (gesture.swipe)
            {
                case EasyTouch.SwipeDirection.Up:
                    RaycastHit2D hitUpper = Physics2D.Raycast(upperRayPoint.position, Vector2.up, 10f, whatIsHighGround);
                    if (hitUpper)
                    {
                        // The target is 0.6 units above the hit, so the player lands on the higher
                        // surface rather than inside it. Going kinematic stops gravity from
                        // fighting the scripted move.
                        yPosition = hitUpper.point.y + 0.6f;
                        rigid2D.isKinematic = true;
                    }
                    else
                        yield break;
                    // MoveTowards returns the target exactly once it is within one step, so the
                    // exact float comparison does end. At 30 units per second, a 6-unit climb
                    // takes about 0.2 s.
                    while (trans.position.y != yPosition)
                    {
                        trans.position = Vector3.MoveTowards(trans.position, new Vector3(trans.position.x, yPosition, 0), 30 * Time.deltaTime);
                        yield return null;
                    }

                    break;
                case EasyTouch.SwipeDirection.Down:
                    RaycastHit2D hitLower = Physics2D.Raycast(lowerRayPoint.position, Vector2.down, 10f, whatIsGround);
                    if (hitLower)
                    {
                        yPosition = hitLower.point.y;
                        // Ground closer than 2 units is treated as already reached, and the move
                        // is abandoned before the player turns kinematic.
                        if (Mathf.Abs(trans.position.y - yPosition) < 2f)
                            yield break;
                        rigid2D.isKinematic = true;
                    }
                    else
                        yield break;
                    while (trans.position.y != yPosition)
                    {
                        trans.position = Vector3.MoveTowards(trans.position, new Vector3(trans.position.x, yPosition, 0), 30 * Time.deltaTime);
                        yield return null;
                    }

                    stickmanController.CurrentState.ToRunState();
                    break;
            }

            // Reached after either direction, or at once for any other swipe. It hands control
            // back to physics and clears vertical velocity so the player doesn't keep leftover
            // fall speed.
            rigid2D.isKinematic = false;
            var velocity = rigid2D.velocity;
            rigid2D.velocity = new Vector2(velocity.x, 0);
        }

        public void EnableDoubleJumpEffect()
        {
            doubleJumpFx.transform.position = trans.position;
            doubleJumpFx.Play();
        }

        public void AddForceOnGroundJump()
        {
            var velocity = rigid2D.velocity;
            rigid2D.velocity = new Vector2(velocity.x, 0);
            rigid2D.AddForce(jumpForce);
        }

        public void AddForceOnAirJump()
        {
            var velocity = rigid2D.velocity;
            rigid2D.velocity = new Vector2(velocity.x, 0);

            rigid2D.AddForce(jumpForce2);
        }

        public void AddForceOnAirAttack()
        {
            var velocity = rigid2D.velocity;
            rigid2D.velocity = new Vector2(velocity.x, 0);

            rigid2D.AddForce(jumpOnAirAttack);
        }

        public float HorizontalVelocity() => rigid2D.velocity.x;
        public float VerticleVelocity() => rigid2D.velocity.y;

        public Vector2 Velocity
        {
            set => rigid2D.velocity = value;
            get => rigid2D.velocity;
        }

        public float GravityScale
        {
            get => rigid2D.gravityScale;
            set => rigid2D.gravityScale = value;
        }

        public bool IsKinematic
        {
            get => rigid2D.isKinematic;
            set => rigid2D.isKinematic = value;
        }

        public void SetNormalGravityMultiplier(float multiplier)
        {
            // For example, a multiplier of 0.5 with the default normalGravity of 3 gives a gravity
            // scale of 1.5.
            rigid2D.gravityScale = normalGravity * multiplier;
        }
    }
}
