/*
 * Drives the monster controls as a state machine. Awake builds six state objects once, all sharing
 * this controller and the same movement, body, animator and stickman references. currentState
 * receives each frame's Update, jump and attack presses, swipe ends and attack-animation ends, and
 * a change of state is a write to currentState, either by a state itself or through the attack
 * helpers here. While enabled, this controller owns the attack and jump buttons and the swipe
 * event, and it hands the swipe back to StickmanController when disabled.
 */
using UnityEngine;
using UnityEngine.Events;
using HedgehogTeam.EasyTouch;

namespace Gameplay
{
    /// <summary>
    /// Tôi đã cố gắng sử dụng state pattern một cách nghiệp dư. Giữ làm nguyên mẫu dùng lại.
    /// </summary>
    public class MonsterController : MonoBehaviour
    {
        /// <summary>
        /// Guards DoListenToTheSwipeEvent so the static handler is added or removed at most once.
        /// </summary>
        private bool enableSwipeControl;

        public PlayerBaseAttack playerBaseAttack;
        public StickmanController stickmanController;
        public PlayerMovement playerMovement;
        public Rigidbody2D playerRigid2D;
        public PlayerInput playerInput;
        public Animator anim;

        public IMonsterState currentState;
        public MonsterRunState runState;
        public MonsterJump1State jump1State;
        public MonsterJump2State jump2State;
        public MonsterFallState fallState;
        public MonsterRunAttackState runAttackState;
        public MonsterJumpAttackState jumpAttackState;

        public UnityEvent attackEvent;

        private void Awake()
        {
            runState = new MonsterRunState(this, playerMovement, playerRigid2D, anim, stickmanController);
            fallState = new MonsterFallState(this, playerMovement, playerRigid2D, anim, stickmanController);
            jump1State = new MonsterJump1State(this, playerMovement, playerRigid2D, anim, stickmanController);
            jump2State = new MonsterJump2State(this, playerMovement, playerRigid2D, anim, stickmanController);
            runAttackState = new MonsterRunAttackState(this, playerMovement, playerRigid2D, anim, stickmanController);
            jumpAttackState = new MonsterJumpAttackState(this, playerMovement, playerRigid2D, anim, stickmanController);
        }

        private void Update()
        {
            // currentState is assigned in OnEnable, which Unity calls before the first Update.
            currentState.Update();
        }

        public void PointerDownJump()
        {
            currentState.PointerDownJump();
        }

        public void PointerDownAttack()
        {
            // When PlayerBaseAttack reports that it cannot attack, the press is dropped and no
            // state sees it.
            if (!playerBaseAttack.CheckForValidToAttack()) return;
            currentState.PointerDownAttack();
        }

        public void Attack()
        {
            // Random.Range with ints excludes the upper bound, so BladeNumber is 3 or 4. Attack
            // keeps the current state, so a run attack can be repeated.
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(HashAnim.atkHashAnim);
            playerBaseAttack.ShowCooldownUI();
        }

        public void ToRunAttackState()
        {
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(HashAnim.atkHashAnim);
            playerBaseAttack.ShowCooldownUI();
            currentState = runAttackState;
        }

        /// <summary>
        /// Does the same as ToJumpAttackState; states call it for an attack made in the air.
        /// </summary>
        public void AirAttack()
        {
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(HashAnim.jumpAtkHashAnim);
            playerBaseAttack.ShowCooldownUI();
            currentState = jumpAttackState;
        }

        public void ToJumpAttackState()
        {
            StickmanController.BladeNumber = Random.Range(3, 5);
            anim.SetTrigger(HashAnim.jumpAtkHashAnim);
            playerBaseAttack.ShowCooldownUI();
            currentState = jumpAttackState;
        }

        public void MakeFlash()
        {
            // Runs PlayerMovement's flash coroutine on this component.
            StartCoroutine(playerMovement.MakeFlash());
        }

        private void OnEnable()
        {
            GetMonsterControlButton();
            SetStateOnEnable();
            DoListenToTheSwipeEvent(true);
            // Swipe handling moves from StickmanController to this controller; OnDisable moves it
            // back.
            stickmanController.DoListenToTheSwipeEvent(false);
            // Overrides the state just chosen. The forced jump press in jump1State adds an
            // air-jump impulse, sets both jump flags and ends in jump2State, so enabling always
            // begins with a jump and leaves no jumps.
            currentState = jump1State;
            PointerDownJump();
        }

        private void OnDisable()
        {
            DoListenToTheSwipeEvent(false);
            stickmanController.DoListenToTheSwipeEvent(true);
        }

        private void On_SwipeEnd(Gesture gesture)
        {
            currentState.PointerEndDrag();
        }

        private void SetStateOnEnable()
        {
            if (playerMovement.isGrounded)
            {
                anim.Play(HashAnim.runHashAnim);
                currentState = runState;
            }
            else
            {
                anim.Play(HashAnim.fallHashAnim);
                currentState = fallState;
            }
        }

        public void FinishAttackAnimation()
        {
            currentState.FinishAnimationAttack();
        }

        public void GetMonsterControlButton()
        {
            // Added on every enable; PlayerInput removes the previous entry first, so repeated
            // enables do not stack them.
            playerInput.AddCharacterAttackListener(PointerDownAttack);
            playerInput.AddCharacterJumpListener(PointerDownJump);
        }

        // Để phòng trường hợp bị destroy object trước khi setactive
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

        /// <summary>
        /// Called again here; if OnDisable already removed the handler, the flag makes this a
        /// no-op.
        /// </summary>
        private void OnDestroy()
        {
            DoListenToTheSwipeEvent(false);
        }
    }
}
