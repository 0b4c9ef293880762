/*
 * Controls the player stickman through a set of state objects. Awake builds one instance of each
 * state. Update, swipe ends and the pointer methods are forwarded to whichever state is current,
 * while the public action methods here set animator triggers, apply forces and switch
 * currentState. Game state changes from GameStateManager drive the larger transitions: losing,
 * reborn, the boss finish and the start of play. References to the animator, movement, input and
 * attack components arrive through CacheComponents, which has to run before Start and before any
 * state uses them. Enemies read the static BladeNumber and isStrikeHit values to choose death
 * animations and blood effects.
 */
using System.Collections;
using UnityEngine;
using Common.Pooling;
using Gameplay.Character;
using DG.Tweening;

namespace Gameplay
{
    [RequireComponent(typeof(PlayerBaseAttack))]
    public class StickmanController : MonoBehaviour
    {

        private Transform trans;

        private PlayerInput playerInput;

        /// <summary>
        /// Tracks whether On_SwipeEnd is subscribed, so DoListenToTheSwipeEvent never adds or
        /// removes it twice.
        /// </summary>
        private bool enableSwipeControl;

        public GameObject rebornEffect;

        public CircleCollider2D exploseRebornEffect;

        private PlayerComponents playerComponents;
        
        [HideInInspector]
        public bool jumped1, jumped2;

        /// <summary>
        /// Set only through the BladeNumber setter: true for values of 3 or more.
        /// </summary>
        public static bool isStrikeHit;

        [HideInInspector]
        public Animator anim;

        [HideInInspector]
        public PlayerMovement playerMovement;

        [HideInInspector]
        public CanvasController canvasController;

        [HideInInspector]
        public PlayerBaseAttack playerBaseAttack;

        private IStickmanState currentState;

        [HideInInspector]
        public StickmanRunAttackState runAttackState;

        [HideInInspector]
        public StickmanJumpAttackState jumpAttackState;

        [HideInInspector]
        public StickmanRunState runState;

        [HideInInspector]
        public StickmanJump1State jump1State;

        [HideInInspector]
        public StickmanJump2State jump2State;

        [HideInInspector]
        public StickmanFallState fallState;

        [HideInInspector]
        public StickmanNoneState noneState;

        [HideInInspector]
        public StickmanDieState dieState;

        /// <summary>
        /// Cycles 1, 2, 1 in AttackOnSwipe to alternate the two swipe attack animations.
        /// </summary>
        private int swipeAttackNumber = 1;

        private CamFollow camFollow;

        private static int bladeNumber = 1;

        

        /// <summary>
        /// Values below 3 are stored as they are and clear isStrikeHit. Values of 3 or more are
        /// stored minus 2 and set isStrikeHit, so 4 becomes blade 2 as a strike hit and 3 becomes
        /// blade 1.
        /// </summary>
        public static int BladeNumber
        {
            get{
                return StickmanController.bladeNumber;
            }
            set
            {
                if(value < 3)
                {
                    isStrikeHit = false;
                    bladeNumber = value;
                }
                else
                {
                    isStrikeHit = true;
                    bladeNumber = value - 2;
                }
            }
        }
        void Awake()
        {
            runState = new StickmanRunState(this);
            jump1State = new StickmanJump1State(this);
            jump2State = new StickmanJump2State(this);
            fallState = new StickmanFallState(this);
            noneState = new StickmanNoneState(this);
            dieState = new StickmanDieState(this);
            runAttackState = new StickmanRunAttackState(this);
            jumpAttackState = new StickmanJumpAttackState(this);
            // Starts in noneState until the INGAME game state switches to running; the
            // subscriptions made here are undone in OnDestroy.
            currentState = noneState;
            GameStateManager.gameStateChanged += GameStateCallback;
            DoListenToTheSwipeEvent(true);

        }

        void Start()
        {
            // playerMovement comes from CacheComponents, so that must have been called by this
            // point.
            playerMovement.SetNormalGravityMultiplier(0.5f);
        }

        #region StateGetterSetter
        public IStickmanState CurrentState
        {
            get
            {
                return currentState;
            }

            set
            {
                currentState = value;
            }
        }

        #endregion

        void Update()
        {
            // Each frame's behaviour lives in the current state object; disabling this component,
            // as Reborn and the boss finish do, pauses the state machine.
            currentState.Update();

        }

        void OnDestroy()
        {
            GameStateManager.gameStateChanged -= GameStateCallback;
            DoListenToTheSwipeEvent(false);
        }

        public void CacheComponents(PlayerComponents components)
        {
            playerComponents = components;
            anim = playerComponents.PlayerAnimator;
            trans = playerComponents.Transform;
            playerMovement = playerComponents.PlayerMovement;
            playerInput = playerComponents.PlayerInput;
            playerBaseAttack = playerComponents.PlayerBaseAttack;
            canvasController = ComponentCacher.Instance.CanvasController;
            camFollow = ComponentCacher.Instance.CamFollow;
            // Detaching the reborn effect lets Reborn place it in world space without it following
            // the player afterwards.
            rebornEffect.transform.parent = null;
        }

        private void On_SwipeEnd(Gesture gesture)
        {
            currentState.PointerEndDrag();
        }

        private void GameStateCallback(GameState gameState)
        {
            switch (gameState)
            {
                // Clearing every pending movement and attack trigger stops a queued one from
                // overriding the death animation; dieState then waits for landing to show the
                // save-me screen.
                case GameState.LOSE:
                    anim.ResetTrigger(HashAnim.runHashAnim);
                    anim.ResetTrigger(HashAnim.fallHashAnim);
                    anim.ResetTrigger(HashAnim.jumpAtk1HashAnim);
                    anim.ResetTrigger(HashAnim.jumpAtk2HashAnim);
                    anim.ResetTrigger(HashAnim.atk1HashAnim);
                    anim.ResetTrigger(HashAnim.atk2HashAnim);
                    anim.ResetTrigger(HashAnim.jump1HashAnim);
                    anim.ResetTrigger(HashAnim.jump2HashAnim);
                    anim.SetTrigger(HashAnim.dieHashAnim);
                    currentState = dieState;
                    break;
                case GameState.REBORN:
                    Reborn();
                    break;
                case GameState.FINISHBOSS:
                    StartCoroutine(SwipeToFinishBoss());
                    break;
                case GameState.BOSSEXPLOSE:
                    // The jump out of the boss explosion only happens if the player is still
                    // alive; PointerDownJump forwards to jump1State, which was just made current.
                    if(ComponentCacher.Instance.PlayerHealth.CurrentHealth > 0)
                    {
                        currentState = jump1State;
                        playerMovement.enabled = true;
                        enabled = true;
                        playerInput.SetLockControl(true);
                        playerMovement.SetNormalGravityMultiplier(1f);
                        PointerDownJump();
                    }

                    break;
                case GameState.INGAME:
                    currentState = runState;
                    anim.SetTrigger(HashAnim.runHashAnim);
                    playerMovement.SetNormalGravityMultiplier(1f);
                    // Physics runs at a 0.03 second step during play; the jump and attack
                    // listeners are attached here, when play starts.
                    Time.fixedDeltaTime = 0.03f;
                    SetPlayerActionControl();
                    playerBaseAttack.SetPlayerAttackListener();
                    break;
            }
        }

        void LockPhysics()
        {
            playerMovement.IsKinematic = true;
            playerMovement.enabled = false;
        }

        void Reborn()
        {
            // Disabling this component stops Update from driving any state until MoveOnReborn
            // enables it again.
            enabled = false;
            anim.SetTrigger(HashAnim.rebornHashAnim);
            rebornEffect.transform.position = trans.position;
            rebornEffect.SetActive(true);
            
        }

        IEnumerator SwipeToFinishBoss()
        {
            // Control is unlocked and the state machine is parked in noneState with movement and
            // gravity off, so the tween below fully owns the position.
            currentState = runState;
            playerInput.SetLockControl(false);
            currentState = noneState;
            playerMovement.enabled = false;
            enabled = false;
            playerMovement.GravityScale = 0f;
            playerMovement.Velocity = Vector2.zero;
            playerMovement.ForceFalling();
            anim.SetTrigger(HashAnim.fallHashAnim);
            Vector3 posToMove = new Vector3(ComponentCacher.CameraTrans.position.x + 1f, ComponentCacher.CameraTrans.position.y, trans.position.z);
            // Moves the player to one unit right of the camera's centre, at its height, over one
            // second; the swipe party starts only when that tween completes.
            yield return trans.DOMove(posToMove, 1f).OnComplete(() =>
            {
                ComponentCacher.Instance.GameStateManager.StartSwipeParty();
            });
           
        }

        public void ExploseOnReborn()
        {
            // Setting 4 marks the explosion's hits as strikes with blade 2 (see BladeNumber).
            BladeNumber = 4;
            camFollow.ShakeOnHit();
            exploseRebornEffect.radius = 0f;
            exploseRebornEffect.enabled = true;
            exploseRebornEffect.GetComponent<ParticleSystem>().Play();
            // The trigger collider's radius grows from 0 to 13 over half a second; when that ends
            // the collider is switched off and the player can be hit again.
            DOTween.To(() => 0, x => exploseRebornEffect.radius = x, 13, 0.5f).OnComplete(delegate ()
            {
                exploseRebornEffect.enabled = false;
                playerComponents.Stat.CanBeHit = true;
            });
            SoundManager.Instance.MakeSFXPlayerSound(6);
        }

        public void MoveOnReborn()
        {
            anim.SetTrigger(HashAnim.runHashAnim);
            currentState = runState;
            playerMovement.enabled = true;
            // Restores full run speed after reborn before re-enabling the state machine.
            playerMovement.currentSpeed = playerMovement.runSpeed;
            enabled = true;
        }

        public void ExploseOnEndSkill()
        {
            // No end-of-skill explosion happens once dead; this one grows to 17 over 0.7 seconds
            // and does not touch CanBeHit.
            if (currentState == dieState) return;
            BladeNumber = 4;
            exploseRebornEffect.radius = 0f;
            exploseRebornEffect.enabled = true;
            exploseRebornEffect.GetComponent<ParticleSystem>().Play();
            DOTween.To(() => 0, x => exploseRebornEffect.radius = x, 17, 0.7f).OnComplete(delegate ()
            {
                exploseRebornEffect.enabled = false;
            });
            camFollow.ShakeOnHit();
            SoundManager.Instance.MakeSFXPlayerSound(6);
        }

        public void Attack()
        {
            // Random.Range with integers excludes the upper bound, so this yields 1 or 2 and
            // always clears isStrikeHit.
            BladeNumber = UnityEngine.Random.Range(1, 3);
            switch (BladeNumber)
            {
                case 1:
                    anim.SetTrigger(HashAnim.atk1HashAnim);
                    break;
                case 2:
                    anim.SetTrigger(HashAnim.atk2HashAnim);
                    break;
            }
            playerBaseAttack.ShowCooldownUI();
        }

        public virtual void ToRunAttackState()
        {
            BladeNumber = UnityEngine.Random.Range(1, 3);
            switch (BladeNumber)
            {
                case 1:
                    anim.SetTrigger(HashAnim.atk1HashAnim);
                    break;
                case 2:
                    anim.SetTrigger(HashAnim.atk2HashAnim);
                    break;
            }
            playerBaseAttack.ShowCooldownUI();
            currentState = runAttackState;
        }

        public virtual void AirAttack()
        {
            // Extra air-attack force is added only while falling; ToJumpAttackState also adds it
            // at zero vertical speed.
            if (playerMovement.VerticleVelocity() < 0)
            {
                playerMovement.AddForceOnAirAttack();
            }
            BladeNumber = UnityEngine.Random.Range(1, 3);
            switch (BladeNumber)
            {
                case 1:
                    anim.SetTrigger(HashAnim.jumpAtk1HashAnim);
                    break;
                case 2:
                    anim.SetTrigger(HashAnim.jumpAtk2HashAnim);
                    break;
            }
            playerBaseAttack.ShowCooldownUI();

        }

        public void ToJumpAttackState()
        {
            if (playerMovement.VerticleVelocity() <= 0)
            {
                playerMovement.AddForceOnAirAttack();
            }
            BladeNumber = UnityEngine.Random.Range(1, 3);
            switch (BladeNumber)
            {
                case 1:
                    anim.SetTrigger(HashAnim.jumpAtk1HashAnim);
                    break;
                case 2:
                    anim.SetTrigger(HashAnim.jumpAtk2HashAnim);
                    break;
            }
            playerBaseAttack.ShowCooldownUI();
            CurrentState = jumpAttackState;
        }

        public void FinishAttackAnimation()
        {
            currentState.FinishAttackAnimation();
        }

        public void PointerDownJump()
        {
            currentState.PointerDownJump();
        }

        public void MakeFlash()
        {
            // MakeFlash is a coroutine on PlayerMovement, but it is started on this component, so
            // it runs under this component's lifetime.
            StartCoroutine(playerMovement.MakeFlash());
        }

        public void PointerDownAttack()
        {
            currentState.PointerDownAttack();
        }

        public void PointerDownSkill(int skill)
        {
            currentState.PointerDownSkill(skill);
        }

        public void UseSkill(int skill)
        {
            // Skill use goes straight to PlayerInput, while PointerDownSkill lets the current
            // state decide.
            playerInput.UseSkill(skill);
        }

        public void Jump()
        {
            // From the ground, the first jump sets jumped1. In the air with jumped1 still false,
            // for example after running off a ledge, it applies the ground-jump force without
            // setting the flag. Once jumped1 is set, one air jump is allowed and recorded in
            // jumped2.
            if (playerMovement.isGrounded)
            {
                if (!jumped1)
                {
                    anim.SetTrigger(HashAnim.jump1HashAnim);
                    playerMovement.AddForceOnGroundJump();
                    jumped1 = true;
                    
                }
                
            }
            else
            {
                if (!jumped1)
                {
                    anim.SetTrigger(HashAnim.jump1HashAnim);
                    playerMovement.AddForceOnGroundJump();
                }
                else if (jumped1 && !jumped2)
                {
                    anim.SetTrigger(HashAnim.jump1HashAnim);
                    playerMovement.AddForceOnAirJump();
                    jumped2 = true;
                }
                
            }

        }

        public void SetPlayerActionControl()
        {
            // Only the jump listener is added here; attack listening is set up through
            // PlayerBaseAttack on INGAME.
            playerInput.AddCharacterJumpListener(PointerDownJump);
        }

        public void SetStateOnEnable()
        {
            // Resumes running when grounded and falling otherwise, then re-enables the component
            // so Update drives the chosen state.
            if (playerMovement.isGrounded)
            {
                anim.SetTrigger(HashAnim.runHashAnim);
                currentState = runState;
                
            }
            else
                currentState = fallState;
            enabled = true;
        }

        public void DoListenToTheSwipeEvent(bool doListen)
        {
            if (doListen && !enableSwipeControl)
            {
                EasyTouch.On_SwipeEnd += On_SwipeEnd;
                enableSwipeControl = true;
            }
            else if (!doListen && enableSwipeControl)
            {
                EasyTouch.On_SwipeEnd -= On_SwipeEnd;
                enableSwipeControl = false;
            }
        }

        public void ToFlyState()
        {
            anim.ResetTrigger(HashAnim.fallHashAnim);
            anim.SetTrigger(HashAnim.flyHashAnim);
            playerMovement.IsKinematic = true;
            // Tweens the height to y = 0 over one second with the rigidbody kinematic, forcing z
            // to 0; EndFlyState restores physics.
            DOTween.To(() => trans.position.y, y => trans.position = new Vector3(trans.position.x, y, 0), 0f, 1f);
        }

        public void EndFlyState()
        {
            playerMovement.IsKinematic = false;
            currentState = fallState;
            anim.SetTrigger(HashAnim.fallHashAnim);
            // Treats the flight as the first jump, leaving one air jump available.
            jumped1 = true;
            jumped2 = false;
        }

        public void AttackOnSwipe()
        {
            switch (swipeAttackNumber)
            {
                case 1:
                    anim.SetTrigger(HashAnim.jumpAtk1HashAnim);
                    break;
                case 2:
                    anim.SetTrigger(HashAnim.jumpAtk2HashAnim);
                    break;
                
            }
            // Wraps after 2, so the sequence is 1, 2, 1, 2.
            swipeAttackNumber++;
            if(swipeAttackNumber > 2)
            {
                swipeAttackNumber = 1;
            }
        }

        public void OnFinishAttackAnim()
        {
            // Landing requires not moving upward, so a hit that ends during the rise of a jump
            // goes to falling; only a landing resets both jump flags.
            if (playerMovement.isGrounded && playerMovement.VerticleVelocity() <= 0)
            {
                jumped1 = false;
                jumped2 = false;
                anim.SetTrigger(HashAnim.runHashAnim);
                CurrentState = runState;
            }
            else
            {
                anim.SetTrigger(HashAnim.fallHashAnim);
                CurrentState = fallState;
            }
        }

        public void ResetAtkTrigger()
        {
            // Clears the four attack triggers so a queued attack does not replay.
            anim.ResetTrigger(HashAnim.jumpAtk1HashAnim);
            anim.ResetTrigger(HashAnim.jumpAtk2HashAnim);
            anim.ResetTrigger(HashAnim.atk1HashAnim);
            anim.ResetTrigger(HashAnim.atk2HashAnim);
        }

        
    }
}
